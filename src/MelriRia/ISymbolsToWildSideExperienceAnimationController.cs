/*
 * Set up from machine settings, it runs coroutines at spin start and at spin end; the spin-end one
 * is told whether stop spin was pressed.
 */
using System.Collections;

namespace MelriRia
{
	public interface ISymbolsToWildSideExperienceAnimationController
	{
		void Setup(MachineSettings settings);
		IEnumerator OnSpinStart();
		IEnumerator OnSpinEnd(SymbolsToWildSideExperienceWin win, bool wasStopSpinPressed);
	}
}
