/*
 * Loads respin side-experience odds from JSON, writing straight into the
 * RespinSideExperienceConfiguration given at construction. Parse keeps going past missing fields,
 * logging them along with one summary error, so a partial JSON updates only the values it
 * contains. defaultOdds mirrors the configured odds after construction and after each Parse. That
 * copy lets the debug switch force the odds to 1 and later restore them.
 */
namespace MelriRia
{
    using System;
    using System.Linq;

    public class RespinSideExperienceOdds : ISideExperienceOdds, ISideExperienceOddsDebug
    {
        public string oddsTable;

        private float defaultOdds;

        private RespinSideExperienceConfiguration m_Configuration;

        public RespinSideExperienceOdds(RespinSideExperienceConfiguration configuration)
        {
            m_Configuration = configuration;
            defaultOdds = m_Configuration.odds;
        }

        public void Parse(JSONObject jsonObject)
        {
            bool success = true;

            // JSON whose type is missing or differs from the enum name RESPIN_EXPERIENCE is
            // ignored without any error, and defaultOdds is still re-synced at the end.
            if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING) && String.Equals(jsonObject.GetField("type").str, getOddsUniqueName()))
            {
                if (jsonObject.hasFieldOfType("respinOdds", JSONObject.Type.NUMBER))
                {
                    m_Configuration.odds = jsonObject.GetField("respinOdds").f;
                }
                else
                {
                    success = false;
                    LogManager.sharedManager.LogError("Missing respinOdds");
                }

                if (jsonObject.hasFieldOfType("secondarySymbolOdds", JSONObject.Type.NUMBER))
                {
                    m_Configuration.secondarySymbolOddss = jsonObject.GetField("secondarySymbolOdds").f;
                }
                else
                {
                    success = false;
                    LogManager.sharedManager.LogError("Missing secondarySymbolOdds");
                }

                if (jsonObject.hasFieldOfType("configurations", JSONObject.Type.ARRAY))
                {
                    var configsJSON = jsonObject.GetField("configurations");
                    // Entries are matched by index up to the shorter of the two lengths; extra
                    // JSON entries are ignored and extra configs keep their values. Example: 5
                    // JSON entries against 3 configs update configs 0 to 2.
                    var configsCount = configsJSON.Count < m_Configuration.symbolConfigs.Length ? configsJSON.Count : m_Configuration.symbolConfigs.Length;

                    for (int i = 0; i < configsCount; i++)
                    {
                        var configJSON = configsJSON[i];
                        var symbolConfig = m_Configuration.symbolConfigs[i];

                        if (configJSON.hasFieldOfType("weight", JSONObject.Type.NUMBER))
                        {
                            // The number is truncated to int, so 2.9 becomes 2; a missing weight
                            // fails the parse without a log line of its own.
                            symbolConfig.weight = (int)configJSON.GetField("weight").n;
                        }
                        else
                        {
                            success = false;
                        }

                        if (configJSON.hasFieldOfType("respins_weights", JSONObject.Type.ARRAY))
                        {
                            var rewardsArray = configJSON.GetField("respins_weights");

                            // Same shorter-length rule as the configurations array.
                            var rewardsCount = rewardsArray.Count < symbolConfig.respinsRewards.Length ? rewardsArray.Count : symbolConfig.respinsRewards.Length;
                            for (int j = 0; j < rewardsCount; j++)
                            {
                                symbolConfig.respinsRewards[j].value = (int)rewardsArray[j].n;
                            }
                        }
                        else
                        {
                            success = false;
                            LogManager.sharedManager.LogError("Missing respins_weights");
                        }
                    }
                }
                else
                {
                    success = false;
                }
            }

            // Failure only logs, and values already written stay in the configuration.
            if (!success)
            {
                LogManager.sharedManager.LogError("Could Not Parse Respin Experience Odds!");
            }

            defaultOdds = m_Configuration.odds;
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.RESPIN_EXPERIENCE.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.RESPIN_EXPERIENCE;
        }

        public string getOddsIdentifier()
        {
            // Null and empty oddsTable both give null.
            return String.IsNullOrEmpty(oddsTable) ? null : oddsTable;
        }

        public void SetOddsToDebug()
        {
            // The current odds are saved before being forced to 1, so ResetOddsToOriginal can put
            // them back.
            defaultOdds = m_Configuration.odds;
            m_Configuration.odds = 1;
        }

        public void ResetOddsToOriginal()
        {
            m_Configuration.odds = defaultOdds;
        }
    }
}
