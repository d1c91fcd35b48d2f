/*
 * Exposes the odds identifier that ConsecutiveWinsSideExperience sets after each evaluation: a
 * symbol's table name, the feature table once the target is reached, or null. Parse reads nothing,
 * and the unique name and data type are CONSECUTIVE_WINS.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceOdds : ISideExperienceOdds
    {
        public string OddsIdentifier { get; set; }

        public ConsecutiveWinsSideExperienceOdds()
        {

        }

        public void Parse(JSONObject jsonObject)
        {

        }

        #region ISideExperienceOdds

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.CONSECUTIVE_WINS.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.CONSECUTIVE_WINS;
        }
        public string getOddsIdentifier()
        {
            return OddsIdentifier;
        }

        #endregion ISideExperienceOdds
    }
}
