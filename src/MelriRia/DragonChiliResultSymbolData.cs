/*
 * Links a landed chili's view symbol to its reel index; its type is always DRAGON_CHILI, so
 * directors can filter for it.
 */
namespace MelriRia
{
	public class DragonChiliResultSymbolData : ISideExperienceSymbolData
	{
		public Symbol ChiliSymbol { get; private set; }
		public int reelIndex { get; private set; }

		public DragonChiliResultSymbolData(Symbol ChiliSymbol, int reelIndex)
		{
			this.ChiliSymbol = ChiliSymbol;
			this.reelIndex = reelIndex;
		}

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.DRAGON_CHILI; }
		}
	}
}
