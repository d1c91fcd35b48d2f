/*
 * Carries one dragon chili event to the displayer: either flame data, as cascade patterns plus
 * chilis, or one of two mode flags. The win amount is always 0, and cascadePatterns is null for
 * the flag-only wins the director builds.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class DragonChiliSideExperienceWin : ISideExperienceWin
	{
		public List<List<CascadePatternExtension.CascadePoint>> cascadePatterns { get; private set; }
		/// <summary>
		/// The director fills this after construction, and the displayer looks chilis up in it by
		/// reelIndex.
		/// </summary>
		public List<DragonChiliResultSymbolData> chilis = new List<DragonChiliResultSymbolData>();
		
		public bool SwitchToScatterAnim;
		public bool SwitchToNormalAnim;

		public DragonChiliSideExperienceWin(List<List<CascadePatternExtension.CascadePoint>> cascadePatterns)
		{
			this.cascadePatterns = cascadePatterns;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.DRAGON_CHILI_WIN;
		}
		
		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			return 0;
		}

		public List<ISideExperienceResultData> SideExperienceResultData { get; set; }
	}
}
