namespace MelriRia
{
    /// <summary>
    /// specific result data for each symbol on a newly locked reel
    /// </summary>
    public class TallSymbolLockSideExperienceSymbolData : ISideExperienceSymbolData
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TallSymbolLockSideExperienceSymbolData"/> class.
        /// </summary>
        /// <param name="origItemIdentifier">The original item identifier</param>
        /// <param name="origSymbolIdentifier">The original symbol identifier</param>
        public TallSymbolLockSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier)
        {
            // These values are the cell's identifiers from before the lock overwrote it.
            this.origItemIdentifier = origItemIdentifier;
            this.origSymbolIdentifier = origSymbolIdentifier;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The original item identifier
        /// </summary>
        public string origItemIdentifier;

        /// <summary>
        /// The original symbol identifier
        /// </summary>
        public int origSymbolIdentifier;

        /// <summary>
        /// A reference to the Tall Symbol
        /// </summary>
        public Symbol symbol;

        /// <summary>
        /// Marks the symbol data as tall symbol lock data.
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TALL_SYMBOL_LOCK; }
        }

        /// <summary>
        /// Set outside this class; the constructor leaves it null.
        /// </summary>
        public Reel reel { get; set; }

        #endregion

    }
}
