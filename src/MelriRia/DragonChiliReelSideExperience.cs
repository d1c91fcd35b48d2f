/*
 * Runs per reel as result symbols land and tags each JACKPOT symbol with a
 * DragonChiliResultSymbolData. That data records the view symbol and this reel's index, and the
 * director later collects it as chilis. The other hooks are empty, and shouldAnimateReel lets
 * every reel animate.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class DragonChiliReelSideExperience : ISideExperienceOnReel
	{
		/// <summary>
		/// Set by the constructor and stamped on every tagged symbol. The displayer matches it
		/// against cascade pattern x values to pick a dragon.
		/// </summary>
		public int reelIndex;
		
		public DragonChiliReelSideExperience(int reelIndex)
		{
			this.reelIndex = reelIndex;
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			if (symbol.dimensions.itemIdentifier == "JACKPOT")
			{
				symbolData.AddSideExperienceData(new DragonChiliResultSymbolData(symbol, reelIndex));
			}
		}
		
		public void Reset()
		{
			
		}
		
		public void OnReelMovementStop(int reelIndex)
		{
		}
		
		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		
		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
			
		}
		
		public void HandleStripList(List<Symbol> stripList)
		{
			
		}
		
		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
	}
}
