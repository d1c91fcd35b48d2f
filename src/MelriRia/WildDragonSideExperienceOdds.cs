/*
 * Holds the Wild Dragon tuning values: whether the experience stands down during sticky wilds, the
 * chance to reveal it, the chance to show a buildup tease, and the chance to turn each symbol
 * wild, with free-spin variants of the reveal and replace chances. The constructor copies them
 * from the machine configuration into defaults and the live properties. Parse can then overwrite
 * the live values from a JSON object. If any expected field is missing, it falls back to all
 * defaults.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class WildDragonSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        #region defaults
        /// <summary>
        /// Values read from the machine configuration at construction. LoadDefaultOdds copies them
        /// into the live properties, so they are the fallback whenever parsing fails.
        /// </summary>
        public bool defaultDisableDuringStickyWilds;
        public float defaultSymbolReplaceOdds;
        public float defaultFreeSpinSymbolReplaceOdds;
        public float defaultBuildupDisplayOdds;
        public float defaultExperienceDisplayOdds;
        public float defaultFreeSpinExperienceDisplayOdds;
        #endregion

        #region originals
        /// <summary>
        /// Snapshot of the live values, retaken by LoadDefaultOdds and at the end of every Parse
        /// call.
        /// </summary>
        bool originalDisableDuringStickyWilds;
        float originalExperienceDisplayOdds;
        float originalFreeSpinSymbolReplaceOdds;
        float originalBuildupDisplayOdds;
        float originalsymbolReplaceOdds;
        float originalFreeSpinExperienceDisplayOdds;
        #endregion

        /// <summary>
        /// Fills the defaults first, then calls LoadDefaultOdds so the live properties are usable
        /// before any Parse call. The originals are then assigned from the configuration again.
        /// </summary>
        public WildDragonSideExperienceOdds(MachineSettings machineSettings)
        {
            defaultDisableDuringStickyWilds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.DisableDuringStickyWilds;
            defaultFreeSpinSymbolReplaceOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.FreeSpinSymbolReplaceOdds;
            defaultSymbolReplaceOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.SymbolReplaceOdds;
            defaultBuildupDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.BuildupDisplayOdds;
            defaultExperienceDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.ExperienceDisplayOdds;
            defaultFreeSpinExperienceDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.FreeSpinExperienceDisplayOdds;

            LoadDefaultOdds();

            originalDisableDuringStickyWilds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.DisableDuringStickyWilds;
            originalFreeSpinExperienceDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.FreeSpinSymbolReplaceOdds;
            originalsymbolReplaceOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.SymbolReplaceOdds;
            originalBuildupDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.BuildupDisplayOdds;
            originalExperienceDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.ExperienceDisplayOdds;
            originalFreeSpinExperienceDisplayOdds = machineSettings.data.sideExperiencesConfiguration.wildDragonValues.FreeSpinExperienceDisplayOdds;
        }

        /// <summary>
        /// Live values read by WildDragonSideExperience on each spin. The float odds are compared
        /// with Random.Range(0f, 1f), so 0 never triggers. For example, an ExperienceDisplayOdds of
        /// 0.05 reveals the dragon only when the draw is below 0.05, about one buildup spin in
        /// twenty.
        /// </summary>
        public bool DisableDuringStickyWilds { get; private set; }
        public float FreeSpinSymbolReplaceOdds { get; private set; }
        public float SymbolReplaceOdds { get; private set; }
        public float BuildupDisplayOdds { get; private set; }
        public float ExperienceDisplayOdds { get; private set; }
        public float FreeSpinExperienceDisplayOdds { get; private set; }

        /// <summary>
        /// Restores every live value, including DisableDuringStickyWilds, from the defaults and
        /// retakes the originals snapshot.
        /// </summary>
        private void LoadDefaultOdds()
        {
            DisableDuringStickyWilds = defaultDisableDuringStickyWilds;
            FreeSpinSymbolReplaceOdds = defaultFreeSpinSymbolReplaceOdds;
            SymbolReplaceOdds = defaultSymbolReplaceOdds;
            BuildupDisplayOdds = defaultBuildupDisplayOdds;
            ExperienceDisplayOdds = defaultExperienceDisplayOdds;
            FreeSpinExperienceDisplayOdds = defaultFreeSpinExperienceDisplayOdds;
            originalDisableDuringStickyWilds = DisableDuringStickyWilds;
            originalExperienceDisplayOdds = ExperienceDisplayOdds;
            originalFreeSpinExperienceDisplayOdds = FreeSpinExperienceDisplayOdds;
            originalFreeSpinSymbolReplaceOdds = FreeSpinSymbolReplaceOdds;
            originalBuildupDisplayOdds = BuildupDisplayOdds;
            originalsymbolReplaceOdds = SymbolReplaceOdds;
        }

        /// <summary>
        /// Reads the five float odds from a JSON object tagged with this experience's type name.
        /// DisableDuringStickyWilds is not among the fields read, so it keeps its current value.
        /// </summary>
        public void Parse(JSONObject jsonObject)
        {
            // Stays true when the type field is absent or names another experience, so such an
            // object leaves the live values unchanged.
            bool onParseSucceed = true;

            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) &&
                string.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                // Field names are matched exactly. This one starts with a lowercase letter, while
                // the other four start with uppercase.
                if (jsonObject.hasFieldOfType("symbolReplaceOdds", JSONObject.Type.NUMBER))
                {
                    SymbolReplaceOdds = jsonObject.GetField("symbolReplaceOdds").f;
                }
                else
                {
                    onParseSucceed = false;
                }

                if (jsonObject.hasFieldOfType("FreeSpinSymbolReplaceOdds", JSONObject.Type.NUMBER))
                {
                    FreeSpinSymbolReplaceOdds = jsonObject.GetField("FreeSpinSymbolReplaceOdds").f;
                }
                else
                {
                    onParseSucceed = false;
                }

                if (jsonObject.hasFieldOfType("BuildupDisplayOdds", JSONObject.Type.NUMBER))
                {
                    BuildupDisplayOdds = jsonObject.GetField("BuildupDisplayOdds").f;
                }
                else
                {
                    onParseSucceed = false;
                }

                if (jsonObject.hasFieldOfType("ExperienceDisplayOdds", JSONObject.Type.NUMBER))
                {
                    ExperienceDisplayOdds = jsonObject.GetField("ExperienceDisplayOdds").f;
                }
                else
                {
                    onParseSucceed = false;
                }


                if (jsonObject.hasFieldOfType("FreeSpinExperienceDisplayOdds", JSONObject.Type.NUMBER))
                {
                    FreeSpinExperienceDisplayOdds = jsonObject.GetField("FreeSpinExperienceDisplayOdds").f;
                }
                else
                {
                    onParseSucceed = false;
                }
            }

            // A single missing or non-numeric field discards the whole object. For example, if
            // symbolReplaceOdds and FreeSpinSymbolReplaceOdds parse but BuildupDisplayOdds is
            // absent, the two values already written are replaced again by the defaults.
            if (!onParseSucceed)
            {
                LogManager.sharedManager.LogError("Could Not Parse Wild Dragon Odds!");
                LoadDefaultOdds();
            }

            // Runs on success and failure alike, so the snapshot matches the live values whenever
            // Parse returns.
            originalDisableDuringStickyWilds = DisableDuringStickyWilds;
            originalExperienceDisplayOdds = ExperienceDisplayOdds;
            originalFreeSpinExperienceDisplayOdds = FreeSpinExperienceDisplayOdds;
            originalBuildupDisplayOdds = BuildupDisplayOdds;
            originalsymbolReplaceOdds = SymbolReplaceOdds;
            originalFreeSpinSymbolReplaceOdds = FreeSpinSymbolReplaceOdds;
        }

        /// <summary>
        /// Enum ToString yields the member name, so a JSON object matches only when its type string
        /// equals WILD_DRAGON_EXPERIENCE exactly, case included.
        /// </summary>
        public string getOddsUniqueName()
        {
            return SideExperienceDataType.WILD_DRAGON_EXPERIENCE.ToString();
        }

        /// <summary>
        /// return the object type
        /// </summary>
        /// <returns></returns>
        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
        }

        /// <summary>
        /// Return null as this experience should not use an odds ID
        /// </summary>
        /// <returns></returns>
        public string getOddsIdentifier()
        {
            // Always null, unlike the tornado odds parser, which returns its enforced ID while
            // follow-up spins remain.
            return null;
        }
    }
}
