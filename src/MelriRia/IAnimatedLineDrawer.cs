/*
 * Moves a line along a path. Callers set the points, the duration per segment and the colour, then
 * call startMoving. FinishMovementNow ends the motion at once, and onAnimationComplete is a
 * callback that can be read or replaced.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface IAnimatedLineDrawer {
        Action onAnimationComplete {get;set;}

        void SetMovementPoints(Vector3[] points);
        void SetMovementSpeedPerSegment(float durationPerSegment);
        void SetColor(Color color);
        void startMoving();
        void Destroy();
        void FinishMovementNow();
    }
}
