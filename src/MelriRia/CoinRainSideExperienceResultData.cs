/*
 * Result entry added when coin rain triggers. It carries the rounded reward that getReward
 * produced at that moment, and the amount cannot change after construction.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class CoinRainSideExperienceResultData : ISideExperienceResultData
    {
        public long winAmount
        {
            private set;
            get;
        }

        public CoinRainSideExperienceResultData(long winAmount)
        {
            this.winAmount = winAmount;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.COIN_RAIN;
            }
        }
    }
}
