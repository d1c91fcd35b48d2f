/*
 * Marks a cell for the second strike; cells with isPlacedSymbol become the winning symbol type on
 * the follow-up spin.
 */
namespace MelriRia
{
    public class SecondStrikeSymbolData : ISideExperienceSymbolData
    {
        public SecondStrikeSymbolData(bool is_placed_symbol)
        {
            isPlacedSymbol = is_placed_symbol;
        }

        public bool isPlacedSymbol { get; private set; }
        public Symbol symbol;

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.SECOND_STRIKE_DATA; }
        }
    }
}
