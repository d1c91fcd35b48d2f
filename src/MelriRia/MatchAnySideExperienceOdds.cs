/*
 * Holds the match-any probabilities in three sets. Working values are read by
 * MatchAnySideExperience, defaults are filled from machine configuration, and a snapshot is saved
 * after each parse. LoadDefaultOdds copies defaults into the working fields. Parse overwrites the
 * working fields from JSON whose "type" equals this experience's name. If any expected field is
 * missing or has the wrong type, it falls back to the defaults for all fields.
 */
using UnityEngine;

namespace MelriRia
{
    public class MatchAnySideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        //The following fields are all over written by the respective default fields or the values pulled from odds parsing.
        public float forceLoseOdds;
        public float wildExperienceOdds;
        public float genieExperienceOdds;
        public int genieExperienceSpinCooldown;
        public bool shouldWildExperienceBeActive;
        /// <summary>
        /// Six weights, one for each wild count from 1 to 6, used by the weighted pick in
        /// MatchAnySideExperience.
        /// </summary>
        public int[] regularWildTransformationWeights;
        //The following fields serve two purposes.
        //1: Defaults - In case the 'Parse' function fails (or data is corrupted)
        //2: Debug - When Odds Debug mode is active all changes should go to the default fields and those will overwrite the parsed fields.
        public float defaultForceLoseOdds;
        public float defaultWildExperienceOdds;
        public float defaultGenieExperienceOdds;
        public int defaultGenieExperienceSpinCooldown;
        public bool defaultShouldWildExperienceBeActive;
        public int[] defaultRegularWildTranformationWeights;

        private float originalForceLoseOdds;
        private float originalWildExperienceOdds;
        private float originalGenieExperienceOdds;

        private int originalGenieExperienceSpinCooldown;
        private bool originalShouldWildExperienceBeActive;
        private int[] originalRegularWildTranformationWeights;

        bool shouldDebugGenie = true;

        public MatchAnySideExperienceOdds() { }

        /// <summary>
        /// Arrays are reference types, so after this call the working weights and the defaults
        /// share one array, and editing one changes the other.
        /// </summary>
        public void LoadDefaultOdds()
        {
            forceLoseOdds = defaultForceLoseOdds;
            wildExperienceOdds = defaultWildExperienceOdds;
            genieExperienceOdds = defaultGenieExperienceOdds;
            genieExperienceSpinCooldown = defaultGenieExperienceSpinCooldown;
            shouldWildExperienceBeActive = defaultShouldWildExperienceBeActive;
            regularWildTransformationWeights = defaultRegularWildTranformationWeights;
        }

        /// <summary>
        /// If the "type" field is missing or does not match, nothing is read and parseWasSuccessful
        /// stays true. The current working values are then kept and snapshotted without an error.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {
            bool parseWasSuccessful = true;
            //Validate content
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                // Fields read before a later failure are discarded by the LoadDefaultOdds call
                // below, so a partial JSON never mixes with defaults.
                if (jsonObject.hasFieldOfType("forceLoseOdds", JSONObject.Type.NUMBER))
                    forceLoseOdds = jsonObject.GetField("forceLoseOdds").f;
                else
                    parseWasSuccessful = false;


                if (jsonObject.hasFieldOfType("wildExperienceOdds", JSONObject.Type.NUMBER))
                    wildExperienceOdds = jsonObject.GetField("wildExperienceOdds").f;
                else
                    parseWasSuccessful = false;

                if (jsonObject.hasFieldOfType("shouldWildExperienceBeActive", JSONObject.Type.BOOL))
                    shouldWildExperienceBeActive = jsonObject.GetField("shouldWildExperienceBeActive").b;
                else
                    parseWasSuccessful = false;


                if (jsonObject.hasFieldOfType("regularWildTransformationWeights", JSONObject.Type.ARRAY))

                {
                    var weightArrayField = jsonObject.GetField("regularWildTransformationWeights");

                    // A weight array of any other length counts as a failed parse, which keeps
                    // indexes in line with the six wild counts. Each value is truncated to int, so
                    // 2.9 becomes 2.
                    if (weightArrayField.Count != 6)
                        parseWasSuccessful = false;
                    else
                    {
                        regularWildTransformationWeights = new int[6];
                        for (int i = 0; i < 6; i++)
                            regularWildTransformationWeights[i] = (int)weightArrayField[i].f;
                    }
                }
                else
                    parseWasSuccessful = false;

                if (jsonObject.hasFieldOfType("genieExperienceOdds", JSONObject.Type.NUMBER))
                    genieExperienceOdds = jsonObject.GetField("genieExperienceOdds").f;
                else
                    parseWasSuccessful = false;

                if (jsonObject.hasFieldOfType("genieExperienceSpinCooldown", JSONObject.Type.NUMBER))
                    genieExperienceSpinCooldown = (int)jsonObject.GetField("genieExperienceSpinCooldown").f;
                else
                    parseWasSuccessful = false;
            }
            //Validate result
            if (!parseWasSuccessful)
            {
                LogManager.sharedManager.LogError("Could Not Parse Match Any Odds!");
                LoadDefaultOdds();
            }

            //Save original odds
            originalForceLoseOdds = forceLoseOdds;
            originalWildExperienceOdds = wildExperienceOdds;
            originalGenieExperienceOdds = genieExperienceOdds;
            originalGenieExperienceSpinCooldown = genieExperienceSpinCooldown;
            originalShouldWildExperienceBeActive = shouldWildExperienceBeActive;
            originalRegularWildTranformationWeights = regularWildTransformationWeights;
        }

        public string getOddsUniqueName()
        {
            // The enum name is used as the "type" value that Parse expects.
            return SideExperienceDataType.MATCH_ANY_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.MATCH_ANY_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }

}
