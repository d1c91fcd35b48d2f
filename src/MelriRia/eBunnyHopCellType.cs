/*
 * Seven bunny hop cell kinds, from NONE at 0 through BUNNY at 6.
 */
namespace MelriRia
{
	public enum eBunnyHopCellType
	{
		NONE,
		GO,
		BOOST,
		SHUFFLE,
		COIN,
		MONEY_SACK,
		BUNNY
	}
}
