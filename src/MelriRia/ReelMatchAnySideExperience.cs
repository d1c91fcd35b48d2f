/*
 * Restores the look of reel symbols that the match-any feature changed. For each result symbol
 * with match-any data, it redraws the symbol as its original unless that was a wild and stops its
 * animation. It also links the symbol and reel into the data. The other reel hooks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelMatchAnySideExperience : ISideExperienceOnReel
    {
        private Reel reelObject;
        string resourceRequestTag = string.Empty;

        MachineSettings machineSettings;

        public ReelMatchAnySideExperience(string resourceRequestTag,MachineSettings machineSettings, Reel reelObject)
        {
            this.reelObject = reelObject;
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{

		}

		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
        {
			// Animation is on by default and is turned off only for symbols that carry match-any
			// data.
			symbol.shouldAnimate = true;
			foreach (ISideExperienceSymbolData se in symbolData.sideExperiences) {
				if (se.type == SideExperienceDataType.MATCH_ANY_EXPERIENCE) {
					MatchAnySideExperienceSymbolData data = (MatchAnySideExperienceSymbolData)se;
					int origSymbolIdentifier = data.origSymbolIdentifier;
					// Sprites are looked up in the machine settings by the original symbol id, and
					// the height configuration is passed to setSymbol.
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames ((OddsData.SYMBOLS)origSymbolIdentifier);
					if (origSymbolIdentifier != (int)OddsData.SYMBOLS.WILD)
					{
						symbol.setSymbol (origSymbolIdentifier,symbolSpriteNames,machineSettings.HEIGHT_CONFIGURATION);
					}
					symbol.shouldAnimate = false;
					// Links the on-screen symbol and its reel into the data object.
					data.symbol = symbol;
					data.reelObject = reelObject;
				}
			}


		}

		public void OnReelMovementStop (int reelIndex)
		{
			
		}

		public void Reset()
		{
		}

		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}

		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}

		public void HandleStripList (List<Symbol> stripList)
		{
			
		}


    }
}
