/*
 * Internal swipe directions Left and Right, with None as value 2.
 */
namespace MelriRia
{
	internal enum SwipeDirection
	{
		Left,
		Right,
		None
	}
}
