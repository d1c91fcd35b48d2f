/*
 * Picks a score and a multiplier at random and returns their product; for example, 75 and 2 give
 * 150, a total that RoulletteBonus can always split back into a pair.
 */
using UnityEngine;
using System;


namespace MelriRia
{
    public class RoulletteScoreGenerator : AbstractFixedOptionScoreGenerator
    {			
		int[] optionsA = {10, 25, 50, 75, 100, 125, 150, 175};
		int[] optionsB = {1, 2, 3, 4};

		public override int GenerateBonusScore ()
		{
			return optionsA[UnityEngine.Random.Range(0, optionsA.Length)] * optionsB[UnityEngine.Random.Range(0, optionsB.Length)];
		}
    }
}
