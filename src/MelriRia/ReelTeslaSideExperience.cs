/*
 * Readies result symbols for the TESLA_DATA feature. Symbols flagged to turn wild are reset to
 * their original symbol, and every matching entry receives the symbol and this reel.
 * setCascadeSymbol forwards to HandleResultSymbol, so a symbol placed by a cascade gets the same
 * treatment as one from a normal stop. The sprite names and settings passed to setCascadeSymbol
 * are ignored in favour of the settings kept from the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelTeslaSideExperience : ISideExperienceOnReel
	{					
		private Reel reelObject;
		private MachineSettings machineSettings;
		
		public ReelTeslaSideExperience(MachineSettings machineSettings, Reel reelObject)
		{	
			this.reelObject = reelObject;
			this.machineSettings = machineSettings;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{			
			// Only animationSymbol and resultSymbolData are forwarded. The sprite names and
			// settings passed in here are not read.
			HandleResultSymbol(animationSymbol, resultSymbolData);
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {				
				if(sideExperienceData.type == SideExperienceDataType.TESLA_DATA)
				{	
					TeslaSideExperienceSymbolData teslaSymbolData = (TeslaSideExperienceSymbolData)sideExperienceData;
					
					// Only symbols that will turn wild are redrawn. The others keep their current
					// look but are still linked below.
					if(teslaSymbolData.shouldTurnWild)
					{
						int symbolIdentifier = teslaSymbolData.originalSymbolIdentifier;						
						// The original identifier is cast to the symbol enum to look up its
						// sprites, and the same int is given to setSymbol.
						List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier);
						
						symbol.setSymbol(symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
					}
					
					teslaSymbolData.symbol = symbol;
					teslaSymbolData.reelObject = reelObject;
				}								
			}
		}
		
		public void Reset ()
		{			
		}
		public void OnReelMovementStop (int reelIndex)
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
