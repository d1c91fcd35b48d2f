/*
 * Wraps a trigger string as side-experience result data whose type is always TRIGGER, with the
 * string set once at construction.
 */
using UnityEngine;

namespace MelriRia
{
    public class TriggerResultData : ISideExperienceResultData
    {
        public string trigger { get; private set; }

        public TriggerResultData(string trigger)
        {
            this.trigger = trigger;
        }

        public SideExperienceDataType type { get { return SideExperienceDataType.TRIGGER; } }
    }
}
