/*
 * Holds the per-reel weights that AllWaysWildSideExperience uses to choose which reel becomes
 * wild. The weights default to {0, 4, 7, 10, 0}, which leaves the first and last reels out. Parse
 * replaces them from "allWaysWildReelOdds" when the JSON type names this experience, and it
 * restores the defaults if that array is missing.
 */
using UnityEngine;

namespace MelriRia
{
    public class AllWaysWildSideExperienceOdds : ISideExperienceOdds
    {
        private int[] m_allWaysWildReelOdds;
        
        public AllWaysWildSideExperienceOdds()
        {
            LoadDefaultOdds();
        }
        
        public int[] AllWaysWildReelOdds { get { return m_allWaysWildReelOdds; } }

        private void LoadDefaultOdds()
        {
            m_allWaysWildReelOdds = new int[] { 0, 4, 7, 10, 0 };
        }
        
        public void Parse(JSONObject jsonObject)
        {
            bool passed = true;

            // If "type" is absent or names another experience, passed stays true and the current
            // weights are kept.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING))
            {
                if (string.Equals(jsonObject.GetField("type").str, this.getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType("allWaysWildReelOdds", JSONObject.Type.ARRAY))
                    {
                        JSONObject allWaysWildOddsPerReelJson = jsonObject.GetField("allWaysWildReelOdds");
                        
                        // Always five entries, one per reel, whatever the JSON array's length.
                        // Each JSON float is truncated to an int.
                        m_allWaysWildReelOdds = new int[5];
                        for (int i = 0; i < m_allWaysWildReelOdds.Length; i++)
                        {
                            m_allWaysWildReelOdds[i] = (int)allWaysWildOddsPerReelJson[i].f;
                        }
                    }
                    else
                    {
                        passed = false;
                    }
                }
            }
            
            if (!passed)
            {
                LogManager.sharedManager.LogError("Could Not Parse allWaysWild Odds!");
                // A failed parse logs an error and goes back to the default weights.
                LoadDefaultOdds();
            }
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }
}
