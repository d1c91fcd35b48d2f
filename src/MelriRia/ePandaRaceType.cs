/*
 * Eight race kinds, from COLLECT_COINS at 0 to COLLECT_ULTRA_WINS at 7.
 */
using UnityEngine;

namespace MelriRia
{
	public enum ePandaRaceType
	{
		COLLECT_COINS,
		COLLECT_BONUSES,
		COLLECT_SCATTERS,
		COLLECT_WINNING_SPINS,
		HIGHEST_WIN,
		COLLECT_BIG_WINS,
		COLLECT_MEGA_WINS,
		COLLECT_ULTRA_WINS
	}
}
