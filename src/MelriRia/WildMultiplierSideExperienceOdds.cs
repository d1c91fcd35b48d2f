/*
 * Holds the weighted multiplier table for the wild multiplier side experience. The constructor
 * keeps the configured array and works on a separate copy. Parse can overwrite that copy's weights
 * from JSON, and LoadDefaultOdds rebuilds the copy from the configured values whenever parsing
 * fails. Only weights change; the multiplier values always stay the configured ones.
 */
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Parses odds for wild multiplier side experience
    /// </summary>
    public class WildMultiplierSideExperienceOdds : ISideExperienceOdds
    {
        /// <summary>
        /// Kept untouched so that LoadDefaultOdds can always rebuild the defaults, whatever Parse
        /// later wrote into the working copy.
        /// </summary>
        WeightedValue[] m_OriginalWildMultiplierWeights;
        
        public WildMultiplierSideExperienceOdds(WeightedValue[] m_WildMultiplierWeights)
        {
            m_OriginalWildMultiplierWeights = m_WildMultiplierWeights;
            LoadDefaultOdds();
        }

        public WeightedValue[] m_WildMultiplierWeights { get; private set; }
        
        public void Parse(JSONObject jsonObject)
        {
            bool validJson = true;
            // JSON whose type field is missing or names another experience is silently ignored: no
            // weights change and no error is logged.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                if (jsonObject.hasFieldOfType("weightedValues", JSONObject.Type.ARRAY))
                {
                    List<JSONObject> weightValuesArr = jsonObject.GetField("weightedValues").list;
                    // Weights are matched by position. Extra JSON entries are dropped, and missing
                    // ones leave earlier weights in place; for example, with three defaults, [1,
                    // 0, 0, 7] gives weights 1, 0, 0.
                    for (int i = 0; i < weightValuesArr.Count; i++)
                    {
                        if (i < m_WildMultiplierWeights.Length)
                        {
                            JSONObject weightValue = weightValuesArr[i];
                            m_WildMultiplierWeights[i].weight = (int)weightValue.n;
                        }
                    }
                }
                else
                {
                    // A matching type without a weightedValues array is the only case treated as
                    // invalid.
                    validJson = false;
                }
            }


            if (!validJson)
            {
                LogManager.sharedManager.LogError("Could Not Parse Wild Multiplier Odds!");
                // Replaces the whole working array, which discards any weights set by earlier
                // successful parses.
                LoadDefaultOdds();
            }
        }

        /// <summary>
        /// note that this makes a deep clone of the original weightedArray.
        /// </summary>
        private void LoadDefaultOdds()
        {
            WeightedValue[] originalWildmultiplier = new WeightedValue[m_OriginalWildMultiplierWeights.Length];
            for (int i = 0; i < originalWildmultiplier.Length; i++)
            {
                WeightedValue wildMultiplierWeight = new WeightedValue();
                wildMultiplierWeight.value = m_OriginalWildMultiplierWeights[i].value;
                wildMultiplierWeight.weight = m_OriginalWildMultiplierWeights[i].weight;
                originalWildmultiplier[i] = wildMultiplierWeight;
            }

            // Swapping in a new array, rather than editing the old one, means callers that read
            // m_WildMultiplierWeights again get the reset values.
            m_WildMultiplierWeights = originalWildmultiplier;

        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.WILD_MULTIPLIER_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }
}
