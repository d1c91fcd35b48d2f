/*
 * Eleven challenge kinds numbered in declared order, from BIG_WIN_CHALLENGE at 0 to
 * WIN_WITH_WILD_CHALLENGE at 10, so reordering them changes their numeric values.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eChallengeType
	{
		BIG_WIN_CHALLENGE,
		MEGA_WIN_CHALLENGE,
		ULTRA_WIN_CHALLENGE,
		BONUS_SCORE_CHALLENGE,
		GENIE_CHALLENGE,
		FLYING_SACK_CHALLENGE,
		FLYING_DIAMOND_CHALLENGE,
		SYMBOL_COLLECTION_CHALLENGE,
		WINNING_SPINS_CHALLENGE,
		WINNING_STREAKS_CHALLENGE,
		WIN_WITH_WILD_CHALLENGE
	}
}
