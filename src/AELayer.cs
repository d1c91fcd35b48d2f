/*
 * Declares a no-argument completion callback, plus enums for layer kind and blend mode.
 */
using UnityEngine;

public delegate void AnimationComplete();

public enum AELayerType
{
	COMPOSITION,
	FOOTAGE
}

public enum AELayerBlendingType
{
	NORMAL,
	ADD
}
