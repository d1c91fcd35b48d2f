using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Marks a NORMAL_1 that was turned into NORMAL_1_STICKY. Participation in the sticky
    /// transition defaults to true.
    /// </summary>
    public class TornadoSlotsStickyTransitionSymbolData : ISideExperienceSymbolData
    {

        //if this sticky symbol can participate in experience of Sticky transition
        public bool shouldParticipateInStickyTransition;

        //The symbol to recuce data
        public Symbol symbol;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public TornadoSlotsStickyTransitionSymbolData()
        {
            this.shouldParticipateInStickyTransition = true;
        }

        /// <summary>
        /// Return data type
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TORNADO_STICKY_DATA; }
        }
    }
}
