/*
 * Per-symbol data that attaches the chosen symbol and its odds increase to result symbols.
 * SymbolOddsScatterChangeSideExperience stores a 0-based symbol index here, which
 * SymbolOddsScatterChangeReelSystem compares with symbol identifiers.
 */
namespace MelriRia
{
	public class SymbolOddsScatterChangeSideExperienceSymbolData : ISideExperienceSymbolData
	{
		private int chosenSymbol;
		private int oddsIncreaseForSymbol;

		public SymbolOddsScatterChangeSideExperienceSymbolData(int chosenSymbol, int oddsIncreaseForSymbol)
		{
			this.chosenSymbol = chosenSymbol;
			this.oddsIncreaseForSymbol = oddsIncreaseForSymbol;
		}
		
		public int OddsIncreaseForSymbol
		{
			get { return oddsIncreaseForSymbol; }
			set { oddsIncreaseForSymbol = value;}
		}

		public int ChosenSymbol
		{
			get { return chosenSymbol;}
			set { chosenSymbol = value;}
		}

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE; }
		}
	}
}
