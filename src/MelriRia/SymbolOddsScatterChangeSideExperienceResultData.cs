/*
 * Result set data for the symbol odds scatter change, carrying the drawn symbol and its odds
 * increase, which SymbolOddsScatterChangeSideExperience fills in on a scatter. It can also hold
 * the original item and symbol identifiers, a Symbol reference and a change flag. Its type always
 * reports SYMBOL_ODDS_SCATTER_CHANGE.
 */
using UnityEngine;

namespace MelriRia
{
	public class SymbolOddsScatterChangeSideExperienceResultData : ISideExperienceResultData
	{
		private int m_chosenSymbol;
		private int oddsIncreaseForChosenSymbol;
		public string m_origItemIdentifier;
		public int m_origSymbolIdentifier;
		public Symbol m_symbol;

		private bool m_isNeedsToBeChanged;

		public int ChosenSymbol
		{
			get { return m_chosenSymbol; } 
			set { m_chosenSymbol = value;}
		}
		public int OddsIncreaseForChosenSymbol
		{
			get { return oddsIncreaseForChosenSymbol; } 
			set { oddsIncreaseForChosenSymbol = value;}
		}

		public bool IsNeedsToBeChanged
		{
			get { return m_isNeedsToBeChanged; }
			set { m_isNeedsToBeChanged = value; }
		}

		public int OrigSymbolIdentifier
		{
			get {return  m_origSymbolIdentifier ;}
			set { m_origSymbolIdentifier = value; }
		}

		public string OrigItemIdentifier
		{
			get { return m_origItemIdentifier; }
			set { m_origItemIdentifier = value; }
		}

		public Symbol Symbol
		{
			get { return m_symbol; }
			set { m_symbol = value; }
		}

		/// <summary>
		/// Stores both original identifiers and marks the symbol as needing change in one call.
		/// </summary>
		public void initSymbolData(string origItemIdentifier, int origSymbolIdentifier)
		{				
			m_origItemIdentifier = origItemIdentifier;
			m_origSymbolIdentifier = origSymbolIdentifier;
			m_isNeedsToBeChanged = true;
		}

		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.SYMBOL_ODDS_SCATTER_CHANGE; }
		}		
	}
}
