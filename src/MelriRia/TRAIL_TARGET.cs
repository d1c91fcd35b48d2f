namespace MelriRia
{
	/// <summary>
	/// Index of a trail challenge target in rewardPerTarget, lowest target first.
	/// </summary>
	public enum TRAIL_TARGET
	{
		TARGET_TIER_1,
		TARGET_TIER_2,
		TARGET_TIER_3
	}
}
