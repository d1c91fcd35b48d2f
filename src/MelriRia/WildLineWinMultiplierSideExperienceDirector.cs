/*
 * Turns a spin's wild-line-win-multiplier result data into a win that is shown before the line
 * wins. Every other hook returns null or false, or does nothing.
 */
namespace MelriRia
{
	public class WildLineWinMultiplierSideExperienceDirector : ISideExperienceDirector
	{
		#region ISideExperienceDirector methods

		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			// The first entry of type WILD_LINE_WIN_MULTIPLIER decides the win and later ones are
			// ignored. When no such entry is present, the method returns null.
			foreach (ISideExperienceResultData sideExperienceData in spinResult.resultSet.GetSideExperiencesResultData())
			{
				if(sideExperienceData.type == SideExperienceDataType.WILD_LINE_WIN_MULTIPLIER)
				{
					WildWinLineMultiplierSideExperienceResultData result = (WildWinLineMultiplierSideExperienceResultData)sideExperienceData;
					return new WildeWinLineMultiplierSideExperienceWin (result.WinAmount);
				}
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

		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
		}

		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		#endregion
	}
}
