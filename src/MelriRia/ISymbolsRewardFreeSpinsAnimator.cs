/*
 * Runs a coroutine before scatter display for a symbols-reward free-spins win, plus a spin-start
 * hook.
 */
using System.Collections;

namespace MelriRia
{
	public interface ISymbolsRewardFreeSpinsAnimator
	{
		IEnumerator OnBeforeScatterDisplayEvent(SymbolsRewardFreeSpinsWin win);
		void OnSpinStart();
	}
}
