namespace MelriRia
{

    /// <summary>
    /// Result sata for symbol containing emitter
    /// </summary>
    public class TeslaSideExperienceSymbolData : ISideExperienceSymbolData
    {
        /// <summary>
        /// Reel GO the symbol with the emitter is in
        /// </summary>
        public Reel reelObject;

        /// <summary>
        /// symnol GO if the symbol with the emitter 
        /// </summary>
        public Symbol symbol;

        /// <summary>
        /// used for shooting between still static symbols
        /// </summary>
        public bool shouldShootParticles;

        /// <summary>
        /// tell client to turn the lement to wild
        /// </summary>
        public bool shouldTurnWild;

        /// <summary>
        /// item idnetifier before was ZAPPED
        /// </summary>
        public string originalItemIdentifier;

        /// <summary>
        /// symbol id before was ZAPPED
        /// </summary>
        public int originalSymbolIdentifier;

        /// <summary>
        /// The first flag marks a charging symbol and the second marks a symbol turned wild; one
        /// cell can end up with both set.
        /// </summary>
        public TeslaSideExperienceSymbolData(bool shouldShootParticlesToBar, bool shouldTurnWild)
        {
            this.shouldShootParticles = shouldShootParticlesToBar;
            this.shouldTurnWild = shouldTurnWild;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TESLA_DATA; }
        }
    }
}
