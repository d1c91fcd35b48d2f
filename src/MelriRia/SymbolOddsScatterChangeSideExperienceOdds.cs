/*
 * Holds the odds for the symbol odds scatter change: the odds increase for the chosen symbol and
 * the per-symbol weights used to draw it. Both start from the machine settings, and Parse can
 * overwrite them from JSON whose type field matches this experience's name.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	internal class SymbolOddsScatterChangeSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		public float oddsIncreaseForChosenSymbol;
		public float defaultOddsIncreaseForChosenSymbol;
		public int[] oddsPerSymbol;
		public int[] defaultOddsPerSymbol;

		public SymbolOddsScatterChangeSideExperienceOdds(MachineSettings machineSettings)
		{
			defaultOddsIncreaseForChosenSymbol = machineSettings.data.sideExperiencesConfiguration.symbolOddsScatterChangeValues.OddsIncreaseForChosenSymbol;
			defaultOddsPerSymbol = machineSettings.data.sideExperiencesConfiguration.symbolOddsScatterChangeValues.OddsPerSymbols;
			LoadDefaultOdds();
		}

		private void LoadDefaultOdds()
		{
			oddsIncreaseForChosenSymbol = defaultOddsIncreaseForChosenSymbol;
			// Assigns the array reference, so the working and default weights are one array until
			// Parse builds a new one.
			oddsPerSymbol = defaultOddsPerSymbol;
		}

		#region ISideExperienceOdds implementation

		/// <summary>
		/// Each field is taken only if it is present with the right JSON type. A missing or
		/// mistyped field, or an empty oddsPerSymbol array, leaves the earlier value. Weights are
		/// truncated to int, so 2.9 becomes 2.
		/// </summary>
		public void Parse(JSONObject jsonObject)
		{
			bool isValidJson = true;
			
			if(jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && 
				String.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
			{
				if(jsonObject.hasFieldOfType("oddsIncreaseForChosenSymbol", JSONObject.Type.NUMBER))
				{
					oddsIncreaseForChosenSymbol = jsonObject.GetField("oddsIncreaseForChosenSymbol").f;
				}
				else
				{
					isValidJson = false;
				}

				if(jsonObject.hasFieldOfType("oddsPerSymbol", JSONObject.Type.ARRAY))
				{
					JSONObject jsonArray = jsonObject.GetField("oddsPerSymbol");
					
					if(jsonArray.Count <= 0)
					{
						isValidJson = false;
					}
					else
					{
						int oddsPerSymbolCount = jsonArray.Count;
						oddsPerSymbol = new int[oddsPerSymbolCount];
						for(int i = 0; i < oddsPerSymbolCount; i ++)
						{
							oddsPerSymbol[i] = (int)jsonArray[i].f;
						}
					}
				}
				else
				{
					isValidJson = false;
				}
			}	
		}
		
		public string getOddsUniqueName()
		{
			return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE.ToString();
		}
		
		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE;
		}
		
		public string getOddsIdentifier()
		{
			return null;
		}

		public void SetOddsToDebug()
		{
		}

		public void ResetOddsToOriginal()
		{
		}
		
		#endregion
	}
}
