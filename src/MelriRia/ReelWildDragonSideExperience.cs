/*
 * Redraws each result symbol that carries a WILD_DRAGON_EXPERIENCE entry as the entry's original
 * symbol, and stores the symbol on the entry. The redraw uses the sprite names looked up for
 * origSymbolIdentifier and the machine's height configuration. It happens even when the original
 * is WILD, unlike in the expanded-wild and wild-path handlers. The other members are empty, and
 * shouldAnimateReel returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelWildDragonSideExperience : ISideExperienceOnReel
	{					
		private MachineSettings machineSettings;
		private string resourceRequestTag = string.Empty;
		
		public ReelWildDragonSideExperience(string resourceRequestTag, MachineSettings machineSettings)
		{
			this.resourceRequestTag = resourceRequestTag;
			this.machineSettings = machineSettings;
		}

		public void OnReelMovementStop (int reelIndex)
		{
		}

		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.WILD_DRAGON_EXPERIENCE)
				{	
					WildDragonSideExperienceSymbolData wildDragonSymbolData = (WildDragonSideExperienceSymbolData)sideExperienceData;
					
					int symbolIdentifier = wildDragonSymbolData.origSymbolIdentifier;			
					// The identifier is cast to the symbol enum only to look up sprites. setSymbol
					// receives the int itself.
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier);

					// Runs before the symbol is stored, so the entry refers to a symbol already
					// showing its original look.
					symbol.setSymbol(symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
					
					wildDragonSymbolData.symbol = symbol;
				}								
			}
		}
		
		public void Reset ()
		{			
		}
		
		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}
		
		public void HandleStripList(List<Symbol> stripList)
		{
		}
	}
}
