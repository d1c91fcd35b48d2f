/*
 * Sack win size, with NONE as zero and therefore the default.
 */
using UnityEngine;

public enum SackWinType
{
	NONE,
	BIG,
	SMALL
}
