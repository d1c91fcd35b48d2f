/*
 * Extends a win so it also reports its side win type.
 */
namespace MelriRia
{
	public interface ISideExperienceWin : IWin
	{
		SIDE_WIN_TYPE getSideWinType();
	}
}
