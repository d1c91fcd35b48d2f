/*
 * Links a reel's displayed Symbol to its bunny-hop marker, so the displayer can later reach the
 * on-screen symbol through the marker. Every other reel hook is empty, except shouldAnimateReel,
 * which returns true.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class ReelBunnyHopSideExperience : ISideExperienceOnReel
	{
		#region ISideExperienceOnReel implementation

		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			// Only the first BUNNY_HOP_DATA entry on a symbol is linked. Symbols without such an
			// entry are left untouched.
			BunnyHopSideExperienceSymbolData data = symbolData.sideExperiences.Find(x => x.type == SideExperienceDataType.BUNNY_HOP_DATA) as BunnyHopSideExperienceSymbolData;
			if(data != null)
			{
				data.symbol = symbol;
			}
		}

		public void Reset ()
		{
				
		}

		public void OnReelMovementStop(int reelIndex)
		{
				
		}

		#endregion

		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
				
		}

		public void HandleStripList (List<Symbol> stripList)
		{

		}

		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
	}
}
