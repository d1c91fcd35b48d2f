/*
 * Balloon kinds are three colours plus Opaque and Bonus, numbered zero to four.
 */
using UnityEngine;

public enum BalloonColorType
{
	Blue,
	Green,
	Red,
	Opaque,
	Bonus,
}
