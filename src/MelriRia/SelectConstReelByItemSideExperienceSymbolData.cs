/*
 * Carries one reel symbol's select-const-reel data: whether it is a collectible, whether it gets
 * the end-of-free-spin animation, and its result data. The constructor leaves symbol null, and the
 * animation controller reads symbol's transform, so it must be set before the animation runs.
 */
namespace MelriRia {
	public class SelectConstReelByItemSideExperienceSymbolData : ISideExperienceSymbolData {
		public bool isCollectible;
		public bool shouldAnimateEndOfFreeSpin;
		public ResultSymbolData resultSymbolData;
		public Symbol symbol;
		
		public SelectConstReelByItemSideExperienceSymbolData(ResultSymbolData resultSymbolData, bool isDiamond, bool shouldAnimateEndOfFreeSpin) {
			this.resultSymbolData = resultSymbolData;
			this.isCollectible = isDiamond;
			this.shouldAnimateEndOfFreeSpin = shouldAnimateEndOfFreeSpin;
		}
		
		public SideExperienceDataType type { get {
				return SideExperienceDataType.SELECT_CONST_REEL;
			}}
	}
}
