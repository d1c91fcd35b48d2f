/*
 * Only one member exists, so every default GiantBalloonColorType value is Opaque.
 */
using UnityEngine;

public enum GiantBalloonColorType
{
	Opaque
}
