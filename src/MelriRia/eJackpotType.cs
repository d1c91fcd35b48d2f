/*
 * Jackpot kinds with explicit values, REGULAR at 0 up to QUICK_HIT_JACKPOT_9 at 10.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eJackpotType
	{
		REGULAR = 0,
		BRONZE = 1,
		SILVER = 2,
		GOLD = 3,
		PROGRESSSIVE_JACKPOT = 4,
		QUICK_HIT_JACKPOT_4 = 5,
		QUICK_HIT_JACKPOT_5 = 6,
		QUICK_HIT_JACKPOT_6 = 7,
		QUICK_HIT_JACKPOT_7 = 8,
		QUICK_HIT_JACKPOT_8 = 9,
		QUICK_HIT_JACKPOT_9 = 10,
		/// <summary>
		/// Declared last but valued -1, below REGULAR at 0, unlike the other quick hit entries at 5
		/// to 10.
		/// </summary>
		QUICK_HIT_JACKPOT_3 = -1
	}
}
