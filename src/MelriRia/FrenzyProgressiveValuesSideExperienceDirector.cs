/*
 * Produces a frenzy progressive win only for the at-spin-start and after-bonus-display positions,
 * and only if the spin's result set holds frenzy data tagged with that same position; the
 * before-lines and after-lines queries always return null.
 */
namespace MelriRia
{
	public class FrenzyProgressiveValuesSideExperienceDirector : ISideExperienceDirector
	{
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}
		
		public IWin getExperienceWinAfterLines(ISpinResult spinResult) 
		{ 
			return null; 
		}
		
		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition == SideExperienceWinPosition.AT_SPIN_START || 
			    winPosition == SideExperienceWinPosition.AFTER_BONUS_DISPLAY) 
			{
				System.Collections.Generic.List<ISideExperienceResultData> dataList = spinResult.resultSet.GetSideExperiencesResultData();
				System.Collections.Generic.List<ISideExperienceResultData> filterredDataList = dataList.FindAll(x => x.type == SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA);

				FrenzyProgressiveValuesResultData sideExpResultData = null;
				// The first entry whose position matches ends the loop and keeps its value; each
				// non-matching entry is cleared to null, so after the loop the variable is
				// non-null only on a match.
				foreach (ISideExperienceResultData exp in filterredDataList) 
				{
					sideExpResultData = exp as FrenzyProgressiveValuesResultData;
					if (sideExpResultData.WinPosition == winPosition) 
					{
						break;
					}
					sideExpResultData = null;
				}

				if (sideExpResultData != null) 
				{
					return new FrenzyProgressiveValuesSideExpWin(sideExpResultData);
				}
			}

			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win) 
		{ }

		public bool disableSpinEndLines(ISpinResult spinResult) 
		{ 
			return false; 
		}
 	}
}
