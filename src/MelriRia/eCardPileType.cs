/*
 * Card pile kinds PILE, STOCK and FOUNDATION, valued 0, 1 and 2.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eCardPileType
	{
		PILE,
		STOCK,
		FOUNDATION
	}
}
