/*
 * Bubble kinds with set values: small, medium and large are 1 to 3, BOMB is -2, FREEZE_TIME
 * follows as -1, and GEM is 50.
 */
namespace MelriRia.Bonuses
{
	public enum BUBBLE_TYPE
	{
		BUBBLE_S = 1,
		BUBBLE_M,
		BUBBLE_L,
		BOMB = -2,
		FREEZE_TIME,
		GEM = 50
	}
}
