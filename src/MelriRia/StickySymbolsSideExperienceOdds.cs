/*
 * Sticky-symbol odds hold no values: parsing, debug and reset do nothing, the name and identifier
 * are null, and only getDataType identifies it.
 */
namespace MelriRia
{
	public class StickySymbolsSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		public StickySymbolsSideExperienceOdds () {}

		private void LoadDefaultOdds() {}

		public void Parse(JSONObject jsonObject) {}

		public void SetOddsToDebug() {}
		public void ResetOddsToOriginal() {}

		public string getOddsUniqueName() {return null;}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE;
		}

		public string getOddsIdentifier() { return null;}
	}
}
