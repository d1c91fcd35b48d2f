/*
 * Declares the footage source kinds and whether playback runs once or loops.
 */
using UnityEngine;

public enum AEFootageType
{
	SolidSource
	,FileSource
}

public enum AEWrapMode
{
	Once,
	Loop
}
