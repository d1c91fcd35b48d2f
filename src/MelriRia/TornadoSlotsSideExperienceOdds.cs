using UnityEngine;
using MelriRia;

namespace MelriRia
{
    /// <summary>
    /// Odds for the Tornado experience. The only thing it contributes is an odds id to use during
    /// follow-up spins.
    /// </summary>
    public class TornadoSlotsSideExperienceOdds : ISideExperienceOdds
    {
        //Default odds id for sequential spins
        public string enforeOddsID = "TORNADO_FOLLOW_UP_ODDS";

        //boolean to decide to use odds id in a sequential spins
        public bool useEnforceOdds = false;

        /// <summary>
        /// Should not parse anything as the machine sending it with the initial result for free
        /// </summary>
        /// <param name="jsonObject"></param>
        public void Parse(JSONObject jsonObject)
        {
        }

        /// <summary>
        /// Return empty string as not using groups odds in this slot
        /// </summary>
        /// <returns></returns>
        public string getOddsUniqueName()
        {
            return string.Empty;
        }

        /// <summary>
        /// return the object type
        /// </summary>
        /// <returns></returns>
        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.TORNADO_EXPERIENCE_DATA;
        }

        /// <summary>
        /// Return the Tornado Identifier to use in a sequential spins
        /// </summary>
        /// <returns></returns>
        public string getOddsIdentifier()
        {
            // A null return means no enforced odds. An empty id is treated the same as no id.
            if (this.useEnforceOdds && !string.IsNullOrEmpty(enforeOddsID))
            {
                return enforeOddsID;
            }
            else
            {
                return null;
            }
        }
    }
}
