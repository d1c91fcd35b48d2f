/*
 * Four regular bonanza bonus choices, from VAULT at 0 through BUBBLES at 3.
 */
namespace MelriRia.Bonuses
{
	public enum REGULAR_BONANZA_BONUS
	{
		VAULT,
		SPACE_GEMS,
		MEGABALL,
		BUBBLES
	}
}
