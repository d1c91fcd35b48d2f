/*
 * Collects every jumping-wilds entry from the spin's symbols into a JumpingWildsSideExperienceWin.
 * The win is tagged SPIN_START when the spin-start position is requested and SPIN_END when it is
 * built before line display. Other positions, the after-lines hook and addExperienceDataToWin
 * produce nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class JumpingWildsSideExperienceDirector : ISideExperienceDirector
	{
		public JumpingWildsSideExperienceDirector()
		{

		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		/// <summary>
		/// A win is returned even when no symbol has jumping-wilds data, so the displayer runs its
		/// spin-end sequence on every spin, with an empty symbol list in that case.
		/// </summary>
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			JumpingWildsSideExperienceWin experienceWin = new JumpingWildsSideExperienceWin();
			experienceWin.eventType = JumpingWildsSideExperienceWin.JumpingWildsSideExperienceWinEvent.SPIN_END;

			List<ResultSymbolData> resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
			foreach (ResultSymbolData symbolData in resultSymbolsList)
			{
				foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences)
				{
					if (sideExperienceSymbolData.type == MelriRia.SideExperienceDataType.JUMPING_WILDS_EXPERIENCE)
					{
						// The type check guards the cast; entries of other side experiences on the
						// same symbol are skipped.
						experienceWin.symbols.Add((JumpingWildsSideExperienceSymbolData)sideExperienceSymbolData);
					}
				}
			}

			return experienceWin;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			// Only AT_SPIN_START yields a win; the symbol scan matches the spin-end one and only
			// the event tag differs.
			if (winPosition == SideExperienceWinPosition.AT_SPIN_START) {
				JumpingWildsSideExperienceWin experienceWin = new JumpingWildsSideExperienceWin();
				experienceWin.eventType = JumpingWildsSideExperienceWin.JumpingWildsSideExperienceWinEvent.SPIN_START;

				List<ResultSymbolData> resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
				foreach (ResultSymbolData symbolData in resultSymbolsList)
				{
					foreach (ISideExperienceSymbolData sideExperienceSymbolData in symbolData.sideExperiences)
					{
						if (sideExperienceSymbolData.type == MelriRia.SideExperienceDataType.JUMPING_WILDS_EXPERIENCE)
						{
							experienceWin.symbols.Add((JumpingWildsSideExperienceSymbolData)sideExperienceSymbolData);
						}
					}
				}

				return experienceWin;
			}
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
			
		}
	}
}
