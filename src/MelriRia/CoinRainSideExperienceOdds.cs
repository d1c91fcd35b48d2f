/*
 * Holds the coin rain trigger rate and bet multiplier, starting from defaults of one in 300 spins
 * and a multiplier of 3. Parse overwrites both from JSON only when the object's type matches
 * COIN_RAIN. If either number is missing, both fall back to the defaults.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class CoinRainSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        public int onceEveryXSpins
        {
            private set;
            get;
        }

        public float totalBetModifier
        {
            private set;
            get;
        }

        public CoinRainSideExperienceOdds()
        {
            LoadDefaultOdds();
        }

        #region ISideExperienceOdds

        public void Parse(JSONObject jsonObject)
        {
            bool parseSucceeded = true;
            // An object with a missing or different type is skipped without an error: the flag
            // stays true and the current values are kept.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                if (jsonObject.hasFieldOfType("onceEveryXSpins", JSONObject.Type.NUMBER))
                {
                    // The JSON number is truncated to an int, so 299.9 becomes 299.
                    onceEveryXSpins = (int)jsonObject.GetField("onceEveryXSpins").n;
                }
                else
                {
                    parseSucceeded = false;
                }

                if (jsonObject.hasFieldOfType("totalBetModifier", JSONObject.Type.NUMBER))
                {
                    totalBetModifier = jsonObject.GetField("totalBetModifier").f;
                }
                else
                {
                    parseSucceeded = false;
                }
            }

            // Defaults replace both values even when one of them parsed, so a partial object never
            // mixes parsed and default settings.
            if (!parseSucceeded)
            {
                LogManager.sharedManager.LogError("Could Not Parse Coin Rain Odds!");
                LoadDefaultOdds();
            }

            origianlOnceEveryXSpins = onceEveryXSpins;
            originalTotalBetModifier = totalBetModifier;
        }

        private int origianlOnceEveryXSpins;
        private float originalTotalBetModifier;

        private void LoadDefaultOdds()
        {
            onceEveryXSpins = 300;
            totalBetModifier = 3;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.COIN_RAIN.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.COIN_RAIN;
        }

        public string getOddsIdentifier()
        {
            // Always null for coin rain.
            return null;
        }

        #endregion ISideExperienceOdds
    }
}
