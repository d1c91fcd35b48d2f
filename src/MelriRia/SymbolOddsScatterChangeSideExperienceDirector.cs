/*
 * Directs the symbol odds scatter change side experience. It produces no win at any position and
 * never disables spin-end lines; its only work is copying this experience's result data onto wins.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class SymbolOddsScatterChangeSideExperienceDirector : ISideExperienceDirector
	{
		public SymbolOddsScatterChangeSideExperienceDirector() {}
		#region ISideExperienceFlow implementation
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{	
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterSpecialSymbolsDisplayed(ISpinResult spinResult)
		{
			return null;
		}

		/// <summary>
		/// Replaces the win's list with a new one holding the result set's non-null entries of type
		/// SYMBOL_ODDS_SCATTER_CHANGE, in result order.
		/// </summary>
		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
			List<ISideExperienceResultData> sideExpriences = spinResult.resultSet.GetSideExperiencesResultData();
			
			win.SideExperienceResultData = new List<ISideExperienceResultData>();
			foreach(ISideExperienceResultData se in sideExpriences)
			{
				if(se != null && se.type == SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE)
				{
					win.SideExperienceResultData.Add(se);
				}
			}
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}
		#endregion
	}
}
