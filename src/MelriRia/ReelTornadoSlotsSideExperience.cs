/*
 * Applies tornado-slots data to each result symbol in three passes over its entries and decides
 * whether the reel may animate. The first pass redraws the symbol as the original symbol of any
 * TORNADO_MIDDLE_SYMBOL_DATA entry. The second links TORNADO_EXPERIENCE_DATA entries to the
 * symbol, can block reel animation, and can place a shuffling copy over the hidden sprite. The
 * third links sticky-transition entries. Because of this order, the middle-symbol redraw happens
 * before the symbol is handed to the other entries. shouldAnimateReel returns the flag left by the
 * latest HandleResultSymbol call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia
{
	public class ReelTornadoSlotsSideExperience : ISideExperienceOnReel
	{					
		private MachineSettings machineSettings;
		private Reel reelObject;
		private GameObject swappingSymbolPrefab;
				
		/// <summary>
		/// Set back to true at the start of each HandleResultSymbol call. When one reel handles
		/// several symbols, only the last one handled decides.
		/// </summary>
		private bool shouldAllowReelAnimation = true;
		
		public ReelTornadoSlotsSideExperience(MachineSettings machineSettings, Reel reelObject)
		{	
			// Loaded once under the machine's tag and instantiated for each shuffle entry.
			swappingSymbolPrefab = ResourceManager.sharedManager.LoadPrefab("SwappingSymbol", machineSettings.MACHINE_TAG);
			this.reelObject = reelObject;
			this.machineSettings = machineSettings;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{			
		}
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			// Reset per call, so a stop request from an earlier symbol does not carry over.
			shouldAllowReelAnimation = true;
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) 
			{				
				if(sideExperienceData.type == SideExperienceDataType.TORNADO_MIDDLE_SYMBOL_DATA)
				{
					TornadoSlotsMiddleSymbolData middleData = (TornadoSlotsMiddleSymbolData)sideExperienceData;
					int symbolIdentifier = middleData.originalSymbolIdentifier;						
					List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier);						
					// With several middle entries, each one redraws the symbol again and the last
					// one wins.
					symbol.setSymbol(symbolIdentifier, symbolSpriteNames, machineSettings.HEIGHT_CONFIGURATION);
				}
			}
			
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) 
			{				
				if(sideExperienceData.type == SideExperienceDataType.TORNADO_EXPERIENCE_DATA)
				{	
					TornadoSlotsSymbolData tornadoData = (TornadoSlotsSymbolData)sideExperienceData;									
					tornadoData.symbol = symbol;
					
					if(tornadoData.shouldStopReelsMovement)
					{			
						// Once cleared, the flag stays false for the rest of this call, even if
						// later entries do not ask to stop.
						shouldAllowReelAnimation = false;
					}
					if(tornadoData.shouldRunSymbolShuffleExperience)
					{
						GameObject swappingSymbolGO = null;
						
						// Example: an entry with shouldRunSymbolShuffleExperience true gets a new
						// copy parented to the symbol's sprite. The sprite becomes transparent,
						// and the copy shows the first sprite of originalItemIdentifier.
						swappingSymbolGO = (GameObject)GameObject.Instantiate(swappingSymbolPrefab);						
						swappingSymbolGO.gameObject.transform.parent = (symbol.sprite as MonoBehaviour).gameObject.transform;
						swappingSymbolGO.transform.localPosition = Vector3.zero + new Vector3(0, 0, -0.1f);
						tornadoData.swappingSymbol = swappingSymbolGO;
						
						//We need to hide the original sprite since we will be displaying the animating sprite.
						(tornadoData.symbol.sprite as MonoBehaviour).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
						
						// originalItemIdentifier is an enum member name. Enum.Parse throws if it
						// matches none.
						List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)Enum.Parse(typeof(OddsData.SYMBOLS), tornadoData.originalItemIdentifier));
						// GetComponentInChildren also checks the copy's own root object before its
						// children.
						swappingSymbolGO.GetComponentInChildren<tk2dSprite>().SetSprite(symbolSpriteNames[0]);
					}
				}								
			}
			
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) 
			{				
				if(sideExperienceData.type == SideExperienceDataType.TORNADO_STICKY_DATA)
				{	
					TornadoSlotsStickyTransitionSymbolData stickyData = (TornadoSlotsStickyTransitionSymbolData)sideExperienceData;									
					// Only links the symbol. Sticky entries do not change the symbol's look here.
					stickyData.symbol = symbol;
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
			return shouldAllowReelAnimation;
		}
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}
		public void HandleStripList(List<Symbol> stripList)
		{
		}
	}
}
