/*
 * A serializable pairing of a symbol with a required count of wins.
 */
using System;

namespace MelriRia
{
    [Serializable]
    public struct ConsecutiveWinsSymbols
    {
        public OddsData.SYMBOLS symbol;
        public int numberOfWins;
    }
}
