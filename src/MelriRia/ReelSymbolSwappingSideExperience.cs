/*
 * Prepares result symbols for a symbol-swapping feature according to each
 * SYMBOL_SWAPPING_EXPERIENCE entry's swapping method. The constructor loads the "SwappingSymbol"
 * prefab once under the given request tag. HandleResultSymbol stores the symbol on every matching
 * entry and acts only when the entry asks for a change. For UNIFORM and NON_UNIFORM it attaches an
 * instance of the prefab and makes the original sprite fully transparent. For SINGULAR it switches
 * the sprite directly to the first sprite of the named symbol. The other members are empty, and
 * shouldAnimateReel returns true.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia
{
	public class ReelSymbolSwappingSideExperience : ISideExperienceOnReel
	{					
						
		private string m_resourceRequestTag;
		private Reel reelObject;
		private MachineSettings m_machineSettings;
		
		private GameObject swappingSymbolPrefab;
		
		
		public ReelSymbolSwappingSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
		{				
			// Loaded once here and reused for every instantiation in HandleResultSymbol.
			swappingSymbolPrefab = ResourceManager.sharedManager.LoadPrefab("SwappingSymbol", resourceRequestTag);
			reelObject = reel;
			m_resourceRequestTag = resourceRequestTag;
			m_machineSettings = machineSettings;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE)
				{	
					SymbolSwappingSideExperienceSymbolData symbolSwappingSymbolData = (SymbolSwappingSideExperienceSymbolData)sideExperienceData;
					// Stored before the shouldChangeSymbol check, so the entry refers to its
					// symbol even when nothing is changed.
					symbolSwappingSymbolData.symbol = symbol;
					
					if(symbolSwappingSymbolData.shouldChangeSymbol)
					{
						//When the swapping method is uniform or non-uniform, we need an object for the handler.
						if(symbolSwappingSymbolData.swappingMethod.Equals(e_swappingMethod.NON_UNIFORM)
							|| symbolSwappingSymbolData.swappingMethod.Equals(e_swappingMethod.UNIFORM))
						{
							GameObject swappingSymbolGO = null;
							// The copy is parented to the symbol's sprite with a small z offset,
							// so it follows the symbol. It is kept on the entry, not in this
							// class, and Reset here does not remove it.
							swappingSymbolGO = (GameObject)GameObject.Instantiate(swappingSymbolPrefab);						
							swappingSymbolGO.gameObject.transform.parent = (symbol.sprite as MonoBehaviour).gameObject.transform;
							swappingSymbolGO.transform.localPosition = Vector3.zero + new Vector3(0, 0, -0.1f);
							symbolSwappingSymbolData.swappingSymbol = swappingSymbolGO;
							
							//We need to hide the original sprite since we will be displaying the animating sprite.
							(symbolSwappingSymbolData.symbol.sprite as MonoBehaviour).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
						}
						else if(symbolSwappingSymbolData.swappingMethod.Equals(e_swappingMethod.SINGULAR))
						{
							// uniformSymbolToChangeTo holds an enum member name. Enum.Parse turns
							// it into the enum value and throws if the name matches no member.
							List<string> symbolSpriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)Enum.Parse(typeof(OddsData.SYMBOLS), symbolSwappingSymbolData.uniformSymbolToChangeTo));
							// Only the first sprite name is applied, directly on the sprite rather
							// than through setSymbol. This branch leaves the sprite's alpha
							// unchanged.
							symbolSwappingSymbolData.symbol.sprite.SetSprite(symbolSpriteNames[0]);
						}
					}					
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
		
		public void HandleStripList(List<Symbol> stripList)
		{
			
		}
		
		
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}
	}
}
