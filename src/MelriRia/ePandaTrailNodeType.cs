/*
 * Two trail node kinds: REGULAR at 0 and TREASURE_CHEST at 1.
 */
using UnityEngine;

namespace MelriRia
{
	public enum ePandaTrailNodeType
	{
		REGULAR,
		TREASURE_CHEST
	}
}
