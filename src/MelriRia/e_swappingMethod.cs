/*
 * Four swapping methods, from NONE at 0 through SINGULAR at 3.
 */
using UnityEngine;

namespace MelriRia
{
	public enum e_swappingMethod
	{
		NONE,
		UNIFORM,
		NON_UNIFORM,
		SINGULAR
	}
}
