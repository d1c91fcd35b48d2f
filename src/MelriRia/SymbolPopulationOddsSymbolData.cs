/*
 * Side-experience data that carries per-symbol population odds along with a list of their
 * identifiers. The reel system checks the identifiers first and then asks for each listed symbol's
 * odds.
 */
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class SymbolPopulationOddsSymbolData : ISideExperienceSymbolData
	{
		public SymbolPopulationOddsSymbolData (List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> symbolPopulationList)
		{
			SymbolPopulationList = symbolPopulationList;
			// The identifier list is built once here, so later changes to SymbolPopulationList are
			// not reflected in it.
			SymbolsIdentifiersList = new List<string> ();
			foreach (var item in symbolPopulationList) {
				SymbolsIdentifiersList.Add (item.itemIdentifier);
			}
		}

		public List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> SymbolPopulationList { get; set; }

		public List<String> SymbolsIdentifiersList { get; set; }

		public SideExperienceDataType type { 
			get { 
				return SideExperienceDataType.SYMBOL_POPULATION_ODDS_DATA; 
			} 
		}

		/// <summary>
		/// Uses the first match, so duplicates resolve to the earliest entry: with [{A,5},{A,9}],
		/// asking for "A" gives 5. An unknown identifier gives 0.
		/// </summary>
		public int getPopulationOdds(String identifier) {
			SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds temp = SymbolPopulationList.Find(delegate (SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds x) {
				return x.itemIdentifier == identifier;
			});
			if (temp != null) {
				return temp.odds;
			}
			return 0;
		}
	}
}
