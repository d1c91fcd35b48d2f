/*
 * Carries the contact point of a bat collision to OnHit subscribers.
 */
using System;
using UnityEngine;

public class BatHitEventArgs : EventArgs
{
    public Vector2 HitPosition;
}
