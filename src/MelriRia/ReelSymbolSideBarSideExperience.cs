/*
 * Links each result symbol to its SYMBOL_SIDE_BAR_EXPERIENCE data by storing the symbol on that
 * data, so code reading the data can reach the on-reel symbol. HandleResultSymbol does not change
 * how the symbol looks. Reset destroys whatever GameObjects the puzzlePieces list holds and then
 * clears it. The other members are empty, and shouldAnimateReel returns true.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
	public class ReelSymbolSideBarSideExperience : ISideExperienceOnReel
	{					
		private List<GameObject> puzzlePieces = new List<GameObject>();
		private string resourceRequestTag = string.Empty;
		
		public ReelSymbolSideBarSideExperience(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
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
				if(sideExperienceData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
				{	
					SymbolSideBarSideExperienceData symbolSideBarData = (SymbolSideBarSideExperienceData)sideExperienceData;
					// Every matching entry on the symbol gets the same symbol reference.
					symbolSideBarData.symbol = symbol;
				}								
			}
		}
		
		public void Reset ()
		{
			foreach(GameObject go in puzzlePieces)
			{
				// Objects already destroyed compare equal to null in Unity and are skipped.
				if(go != null)
				{
					GameObject.Destroy (go);	
				}
			}
			
			puzzlePieces.Clear ();	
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
