/*
 * Builds sticky-symbol wins from a spin result for two display points, before and after the line
 * wins. Both builders scan each result symbol's side-experience entries and collect the
 * sticky-symbol ones. When disableBigWin is set, they also clear the spin's big-win type for any
 * collected entry with a positive win. They then wrap the entries together with the reel system,
 * the spin's side-experience win total, the line win and the matching result data. If no entry is
 * found they return null, and the other hooks do nothing.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class StickySymbolsSideExperienceDirector:ISideExperienceDirector
	{
		private ReelSystem reelSystem;
		/// <summary>
		/// When true, building a win changes the spin result itself: any sticky entry with
		/// winAmount above zero sets its bigWinType to NONE.
		/// </summary>
		private bool disableBigWin;

		public StickySymbolsSideExperienceDirector(ReelSystem reelSystem, bool disable_big_win)
		{
			this.reelSystem = reelSystem;
			this.disableBigWin = disable_big_win;
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			List<ResultSymbolData> results = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList ();
			List <StickySymbolsSideExperienceSymbolData> symbol_sticky_data_list = new List<StickySymbolsSideExperienceSymbolData> ();
			foreach (ResultSymbolData symbol_data in results) {
				foreach (ISideExperienceSymbolData side_experience_symbol_data in symbol_data.sideExperiences) {
					if (side_experience_symbol_data.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE) {
						// The cast relies on the type tag, so an entry tagged sticky but of
						// another class would throw InvalidCastException.
						StickySymbolsSideExperienceSymbolData temp = (StickySymbolsSideExperienceSymbolData)side_experience_symbol_data;
						symbol_sticky_data_list.Add (temp);
						// Entries with zero win leave bigWinType alone. For example, wins of 0 and
						// 50 clear it once the 50 entry is reached.
						if (disableBigWin && temp.winAmount > 0) {
							spinResult.bigWinType = BIG_WIN_TYPE.NONE;
						}
					}
				}
			}

			if (symbol_sticky_data_list.Count > 0) {
				// Find yields null when nothing matches, and "as" yields null for a non-matching
				// class, so result_data may be null, which the win's constructor also takes as its
				// default.
				StickySymbolResultData result_data = spinResult.resultSet.GetSideExperiencesResultData ().Find (delegate (ISideExperienceResultData match) {
					return match.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE;
				}) as StickySymbolResultData;
				// The win amount comes from spinResult.sideExperincesWins, not from summing the
				// collected entries' winAmount.
				return new StickySymbolsSideExperienceWin (SideExperienceWinPosition.BEFORE_LINE_DISPLAY, spinResult.sideExperincesWins, symbol_sticky_data_list, this.reelSystem, spinResult.lineWinAmount, result_data);
			}
			return null;
		}

		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}

		/// <summary>
		/// Same scan as the before-line builder; only the position tag differs, and the displayer
		/// plays that position through a coroutine.
		/// </summary>
		public IWin getExperienceWinAfterLines (ISpinResult spinResult)
		{
			List<ResultSymbolData> results = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList ();
			List <StickySymbolsSideExperienceSymbolData> symbol_sticky_data_list = new List<StickySymbolsSideExperienceSymbolData> ();
			foreach (ResultSymbolData symbol_data in results) {
				foreach (ISideExperienceSymbolData side_experience_symbol_data in symbol_data.sideExperiences) {
					if (side_experience_symbol_data.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE) {
						StickySymbolsSideExperienceSymbolData temp = (StickySymbolsSideExperienceSymbolData)side_experience_symbol_data;
						symbol_sticky_data_list.Add (temp);
						if (disableBigWin && temp.winAmount > 0) {
							spinResult.bigWinType = BIG_WIN_TYPE.NONE;
						}
					}
				}
			}

			if (symbol_sticky_data_list.Count > 0) {
				StickySymbolResultData result_data = spinResult.resultSet.GetSideExperiencesResultData ().Find (delegate (ISideExperienceResultData match) {
					return match.type == SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE;
				}) as StickySymbolResultData;
				return new StickySymbolsSideExperienceWin (SideExperienceWinPosition.AFTER_LINE_DISPLAY, spinResult.sideExperincesWins, symbol_sticky_data_list, this.reelSystem, spinResult.lineWinAmount, result_data);
			}
			return null;
		}

		public IWin getExperienceWinAfterSpecialSymbolsDisplayed (ISpinResult spinResult)
		{
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
			
		}
	}
}
