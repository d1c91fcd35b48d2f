/*
 * Side data attached to board symbols by ConsecutiveWinsSideExperience. It keeps the symbol's
 * identifiers from before any wild conversion and the symbols whose thresholds the streak has
 * reached. It also records whether this symbol was turned wild and whether it is a build-up symbol
 * due to turn wild on the next spin. Build-up entries carry a null list. Symbol and Reel are not
 * set by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public ConsecutiveWinsSideExperienceSymbolData(int origSymbolIdentifier, string origItemIdentifier, List<OddsData.SYMBOLS> availableSymbolToChange, bool shouldChange, bool buildUpSymbol = false)
        {
            AvailableSymbolToChange = availableSymbolToChange;
            ShouldChange = shouldChange;
            IsBuildUpSymbol = buildUpSymbol;
            OrigItemIdentifier = origItemIdentifier;
            OrigSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.CONSECUTIVE_WINS;
            }
        }

        public int OrigSymbolIdentifier { get; set; }
        public string OrigItemIdentifier { get; set; }
        public Symbol Symbol { get; set; }
        public Reel Reel { get; set; }
        public bool ShouldChange { get; set; }
        public bool IsBuildUpSymbol { get; set; }
        public List<OddsData.SYMBOLS> AvailableSymbolToChange { get; set; } 
    }
}
