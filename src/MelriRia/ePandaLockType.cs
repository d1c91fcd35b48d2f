/*
 * Four lock kinds valued 0 to 3, plus one alias.
 */
using UnityEngine;

namespace MelriRia
{
	public enum ePandaLockType
	{
		LEVEL,
		BALANCE,
		COMBINED,
		FACEBOOK,
		/// <summary>
		/// Alias of BALANCE, value 1.
		/// </summary>
		COIN = BALANCE
	}
}
