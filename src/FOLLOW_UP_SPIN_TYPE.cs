/*
 * Follow-up spin kinds, where NOT_FOLLOW_UP_SPIN and NO_FOLLOW are aliases that hold NONE's value.
 */
using UnityEngine;

public enum FOLLOW_UP_SPIN_TYPE
{
	NONE,
	SIDE_EXP_SPIN,
	SCATTER_SPIN,
	/// <summary>
	/// The aliases equal NONE, so one switch statement cannot list them as separate case labels.
	/// </summary>
	NOT_FOLLOW_UP_SPIN = NONE,
	NO_FOLLOW = NONE
}
