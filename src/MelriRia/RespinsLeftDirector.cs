/*
 * Turns the spin result's respins-left data into a win that is shown before the paylines.
 * getExperienceWinBeforeLineDisplay wraps the first RESPINS_LEFT entry in a RespinsLeftWin, or
 * returns null if there is none. The other queries return null or false, so this director adds no
 * wins after lines or at positions and does not disable spin-end lines.
 */
using UnityEngine;

namespace MelriRia
{
	public class RespinsLeftDirector : ISideExperienceDirector
	{
		public RespinsLeftDirector()
		{
		}
		
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			foreach (ISideExperienceResultData sideExperience in spinResult.resultSet.GetSideExperiencesResultData()) {
				if (sideExperience.type == SideExperienceDataType.RESPINS_LEFT) {
					// Returns on the first match, so any later RESPINS_LEFT entries are ignored.
					return new RespinsLeftWin((RespinsLeftResultData)sideExperience);
				}
			}

			return null;
		}
		
		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			return null;
		}
		
		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}
		
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
	}
}
