/*
 * Turns expanded-wild data attached to result symbols into a single win before paylines are shown.
 * getExperienceWinBeforeLineDisplay walks each result symbol's side-experience entries and keeps
 * those tagged EXPANDED_WILD_EXPERIENCE. If any are found, it wraps them with the spin's
 * side-experience win total in a WildExpandedSideExperienceWin; with none it returns null. The
 * remaining hooks do nothing, return false or return null.
 */
namespace MelriRia
{
	public class WildExpandedSideExperienceDirector : ISideExperienceDirector
	{
		#region ISpinWinningDirector implementation

		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{

		}

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			
			System.Collections.Generic.List<ResultSymbolData> resultSymbols = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList ();
			
			System.Collections.Generic.List<WildExpandedSideExperienceSymbolData> wildExpandedExperienceSymbolDataList = new System.Collections.Generic.List<WildExpandedSideExperienceSymbolData> ();
			
			foreach (ResultSymbolData symbolData in resultSymbols) {
				foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences) {
					// The type tag is checked before the cast, so only entries marked as
					// expanded-wild data are cast.
					if (sideExperienceSymbolData.type == SideExperienceDataType.EXPANDED_WILD_EXPERIENCE) {
						WildExpandedSideExperienceSymbolData wildDragonExperienceData = (WildExpandedSideExperienceSymbolData)sideExperienceSymbolData;
						wildExpandedExperienceSymbolDataList.Add (wildDragonExperienceData);
					}
				}
			}

			
			if (wildExpandedExperienceSymbolDataList.Count > 0) {
				return new WildExpandedSideExperienceWin (spinResult.sideExperincesWins, wildExpandedExperienceSymbolDataList);
			}

			return null;
		}

		public IWin getExperienceWinAfterLines (ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		#endregion
	}
}
