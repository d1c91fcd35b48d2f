/*
 * Wheel prize entry: weight drives random selection, Value scales the amount, and PrizeIndex and
 * PrizeAmount are computed at setup.
 */
using System;

namespace MelriRia
{
	[System.Serializable]
	public class DailyBonusItem : IWeightedProperty
	{
		public int Weight
		{
			get { return weight; }
		}
		
		public DailyBonusPrizeType type;
		
		public int weight = 1;
		public float Value = 1;

		[UnityEngine.HideInInspector]
		public int PrizeIndex;
		[UnityEngine.HideInInspector]
		public long PrizeAmount;
	}
}
