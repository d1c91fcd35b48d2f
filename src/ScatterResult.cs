/*
 * Declares the machine layout definitions and the feature kinds a machine can have.
 */
using UnityEngine;

public enum eMachineDefinition
{
	DEFINITION_3_2_1_SACK,
	DEFAULT,
	QUAD_24W
}

public enum e_SlotBonanzaMachineType
{
	EXPANDING_WILD,
	REGULAR,
	ALWAYS_WILD,
	COMBO,
	CASCADING,
	BURSTING,
	EXTREME_WILD,
	SUPERSONIC,
	LUCKY_SHUFFLE,
	BONUS_WILD,
	JUMBO_STACKS
}
