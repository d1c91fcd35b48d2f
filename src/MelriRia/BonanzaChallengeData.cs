namespace MelriRia
{
	/// <summary>
	/// One challenge of a bonanza trail, set in the inspector next to the chapters.
	/// </summary>
	[System.Serializable]
	public class BonanzaChallengeData
	{
	}
}
