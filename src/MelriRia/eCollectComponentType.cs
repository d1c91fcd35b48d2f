/*
 * Two collect component kinds: regular collect at 0 and coin store collect at 1.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eCollectComponentType
	{
		REGULAR_COLLECT,
		COIN_STORE_COLLECT
	}
}
