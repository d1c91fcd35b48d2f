/*
 * Internal order of nine bubble and item entries, from BUBBLE1 at 0 to BOMB at 8.
 */
namespace MelriRia.Bonuses
{
	internal enum PREFORDER
	{
		BUBBLE1,
		BUBBLE2,
		BUBBLE3,
		BUBBLE4,
		BUBBLEMED,
		BUBBLEBIG,
		GEM,
		SANDCLOCK,
		BOMB
	}
}
