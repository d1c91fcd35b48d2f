namespace MelriRia
{
    using System.Collections.Generic;

    /// <summary>
    /// General result data of a side experience
    /// </summary>
    public class TallSymbolLockSideExperienceResultData : ISideExperienceResultData
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TallSymbolLockSideExperienceResultData"/> class.
        /// </summary>
        /// <param name="lockedReels">The reels that are locked</param>
        public TallSymbolLockSideExperienceResultData(List<int> lockedReels)
        {
            // The list is stored as given, with no copy made here.
            this.LockedReels = lockedReels;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The reels that are locked
        /// </summary>
        public List<int> LockedReels { get; set; }

        /// <summary>
        /// Marks this result data as belonging to the tall symbol lock experience.
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TALL_SYMBOL_LOCK; }
        }

        #endregion
    }
}
