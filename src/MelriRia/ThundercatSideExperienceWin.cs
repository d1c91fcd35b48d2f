/*
 * Carries the two symbol lists the Thunder Cat displayer animates, typed as a SIDE_EXPERIENCE win
 * of side type THUNDERCAT_WIN, and pays nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class ThundercatSideExperienceWin : ISideExperienceWin
	{
		/// <summary>
		/// The first argument is the expanding subset and the second is the full set to gray out;
		/// swapping them would gray and expand the wrong symbols.
		/// </summary>
		public ThundercatSideExperienceWin (List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList)
		{
			SymbolsToExpandList = symbolsToExpandList;
			SymbolsToBlackOutList = symbolsToBlackOutList;
		}

		public List<ThunderCatSideExperienceSymbolData> SymbolsToExpandList { get; private set; }

		public List<ThunderCatSideExperienceSymbolData> SymbolsToBlackOutList { get; private set; }

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount()
		{
			// We pay 0, Win animation is not required
			return 0;
		}

		/// <summary>
		/// Left unset by the constructor; ThundercatSideExperienceDirector.addExperienceDataToWin
		/// fills it.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData {
			get;
			set;
		}

		public SIDE_WIN_TYPE getSideWinType ()
		{
			return SIDE_WIN_TYPE.THUNDERCAT_WIN;
		}
	}
}
