/*
 * Decides, for each finished spin, whether the respin side experience yields a win to present and
 * whether spin-end lines are suppressed. It scans the result set's symbols for respin symbol data.
 * It wraps what it finds into a RespinSideExperienceWin, together with the spin's side-experience
 * win amount and the reel system given at construction. One scan serves both access points, before
 * and after line display, and the two differ only in the flag stored on the win.
 */
namespace MelriRia
{
    using System.Collections.Generic;

    public class RespinSideExperienceDirector : ISideExperienceDirector
    {
        private ReelSystem reelSystem;
        private bool disableLinesDuringRespin;

        public RespinSideExperienceDirector(ReelSystem reelSystem, bool disableLinesDuringRespin)
        {
            this.disableLinesDuringRespin = disableLinesDuringRespin;
            this.reelSystem = reelSystem;
        }

        /// <summary>
        /// Returns true only when the constructor flag is set and the result set carries
        /// RESPIN_EXPERIENCE result data; the cast result is only null-checked, so any such entry
        /// is enough.
        /// </summary>
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            if (disableLinesDuringRespin)
            {
                RespinSideExperienceResultData resultData = spinResult.resultSet.GetSideExperiencesResultData().Find(delegate(ISideExperienceResultData match) { return match.type == SideExperienceDataType.RESPIN_EXPERIENCE; }) as RespinSideExperienceResultData;

                if (resultData != null)
                {
                    return true;
                }
            }

            return false;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return getWinAccordingToAccessPoint(spinResult, false);
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return getWinAccordingToAccessPoint(spinResult, true);
		}


		/// <summary>
		/// Collects every RESPIN_EXPERIENCE entry from every symbol and returns null when there are
		/// none; otherwise the win's result data is the result set's RESPIN_EXPERIENCE entry, or
		/// null if that entry is absent.
		/// </summary>
		private IWin getWinAccordingToAccessPoint(ISpinResult spinResult, bool isAfterLinesWereShown)
		{
			List<ResultSymbolData> positionStateList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			List<RespinSideExperienceSymbolData> respinSideExperiencesData = new List<RespinSideExperienceSymbolData>();

			foreach (ResultSymbolData resultSymbolData in positionStateList)
			{
				foreach (ISideExperienceSymbolData sideExperienceSymbolData in resultSymbolData.sideExperiences)
				{
					if (sideExperienceSymbolData.type == SideExperienceDataType.RESPIN_EXPERIENCE)
					{
						RespinSideExperienceSymbolData respinData = (RespinSideExperienceSymbolData)sideExperienceSymbolData;

						respinSideExperiencesData.Add(respinData);

						// Any symbol with respins still pending turns off the big-win presentation
						// for this spin, and this changes spinResult on both access-point calls.
						// Example: entries with 3 and 0 remaining both enter the list, and the 3
						// sets NONE.
						if (respinData.spinsRemaining > 0)
						{
							spinResult.bigWinType = BIG_WIN_TYPE.NONE;
						}
					}
				}
			}

			if (respinSideExperiencesData.Count > 0)
			{
				RespinSideExperienceResultData resultData = spinResult.resultSet.GetSideExperiencesResultData().Find(delegate(ISideExperienceResultData match) { return match.type == SideExperienceDataType.RESPIN_EXPERIENCE; }) as RespinSideExperienceResultData;
				return new RespinSideExperienceWin(resultData, spinResult.sideExperincesWins, respinSideExperiencesData, reelSystem, isAfterLinesWereShown);
			}

			return null;
		}

        public IWin getExperienceWinAfterSpecialSymbolsDisplayed(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }
    }
}
