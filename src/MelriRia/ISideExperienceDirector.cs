/*
 * Selects side-experience wins from a spin result before lines, after lines or at a given
 * position. It also adds experience data to a win and can disable the spin-end lines.
 */
namespace MelriRia
{
	public interface ISideExperienceDirector
	{
		IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult);
		IWin getExperienceWinAfterLines(ISpinResult spinResult);
		IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition);
		void addExperienceDataToWin(ISpinResult spinResult, IWin win);
		bool disableSpinEndLines(ISpinResult spinResult);
	}
}
