/*
 * Win tiers in declared order, with NONE as zero and so the default value.
 */
using UnityEngine;

public enum BIG_WIN_TYPE
{
	NONE,
	BIG_WIN,
	MEGA_WIN,
	ULTRA_WIN
}
