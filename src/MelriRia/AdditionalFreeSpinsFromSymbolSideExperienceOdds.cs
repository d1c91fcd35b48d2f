/*
 * Holds two index-aligned integer tables for the additional-free-spins-from-symbol experience: one
 * of odds and one of free-spin counts. The defaults are loaded in the constructor. Parse replaces
 * them from a JSON object, and if any check fails it logs an error and puts both defaults back. A
 * failed parse therefore never leaves one table parsed and the other left over.
 */
using UnityEngine;

namespace MelriRia
{
    public class AdditionalFreeSpinsFromSymbolSideExperienceOdds : ISideExperienceOdds
    {
        public int[] OddsPerFreeSpins;
        public int[] NumberOfFreeSpins;
        
        public AdditionalFreeSpinsFromSymbolSideExperienceOdds()
        {
            LoadDefaultOdds();
        }
        
        private void LoadDefaultOdds()
        {
            // Defaults of equal length: entry i of each array belongs together, so odds 10 go with
            // 1 spin, 5 with 2 and 2 with 3.
            OddsPerFreeSpins = new int[] { 10, 5, 2 };
            NumberOfFreeSpins = new int[] { 1, 2, 3 };
        }
        
        public void Parse(JSONObject jsonObject)
        {
            bool passed = true;
            
            // With no string "type" field nothing is read, and only the length check below runs on
            // the current arrays.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING))
            {
                // The odds array is read only when the type names this experience. Missing or
                // empty oddsPerFreeSpins marks the parse as failed.
                if (string.Equals(jsonObject.GetField("type").str, this.getOddsUniqueName()))
                {
                    if (jsonObject.hasFieldOfType("oddsPerFreeSpins", JSONObject.Type.ARRAY))
                    {
                        JSONObject oddsOfFreeSpinsJson = jsonObject.GetField("oddsPerFreeSpins");
                        
                        if (oddsOfFreeSpinsJson.Count > 0)
                        {
                            OddsPerFreeSpins = new int[oddsOfFreeSpinsJson.Count];
                            for (int i = 0; i < oddsOfFreeSpinsJson.Count; i++)
                            {
                                // JSON numbers are read as floats and truncated, so 2.9 becomes 2.
                                OddsPerFreeSpins[i] = (int)oddsOfFreeSpinsJson[i].f;
                            }
                        }
                        else
                        {
                            passed = false;
                        }
                    }
                    else
                    {
                        passed = false;
                    }   
                }
                        
                // This sits outside the name check, so numberOfFreeSpins is required whenever
                // "type" is a string, even if it names another experience.
                if (jsonObject.hasFieldOfType("numberOfFreeSpins", JSONObject.Type.ARRAY))
                {
                    JSONObject numberOfFreeSpinsJson = jsonObject.GetField("numberOfFreeSpins");
                    
                    if (numberOfFreeSpinsJson.Count > 0)
                    {
                        NumberOfFreeSpins = new int[numberOfFreeSpinsJson.Count];
                        for (int i = 0; i < numberOfFreeSpinsJson.Count; i++)
                        {
                            NumberOfFreeSpins[i] = (int)numberOfFreeSpinsJson[i].f;
                        }
                    }
                    else
                    {
                        passed = false;
                    }
                }
                else
                {
                    passed = false;
                }
            }
            
            // Both tables must have the same length. For example, three odds with two spin counts
            // fails and falls back to the defaults.
            if (OddsPerFreeSpins.Length != NumberOfFreeSpins.Length)
            {
                passed = false;
            }
            
            if (!passed)
            {
                LogManager.sharedManager.LogError("Could Not Parse AdditionalFreeSpinsFromSymbol Odds!");
                LoadDefaultOdds();
            }
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.ADDITIONAL_FREESPINS_FROM_SYMBOL;
        }

        public string getOddsIdentifier()
        {
            // Returns no identifier; callers get null.
            return null;
        }
    }
}
