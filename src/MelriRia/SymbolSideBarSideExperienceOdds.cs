/*
 * Odds for the symbol side bar: a goal and a total-bet modifier, first taken from the
 * configuration at construction and then replaceable from JSON. Parse acts only when the JSON
 * "type" field equals the unique name. When it is missing or different, nothing changes and no
 * error is logged. When the type matches but either number is absent, an error is logged and both
 * values are reloaded from the configuration, discarding any half-applied change.
 */
using System;

namespace MelriRia
{
	public class SymbolSideBarSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		private SymbolSideBarConfiguration symbolSideBarConfiguration;
		private float originalTotalBetModifier;

		public SymbolSideBarSideExperienceOdds (SymbolSideBarConfiguration symbolSideBarConfiguration) {
			this.symbolSideBarConfiguration = symbolSideBarConfiguration;
			LoadDefaultOdds ();
		}

		public int goal {get; private set;}

		public float totalBetModifier {get; private set;}

		private void LoadDefaultOdds() {
			goal = symbolSideBarConfiguration.goal;
			totalBetModifier = symbolSideBarConfiguration.totalBetModifier;
			this.originalTotalBetModifier = this.totalBetModifier;
		}

		public void Parse(JSONObject jsonObject) {
			bool isAllFieldsCorrect = true;

			if (jsonObject.hasFieldOfType ("type", JSONObject.Type.STRING) && string.Equals (jsonObject.GetField ("type").str, this.getOddsUniqueName ())) {
				if (jsonObject.hasFieldOfType ("goal", JSONObject.Type.NUMBER)) {
					// The cast truncates, so 3.7 becomes 3.
					this.goal = (int)jsonObject.GetField ("goal").n;
				} else {
					isAllFieldsCorrect = false;
				}

				if (jsonObject.hasFieldOfType ("totalBetModifier", JSONObject.Type.NUMBER)) {
					this.totalBetModifier = jsonObject.GetField ("totalBetModifier").f;
				} else {
					isAllFieldsCorrect = false;
				}
			}

			if (!isAllFieldsCorrect) {
				LogManager.sharedManager.LogError ("Could Not Parse Puzzle Odds!");
				this.LoadDefaultOdds ();
			}

			// Runs on every path, so the stored original tracks the value in effect after parsing
			// or after the defaults are reloaded.
			this.originalTotalBetModifier = this.totalBetModifier;
		}

		public string getOddsUniqueName()
		{
			// The JSON "type" must match the enum member's name exactly, since string.Equals
			// compares ordinally and is case-sensitive.
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE.ToString();
		}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE;
		}

		public string getOddsIdentifier() { return null;}
	}
}
