/*
 * Lists three bonus box kinds, regular, quick and themed, numbered from zero.
 */
namespace MelriRia.Bonuses
{
	public enum BONUS_BOX_TYPE
	{
		REGULAR,
		QUICK,
		THEMED
	}
}
