/*
 * Holds the weighted table that the free spin number generator draws from. Numbers lists the
 * values that can be drawn and oddsPerNumber their weights, matched by index. Both start as the
 * arrays from the machine's side-experience configuration. Parse can replace them from a JSON
 * object whose type field names this side experience. The debug hooks are empty.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class FreeSpinNumberGeneratorSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        public int[] oddsPerNumber;

        public int[] defaultOddsPerSymbol;

        public int[] numbers; //numbers that can be generated, counting the sum of the odds weights

        public int[] defaultNumbers;

        public FreeSpinNumberGeneratorSideExperienceOdds(MachineSettings machineSettings)
        {
            defaultOddsPerSymbol = machineSettings.data.sideExperiencesConfiguration.freeSpinNumberGeneratorValues.OddsPerNumber;
            defaultNumbers = machineSettings.data.sideExperiencesConfiguration.freeSpinNumberGeneratorValues.Numbers;

            LoadDefaultOdds();
        }

        private void LoadDefaultOdds()
        {
            // Assigns the configured arrays themselves, not copies.
            oddsPerNumber = defaultOddsPerSymbol;
            numbers = defaultNumbers;
        }

        public void Parse(JSONObject jsonObject)
        {
            bool success = true;

            // A JSON object of any other type, or one with no string type field, is ignored and
            // both arrays stay unchanged.
            if ((jsonObject.hasFieldOfType("type", JSONObject.Type.STRING)) &&
                (string.Equals(jsonObject.GetField("type").str, getOddsUniqueName())))
            {
                if (jsonObject.hasFieldOfType("Numbers", JSONObject.Type.ARRAY))
                {
                    JSONObject jsonArray = jsonObject.GetField("Numbers");

                    // An empty array leaves the current numbers in place.
                    if (jsonArray.Count <= 0)
                    {
                        success = false;
                    }
                    else
                    {
                        int count = jsonArray.Count;
                        numbers = new int[count];

                        for (int i = 0; i < count; i++)
                        {
                            // JSON numbers are read as floats and cast, so 2.9 becomes 2.
                            numbers[i] = (int)jsonArray[i].f;
                        }
                    }
                }
                else
                {
                    success = false;
                }

                // Each array is replaced on its own, so one can change while the other keeps its
                // earlier values, and their lengths need not match. The draw falls back to the
                // last number when the weights outnumber the numbers.
                if (jsonObject.hasFieldOfType("oddsPerNumber", JSONObject.Type.ARRAY))
                {
                    JSONObject jsonArray = jsonObject.GetField("oddsPerNumber");

                    if (jsonArray.Count <= 0)
                    {
                        success = false;
                    }
                    else
                    {
                        int count = jsonArray.Count;
                        oddsPerNumber = new int[count];

                        for (int i = 0; i < count; i++)
                        {
                            oddsPerNumber[i] = (int)jsonArray[i].f;
                        }
                    }
                }
                else
                {
                    success = false;
                }
            }
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR;
        }

        public string getOddsIdentifier()
        {
            return null;
        }

        public void SetOddsToDebug()
        {
            
        }

        public void ResetOddsToOriginal()
        {
            
        }
    }
}
