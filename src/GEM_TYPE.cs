/*
 * Eight collectible and power-up kinds, numbered zero to seven in declared order.
 */
using UnityEngine;

public enum GEM_TYPE
{
	SMALL_GEM,
	MEDIUM_GEM,
	BIG_GEM,
	SMALL_ASTEROID,
	BIG_ASTEROID,
	STRENGTH_POTION,
	TIME_FREEZE,
	FLYING_SAUCER
	
}
