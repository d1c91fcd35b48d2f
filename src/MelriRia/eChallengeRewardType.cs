/*
 * Challenge reward tiers bronze, silver and gold, valued 0, 1 and 2.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eChallengeRewardType
	{
		BRONZE_CHALLENGE,
		SILVER_CHALLENGE,
		GOLD_CHALLENGE
	}
}
