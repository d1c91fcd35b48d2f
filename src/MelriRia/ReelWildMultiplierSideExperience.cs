/*
 * Prepares result symbols for the wild-multiplier feature and draws multiplier sprites where the
 * machine configuration asks for them. The constructor reads the target symbol from the
 * wild-multiplier configuration, replacing the WILD default. For each WILD_MULTIPLIER_EXPERIENCE
 * entry, HandleResultSymbol redraws symbols whose original is not the target as that original.
 * Target symbols get a "wild_X" sprite when hasSpecialSprite is set. In every case the symbol and
 * reel are linked to the entry. Reset looks up the WildMultiplierAnimationController at call time
 * and resets its animations if one exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelWildMultiplierSideExperience : ISideExperienceOnReel
	{
		private MachineSettings machineSettings;
		private Reel reelObject;
		private string resourceRequestTag = string.Empty;

		/// <summary>
		/// The WILD default is overwritten in the constructor with the configured target symbol.
		/// </summary>
		private int m_TargetSymbolIdentifier = (int)OddsData.SYMBOLS.WILD;
		
		public ReelWildMultiplierSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
		{
			this.reelObject = reelObject;
			this.resourceRequestTag = resourceRequestTag;
			this.machineSettings = machineSettings;
			
			m_TargetSymbolIdentifier = (int)machineSettings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.targetSymbol;
		}

		public void OnReelMovementStop (int reelIndex)
		{
		}
		
		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			symbol.shouldAnimate = true; //turn this on so it can display
			
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if (sideExperienceData.type == SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE) {			
					WildMultiplierSideExperienceSymbolData wildMultiplierSymbolData = (WildMultiplierSideExperienceSymbolData)sideExperienceData;
				
					int symbolIdentifier = wildMultiplierSymbolData.origSymbolIdentifier;			
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames ((OddsData.SYMBOLS)symbolIdentifier);
					
					// Compared with the configured target, not with WILD directly as in the
					// expanded-wild and wild-path handlers.
					if (symbolIdentifier != m_TargetSymbolIdentifier) {						
						symbol.setSymbol (symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
					} else {
						if(machineSettings.data.sideExperiencesConfiguration.wildMultiplierSideExperienceConfiguration.hasSpecialSprite){	
							// Example: multiplier 3 gives the single sprite name "wild_X3". The
							// names looked up above for the target symbol are discarded.
							symbolSpriteNames = new List<string>{"wild_X" + wildMultiplierSymbolData.multiplier};
							symbol.setSymbol (symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
						}
					}
					
					// Symbols with no matching entry keep shouldAnimate true.
					symbol.shouldAnimate = false; //turn it back off
					wildMultiplierSymbolData.symbol = symbol;
					wildMultiplierSymbolData.reelObject = reelObject;			
				}								
			}
		}

		public void Reset ()
		{			
			// Looked up on every Reset instead of being cached, so a controller added after
			// construction is still found.
			WildMultiplierAnimationController wildMultiplierAnimationController = GameObject.FindObjectOfType<WildMultiplierAnimationController>();
			if(wildMultiplierAnimationController != null)
			{
				wildMultiplierAnimationController.resetAnimations();
			}
		}
		
		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult,  ISpinResult currentSpinResult)
		{
		}
		public void HandleStripList(List<Symbol> stripList)
		{
		}
	}
}
