/*
 * Supplies the select-const-reel thresholds, reel tags and item name lists from the machine's side
 * experience configuration. The constructor reads the configured arrays into the default fields
 * and then assigns the same array references to the public fields. Parsing and the debug hooks
 * leave these values unchanged.
 */
using System.Collections.Generic;

namespace MelriRia {
	class SelectConstReelByItemSideExperienceOdds:ISideExperienceOdds, ISideExperienceOddsDebug {
		public int[] thresholdsToChangeReelTag;
		public string[] reelTags;
		public string[] itemsToCollectNames;
		public string[] ItemsToAnimateEndOfFreeSpinNames;
		
		readonly Dictionary<int, string> defaultItemCountToReelTagDictionary;
		readonly string[] defaultItemsToCollectNames;
		readonly int[] defaultThresholdsToChangeReelTag;
		readonly string[] defaultReelTags;
		readonly string[] defaultItemsToAnimateEndOfFreeSpinNames;

		public SelectConstReelByItemSideExperienceOdds(MachineSettings machineSettings)
		{
			defaultThresholdsToChangeReelTag = machineSettings.data.sideExperiencesConfiguration.selectConstReelValues.ThresholdsToChangeReelTag;
			defaultReelTags = machineSettings.data.sideExperiencesConfiguration.selectConstReelValues.ReelTags;
			defaultItemsToCollectNames = machineSettings.data.sideExperiencesConfiguration.selectConstReelValues.ItemsToCollectNames;
			defaultItemsToAnimateEndOfFreeSpinNames = machineSettings.data.sideExperiencesConfiguration.selectConstReelValues.ItemsToAnimateEndOfFreeSpinNames;
			
			LoadDefaultOdds ();
		}
		
		void LoadDefaultOdds() {
			thresholdsToChangeReelTag = defaultThresholdsToChangeReelTag;
			reelTags = defaultReelTags;
			itemsToCollectNames = defaultItemsToCollectNames;
			ItemsToAnimateEndOfFreeSpinNames = defaultItemsToAnimateEndOfFreeSpinNames;
		}
		
		public void Parse(JSONObject jsonObject) {
			
		}
		
		/// <summary>
		/// The unique name is the enum value's name.
		/// </summary>
		public string getOddsUniqueName()
		{
			return SideExperienceDataType.SELECT_CONST_REEL.ToString();
		}
		
		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.SELECT_CONST_REEL;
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
	}
}
