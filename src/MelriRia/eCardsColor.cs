/*
 * Card colours RED and BLACK, with NONE as value 2.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eCardsColor
	{
		RED,
		BLACK,
		NONE
	}
}
