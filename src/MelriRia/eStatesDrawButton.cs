/*
 * Internal draw button states DEAL, DEAL_CARDS_VISIBLE, DRAW and TAKE_WIN, valued 0 to 3.
 */
namespace MelriRia
{
	internal enum eStatesDrawButton
	{
		DEAL,
		DEAL_CARDS_VISIBLE,
		DRAW,
		TAKE_WIN
	}
}
