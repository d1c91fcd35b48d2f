using System;
using UnityEngine;

namespace MelriRia {

	/// <summary>
	/// The array is filled by Unity serialization. If it is unassigned, it is null and Array.Find
	/// will throw.
	/// </summary>
	[Serializable]
	/// <summary>
	/// Odds table change for free spins settings.
	/// 
	/// Saves all odds table change configuration that's specific to this feature situation.
	/// 
	/// This can be changed to ISideExperienceMachineSettings instead of a class
	/// to allow for more dynamic experiences.
	/// 
	/// We currently only set a specific pair for a specific free spin total.
	/// </summary>
	public class OddsTableChangeForFreeSpinsSettings {
		public OddsTableFreeSpinsDefinition[] oddsTableFreeSpinsPairDefinitions; // An array of OddsTableFreeSpinsPair structures that will hold all the rules for switching 
	}

	/// <summary>
	/// Odds table free spins definition.
	/// 
	/// Each of these sections are used for this experience to determine what table
	/// to switch into.
	///
	/// We determine the table that will switch it based on free spins and tweedle that
	/// based on the number we get.
	///
	/// We then send this to the server to make sure the odds_table_id
	/// is in sync with the server.
	/// </summary>
	[Serializable]
	public class OddsTableFreeSpinsDefinition
    {
        public string tableId; // odds_table_id to switch into
		/// <summary>
		/// This must equal the exact number of free spins awarded for the rule to be matched.
		/// </summary>
		public int freeSpinsToTrigger; // Free Spins to Trigger on.
		public string reelSymbol; // What reel symbol to change? This was for an addition to say which reel would change odds
    }
}
