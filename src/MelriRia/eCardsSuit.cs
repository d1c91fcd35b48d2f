/*
 * Four card suits valued 0 to 3, with NONE as value 4.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eCardsSuit
	{
		HEARTS,
		DIAMONDS,
		CLUBS,
		SPADES,
		NONE
	}
}
