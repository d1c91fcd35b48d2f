namespace MelriRia
{
    /// <summary>
    /// One scatter's generated free spin count and grid position, plus the reel and symbol the
    /// display fills in later.
    /// </summary>
    public class FreeSpinNumberGeneratorSymbolData : ISideExperienceSymbolData
    {
        int row;
        int column;
        int freeSpinResult;
        Symbol symbol;
        Reel reel;

        /// <summary>
        /// Takes row before column; callers must pass them in this order.
        /// </summary>
        public FreeSpinNumberGeneratorSymbolData(int freeSpinResult, int row, int column)
        {
            this.freeSpinResult = freeSpinResult;
            this.row = row;
            this.column = column;
        }

        /// <summary>
        ///     Reel that displayes this symbol.
        /// </summary>
        public Reel Reel { get { return reel; } set { reel = value; } }

        /// <summary>
        ///     Row of this symbol.
        /// </summary>
        public int Row { get { return row; } }

        /// <summary>
        ///     Column of this symbol.
        /// </summary>
        public int Column { get { return column; } }

        /// <summary>
        ///     Symbol Script of this symbol.
        /// </summary>
        public Symbol Symbol { get { return symbol; } set { symbol = value; } }

        /// <summary>
        ///     The number of free spins generated for this symbol.
        /// </summary>
        public int FreeSpinResult { get { return freeSpinResult; } }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR;
            }
        }
    }
}
