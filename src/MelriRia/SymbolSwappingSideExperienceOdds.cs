/*
 * Holds symbol-swapping odds: defaults come from machine settings and can be overridden by a JSON
 * block whose type matches this experience's unique name. The constructor copies the defaults and
 * applies them. Parse then replaces each value only when its field is present with the expected
 * JSON type, leaving every other value as it was.
 */
using UnityEngine;

namespace MelriRia
{
    public class SymbolSwappingSideExperienceOdds : ISideExperienceOdds
    {
        public float symbolSwappingOdds;//odds to swap symbols.
        public int[] oddsPerNumberOfSymbols;//an array which holds odds for swapping specific number of symboles portion.
        public float defaultSymbolSwappingOdds;
        public int[] defaultOddsPerNumberOfSymbols;
        public SymbolSwappingSideExperienceOdds(MachineSettings machineSettings)
        {
            defaultSymbolSwappingOdds = machineSettings.data.sideExperiencesConfiguration.symbolSwappingOdds;
            defaultOddsPerNumberOfSymbols = machineSettings.data.sideExperiencesConfiguration.oddsPerNumOfSymbolsToSwap;
            LoadDefaultOdds();
        }

        private void LoadDefaultOdds()
        {
            symbolSwappingOdds = defaultSymbolSwappingOdds;
            // Assigns the same array instance as the default. Parse builds a new array instead of
            // writing into this one, so the defaults stay intact.
            oddsPerNumberOfSymbols = defaultOddsPerNumberOfSymbols;
        }

        public void Parse(JSONObject jsonObject)
        {
            // A block whose type is missing or names another experience is ignored entirely.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                if (jsonObject.hasFieldOfType("symbolSwappingOdds", JSONObject.Type.NUMBER))
                {
                    symbolSwappingOdds = jsonObject.GetField("symbolSwappingOdds").f;
                }

                if (jsonObject.hasFieldOfType("oddsPerNumberOfSymbols", JSONObject.Type.ARRAY))
                {
                    var oddsJson = jsonObject.GetField("oddsPerNumberOfSymbols");
                    // An empty array keeps the previous values. Each number is truncated to int,
                    // so 2.9 becomes 2.
                    if (oddsJson.Count > 0)
                    {
                        int count = oddsJson.Count;
                        oddsPerNumberOfSymbols = new int[count];
                        for (int i = 0; i < count; i++)
                        {
                            oddsPerNumberOfSymbols[i] = ((int)oddsJson[i].f);
                        }
                    }
                }
            }
        }

        #region ISideExperienceOdds implementation

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            return null;
        }

        #endregion
    }
}
