/*
 * Tells the director whether the spin was in free spins, tagged as select-const-reel data.
 */
namespace MelriRia {
	public class SelectConstReelByItemSideExperienceResultData:ISideExperienceResultData {
		public bool isInFreeSpins;
		
		public SelectConstReelByItemSideExperienceResultData(bool isInFreeSpins) {
			this.isInFreeSpins = isInFreeSpins;
		}
		
		public SideExperienceDataType type { get {
				return SideExperienceDataType.SELECT_CONST_REEL;
			}}
	}
}
