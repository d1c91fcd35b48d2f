/*
 * A serializable pair of an int challenge target and its int reward factor.
 */
namespace MelriRia
{
	[System.Serializable]
	public struct PandaChallengeRewardToTarget
	{
	    public int target;
	    public int rewardFactor;
	}
}
