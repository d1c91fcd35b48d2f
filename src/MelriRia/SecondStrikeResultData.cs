/*
 * Summary of one second-strike outcome that is attached to a result set. It holds the winning
 * symbol type, which is -1 when the strike failed, the data of the cells placed for the follow-up
 * spin, and the other candidate winning types. All three are set once in the constructor.
 */
namespace MelriRia
{
    public class SecondStrikeResultData : ISideExperienceResultData
    {
        public SecondStrikeResultData(int winningSymbol, SecondStrikeSymbolData[] symbolData, int[] otherSymbols)
        {
            this.symbolData = symbolData;
            this.winningSymbol = winningSymbol;
            this.otherSymbols = otherSymbols;
        }

        public int winningSymbol { get; private set; }
        public int[] otherSymbols { get; private set; }

        public SecondStrikeSymbolData[] symbolData { get; private set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.SECOND_STRIKE_DATA; }
        }
    }
}
