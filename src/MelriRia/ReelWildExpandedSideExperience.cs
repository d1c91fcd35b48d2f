/*
 * Prepares result symbols for the expanded-wild animation and clears that animation per reel. The
 * constructor searches the scene once for a WildExpandedAnimationControllerBase; if none is found
 * then, OnReelMovementStop and Reset do nothing. HandleResultSymbol turns symbol animation on. For
 * each EXPANDED_WILD_EXPERIENCE entry it redraws non-wild originals, turns animation off again,
 * and links the symbol and reel to the entry. When a reel stops, the controller destroys that
 * reel's expanded wild symbols, and Reset asks it to reset its animations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelWildExpandedSideExperience : ISideExperienceOnReel
	{					
		private MachineSettings machineSettings;
		private WildExpandedAnimationControllerBase wildExpandedAnimationController;
		private Reel m_reel;
		private string resourceRequestTag = string.Empty;
		
		public ReelWildExpandedSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
		{
			this.resourceRequestTag = resourceRequestTag;
			this.machineSettings = machineSettings;
						
			// Searched only here. A controller that appears after construction is not picked up.
			wildExpandedAnimationController = (WildExpandedAnimationControllerBase)GameObject.FindObjectOfType(typeof(WildExpandedAnimationControllerBase));
			
			m_reel = reel;
		}

		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			// A symbol with no matching entry keeps shouldAnimate true. Only matched symbols get
			// it turned off below.
			symbol.shouldAnimate = true; //turn this on so it can display
			
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.EXPANDED_WILD_EXPERIENCE)
				{	
					WildExpandedSideExperienceSymbolData wildExpandedSymbolData = (WildExpandedSideExperienceSymbolData)sideExperienceData;
					
					int symbolIdentifier = wildExpandedSymbolData.origSymbolIdentifier;			
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier);
					
					// An original that is already WILD keeps its current drawing.
					if(symbolIdentifier != (int)OddsData.SYMBOLS.WILD)
					{
						symbol.setSymbol(symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
					}
					
					symbol.shouldAnimate = false; //turn it back off
					wildExpandedSymbolData.symbol = symbol;
					wildExpandedSymbolData.reel = m_reel;
				}								
			}
		}
		
		public void OnReelMovementStop (int reelIndex)
		{
			// Null when no controller existed at construction, in which case nothing is cleared
			// for this reel.
			if(wildExpandedAnimationController != null)
			{
				wildExpandedAnimationController.destroyExpandedWildSymbols(reelIndex);
			}
		}
		
		public void Reset ()
		{			
			// Same guard as in OnReelMovementStop.
			if(wildExpandedAnimationController != null)
			{
				wildExpandedAnimationController.resetAnimations();
			}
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
