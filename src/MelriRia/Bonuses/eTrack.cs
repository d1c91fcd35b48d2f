/*
 * Three tracks from left to right: LeftMostTrack 0, MiddleTrack 1, RightTrack 2.
 */
namespace MelriRia.Bonuses
{
	public enum eTrack
	{
		LeftMostTrack,
		MiddleTrack,
		RightTrack
	}
}
