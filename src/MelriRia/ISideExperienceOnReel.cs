/*
 * Defines per-reel hooks for a side experience. It handles each result symbol and the strip list,
 * hears when a reel stops, decides whether a reel animates between the previous and current spin
 * results, may change that reel first, and sets up cascade symbols.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface ISideExperienceOnReel
	{
		void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData);
		void Reset();
		void OnReelMovementStop(int reelIndex);
		bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex);
		void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult);
		void HandleStripList(List<Symbol> stripList);
		void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings);
	}
}
