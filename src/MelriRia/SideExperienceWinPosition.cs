/*
 * Named moments for showing a side experience win, valued 0 to 7.
 */
namespace MelriRia
{
	public enum SideExperienceWinPosition
	{
		BEFORE_LINE_DISPLAY,
		AFTER_LINE_DISPLAY,
		AFTER_BONUS_DISPLAY,
		AFTER_SCATTER_DISPLAY,
		AFTER_BIG_WIN_DISPLAY,
		BEFORE_SCATTER_DISPLAY,
		AT_SPIN_START,
		BEFORE_SPIN_END,
		/// <summary>
		/// Alias of BEFORE_LINE_DISPLAY, so both names share value 0.
		/// </summary>
		DURING_SPIN = BEFORE_LINE_DISPLAY
	}
}
