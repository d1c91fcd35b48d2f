using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Base on the this class should end up some symbol, some of the symbols we set as wild, the dictionary used to find
    /// the right dataPack for each symbol after the symbols are animated out through the tween.
    /// </summary>
    public class WildPathSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public int origSymbolIdentifier;

        //true when this symbol holds the path, false when it is just effected by a path
        public bool isWildPathSymbol;
        public Symbol symbol;
        public Reel reelObject;

        //the direction that is assigned to this symbol
        public int degrees;

        public int rows;
        public int columns;

        public int columnOnReels;
        public int rowOnReels;

        /// <summary>
        /// For every possible index of the symbol on a reel after full propagation, this dict will hold movement vector and
        /// a bool for whether it needs to transfrom to wild or not
        /// </summary>
        public Dictionary<int, WildPathDataPack> wildSwapVectorShouldSwap = new Dictionary<int, WildPathDataPack>();

        public WildPathSideExperienceSymbolData(int originalSymbolIdentifier, bool isWildPathSymbol, int columnOnReels,
            int rowOnReels)
        {
            this.columnOnReels = columnOnReels;
            this.rowOnReels = rowOnReels;
            this.isWildPathSymbol = isWildPathSymbol;
            this.origSymbolIdentifier = originalSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_PATH_EXPERIENCE; }
        }

        public void addVectorToSwappingDict(int index, WildPathDataPack dataPack)
        {
            // This throws if the same step number is added twice, so each step must be added only
            // once.
            wildSwapVectorShouldSwap.Add(index, dataPack);
        }

        public void setReelDimensions(int columns, int rows)
        {
            this.rows = rows;
            this.columns = columns;
        }
    }
}
