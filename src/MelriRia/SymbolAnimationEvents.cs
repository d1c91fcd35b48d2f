/*
 * Four symbol animation events valued 0 to 3, plus two aliases.
 */
namespace MelriRia
{
	public enum SymbolAnimationEvents
	{
		ON_LINE_DISPLAY_WIN,
		ON_WINNING_LINE_DRAWING,
		ON_SPECIAL_WIN_DISPLAY,
		ON_BEFORE_SPIN_ENDED_DURING_FREESPINS,
		/// <summary>
		/// Alias of ON_LINE_DISPLAY_WIN, value 0.
		/// </summary>
		SYMBOL_LINE_WIN = ON_LINE_DISPLAY_WIN,
		/// <summary>
		/// Alias of ON_SPECIAL_WIN_DISPLAY, value 2.
		/// </summary>
		ON_SCATTER_DISPLAY = ON_SPECIAL_WIN_DISPLAY
	}
}
