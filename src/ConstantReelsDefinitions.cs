using System.Collections.Generic;

public partial class ConstantReelsDefinitions
{
	/// <summary>
	/// Marker value meaning a reel setting is variable rather than fixed.
	/// </summary>
	public const string VARIABLE = "VARIABLE";

	private const string scatterSuffix = "_scatter";

	/// <summary>
	/// Five strips, one per reel, built fresh on every call. Each holds the machine's reel items
	/// (getReelItems) in order and then one VARIABLE stop, which SymbolsGeneratorConstReel fills
	/// with a weighted item on each spin. A tag ending in "_scatter" gives the free-spin strips:
	/// only the items that have free-spin weight, then VARIABLE. A machine without reel items gets
	/// NORMAL_1 to NORMAL_8, WILD and SCATTER and no VARIABLE stop, since nothing could fill it.
	/// </summary>
	public static string[][] getConstantReelsDefinitions(string tag)
	{
		bool isFreeSpins = tag.EndsWith(scatterSuffix);
		string machineTag = isFreeSpins ? tag.Substring(0, tag.Length - scatterSuffix.Length) : tag;
		string[] items = getReelItems(machineTag);
		int[] weights = getReelWeights(machineTag, isFreeSpins);
		List<string> strip = new List<string>();
		if (items == null)
		{
			strip.AddRange(new string[] { "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4", "NORMAL_5", "NORMAL_6", "NORMAL_7", "NORMAL_8", "WILD", "SCATTER" });
		}
		else
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (!isFreeSpins || weights[i] > 0)
				{
					strip.Add(items[i]);
				}
			}
			strip.Add(VARIABLE);
		}
		string[][] reels = new string[5][];
		for (int i = 0; i < reels.Length; i++)
		{
			reels[i] = strip.ToArray();
		}
		return reels;
	}
}
