/*
 * Odds categories pinned to the explicit values zero through three.
 */
using UnityEngine;

public enum OddsType
{
	RegularSpinsOdds		= 0x00,
	FreeSpinsOdds			= 0x01,
	OverridingOdds			= 0x02,
	AdditionalOdds			= 0x03
}
