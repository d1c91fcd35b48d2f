/*
 * Carries per-symbol data for the on-reels wild side experience: the symbol, the reel it sits on,
 * and a free-spin flag that is set at construction but can be changed later.
 */
namespace MelriRia
{
    public class OnReelsWildSymbolData : ISideExperienceSymbolData
    {

        private bool isInFreeSpin;
        private Symbol symbol;
        private Reel reel;

        public OnReelsWildSymbolData(bool isInFreeSpin) 
        {
            this.isInFreeSpin = isInFreeSpin;    
        }

        public Reel Reel
        {
            get { return this.reel; }
            set { this.reel = value; } 
        }

        public bool IsInFreeSpin
        {
            get { return this.isInFreeSpin; }
            set { this.isInFreeSpin = value; }
        }

        public Symbol Symbol
        {
            get { return this.symbol; }
            set { this.symbol = value; }
        }
        
        /// <summary>
        /// A constant tag, so code holding only the interface can tell this data apart from other
        /// side-experience kinds before casting.
        /// </summary>
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.ON_REELS_WILD; }
        }

    }

}
