/*
 * Two video poker themes: JACKS_OR_BETTER at 0 and DUCES_WILD at 1.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eVideoPokerThemes
	{
		JACKS_OR_BETTER,
		DUCES_WILD
	}
}
