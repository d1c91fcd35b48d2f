/*
 * Five tab kinds, from ALL at 0 through RACE at 4.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eTabType
	{
		ALL,
		RECENT,
		FAVORITES,
		POPULAR,
		RACE
	}
}
