/*
 * Readies result symbols for the wild-path feature. For each WILD_PATH_EXPERIENCE entry, the
 * symbol is redrawn as its original symbol unless that original is WILD, and the symbol and this
 * reel are stored on the entry. HandleResultSymbol sets shouldAnimate true on every symbol it
 * receives. Unlike the expanded-wild and multiplier handlers, it does not turn the flag back off
 * for matched symbols. The other members are empty, and shouldAnimateReel returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelWildPathSideExperience : ISideExperienceOnReel
	{					
		private MachineSettings machineSettings;	
		private Reel reel;
		private string resourceRequestTag = string.Empty;
				
		public ReelWildPathSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
		{
			reel = reelObject;
			this.resourceRequestTag = resourceRequestTag;
			this.machineSettings = machineSettings;
		}
		
		public void HandleStripList(List<Symbol> stripList){
		}

		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			symbol.shouldAnimate = true; //turn this on so it can display
			
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if (sideExperienceData.type == SideExperienceDataType.WILD_PATH_EXPERIENCE) {			
					WildPathSideExperienceSymbolData wildPathSymbolData = (WildPathSideExperienceSymbolData)sideExperienceData;
				
					int symbolIdentifier = wildPathSymbolData.origSymbolIdentifier;			
					// Sprite names are looked up even when the original is WILD and they go
					// unused.
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames ((OddsData.SYMBOLS)symbolIdentifier);
					
					// An original that is already WILD keeps its current drawing.
					if (symbolIdentifier != (int)OddsData.SYMBOLS.WILD) {
						symbol.setSymbol (symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
					}
					
					wildPathSymbolData.reelObject = reel;
					// Linked whether or not the symbol was redrawn above.
					wildPathSymbolData.symbol = symbol;
				}								
			}
		}

		public void OnReelMovementStop (int reelIndex)
		{
		}

		public void Reset ()
		{			
		}
		
		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult,  ISpinResult currentSpinResult)
		{
		}
	}
}
