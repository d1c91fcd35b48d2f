namespace MelriRia {
	/// <summary>
	/// Odds table changse for free spins odds.
	///
	/// Class contains additional methods required that affects odds
	/// data.
	/// 
	/// In this instance this class will give the current table ID
	/// in the database to query when calculating odds locally on the client
	/// side.
	/// 
	/// It also extends for ISideExperienceOdds interface coniitioning inherited functions
	/// based on design criteria of each side experience.
	/// </summary>
	public class OddsTableChangeForFreeSpinsOdds : ISideExperienceOdds {
		/// <summary>
		/// The current odds table identifier.
		/// </summary>
		public string currentOddsTableId;

		/// <summary>
		/// Parse the specified jsonObject.
		/// 
		/// Currently does nothing since nothing is present from the server.
		/// </summary>
		/// <param name="jsonObject">Json object.</param>
		public void Parse(JSONObject jsonObject) {
		}

		/// <summary>
		/// Gets odds table change for free spins name.
		///
		/// Use to cache odds when returning to the server.
		/// </summary>
		/// <returns>The odds unique name.</returns>
		public string getOddsUniqueName() {
			// The name is taken from the same enum value that getDataType returns, so the two
			// always match.
			return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA.ToString ();
		}

		/// <summary>
		/// Gets the data type of the odds - used when returning odds to the server
		/// and when creating odds data locally.
		/// </summary>
		/// <returns>The data type.</returns>
		public SideExperienceDataType getDataType() {
			return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA;
		}

		/// <summary>
		/// Gets the odds identifier which will be used to
		/// query the oddsDictionary if data on lcoal odds generations.
		/// </summary>
		/// <returns>The odds identifier.</returns>
		public string getOddsIdentifier() {
			// Empty and null are both reported as null, meaning no table override is in effect.
			return string.IsNullOrEmpty (currentOddsTableId) ? null : currentOddsTableId;
		}
	}
}
