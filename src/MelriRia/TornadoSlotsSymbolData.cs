using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Per-cell data for a Tornado spin. It holds the cell's previous symbol and the new one, plus
    /// flags for the reel stop and for the shuffle.
    /// </summary>
    public class TornadoSlotsSymbolData : ISideExperienceSymbolData
    {

        //symbol identifier 
        public int originalSymbolIdentifier;

        //original item ID
        public string originalItemIdentifier;

        //new Item ID
        public string newItemIdentifier;

        //flag to signal if to stop reels movement
        public bool shouldStopReelsMovement;

        //flag to signal if to run symbol shuffle
        public bool shouldRunSymbolShuffleExperience;

        //the actual swapping symbol gameobject
        public GameObject swappingSymbol;

        //TornadoSlotsSymbolData to reduce from
        public Symbol symbol;

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="originalSymbolIdentifier"></param>
        /// <param name="originalItemIdentifier"></param>
        /// <param name="newItemIdentifier"></param>
        /// <param name="shouldStopReelsMovement"></param>
        /// <param name="shouldRunSymbolShuffleExperience"></param>
        public TornadoSlotsSymbolData(int originalSymbolIdentifier, string originalItemIdentifier, string newItemIdentifier, bool shouldStopReelsMovement, bool shouldRunSymbolShuffleExperience)
        {
            // The parameter order differs from the assignment order; callers pass
            // originalSymbolIdentifier first.
            this.originalItemIdentifier = originalItemIdentifier;
            this.originalSymbolIdentifier = originalSymbolIdentifier;
            this.shouldStopReelsMovement = shouldStopReelsMovement;
            this.shouldRunSymbolShuffleExperience = shouldRunSymbolShuffleExperience;
            this.newItemIdentifier = newItemIdentifier;
        }

        /// <summary>
        /// Return the data type
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TORNADO_EXPERIENCE_DATA; }
        }
    }
}
