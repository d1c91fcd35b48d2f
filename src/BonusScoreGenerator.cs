/*
 * Picks a random bonus win between configured bounds, snapped to a multiple of the lowest
 * denomination.
 */
using System;
using UnityEngine;

public class BonusScoreGenerator
{
	public static readonly int MAX_SCORE_MULTIPLYIER = 625;
	public static readonly int MIN_SCORE_MULTIPLYIER = 75;
	private int minBonusWin;
	private int maxBonusWin;
	private int LowestBonusDenomination;

	public BonusScoreGenerator(int LowestBonusDenomination, int minBonusWin, int maxBonusWin)
	{
		this.LowestBonusDenomination = LowestBonusDenomination;
		this.minBonusWin = minBonusWin;
		this.maxBonusWin = maxBonusWin;
	}

	public int GenerateBonusScore()
	{
		// Rounding up keeps the smallest win at or above minBonusWin, and the max uses integer
		// division. Example: min 250, max 1000, denomination 100 gives scores 3 to 9, because
		// Unity's int Range excludes its upper bound, so the wins are 300 to 900.
		int minScore = (int)Mathf.Ceil(minBonusWin / (float)LowestBonusDenomination);
		int maxScore = maxBonusWin / LowestBonusDenomination;
		int generatedScore = UnityEngine.Random.Range(minScore, maxScore);
		return generatedScore * LowestBonusDenomination;
	}

}
