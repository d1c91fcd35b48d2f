/*
 * Two trail challenge kinds: ACCUMULATION at 0 and COLLECT at 1.
 */
using UnityEngine;

namespace MelriRia
{
	public enum ePandaTrailChallengeType
	{
		ACCUMULATION,
		COLLECT
	}
}
