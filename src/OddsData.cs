/*
 * Holds per-symbol odds for a machine plus flying-sack settings, and lets callers copy, clone,
 * look up and set them. Entries are matched by item identifier string, and setters update a
 * matching entry's probability or append a new entry. Copy reuses existing SymbolOddsData objects,
 * trimming or padding the list to the source's length.
 */
using System.Collections.Generic;

public class OddsData
{
	#region ODDS

	[System.Serializable]
	public enum SYMBOLS
	{
		NORMAL_1,
		NORMAL_2,
		NORMAL_3,
		NORMAL_4,
		NORMAL_5,
		NORMAL_6,
		NORMAL_7,
		NORMAL_8,
		SCATTER,
		BONUS,
		WILD,
		JACKPOT,
		NORMAL_9,
		NORMAL_10,
		NORMAL_11,
		MYSTERY_BOX,
		NORMAL_12,
		BLANK,
		BOUNUS_NORMAL,
		MULTIWILD,
		SCATTER_PACK_WILD,
	}
	#endregion

	#region DEFAULT CONSTRUCTOR


	/// <summary>
	/// Must match the number of SYMBOLS members, currently 21.
	/// </summary>
	public static readonly int SYMBOLS_NUM = 21;
    /// <summary>
    /// Searched linearly by item identifier, and Find returns only the first match, so a later
    /// entry with the same identifier is never read or updated.
    /// </summary>
    public List<SymbolOddsData> odds { get; private set; }

	public int flyingSackOdds { get; private set; }
	public int minIntervalBetweenFlyingSacks { get; private set; }

	#region METHODS

	/// <summary>
	/// Symbols without a case, such as BLANK, MULTIWILD and SCATTER_PACK_WILD, fall back to
	/// "NORMAL_1".
	/// </summary>
	public static string getItemIdentifierString(SYMBOLS symbolEnum)
	{
		switch (symbolEnum) 
		{
		case SYMBOLS.NORMAL_1: return "NORMAL_1";
		case SYMBOLS.NORMAL_2: return "NORMAL_2";
		case SYMBOLS.NORMAL_3: return "NORMAL_3";
		case SYMBOLS.NORMAL_4: return "NORMAL_4";
		case SYMBOLS.NORMAL_5: return "NORMAL_5";
		case SYMBOLS.NORMAL_6: return "NORMAL_6";
		case SYMBOLS.NORMAL_7: return "NORMAL_7";
		case SYMBOLS.NORMAL_8: return "NORMAL_8";
		case SYMBOLS.SCATTER: return "SCATTER";
		case SYMBOLS.BONUS: return "BONUS";
		case SYMBOLS.WILD: return "WILD";   
		case SYMBOLS.JACKPOT: return "JACKPOT";
		case SYMBOLS.NORMAL_9: return "NORMAL_9";  
		case SYMBOLS.NORMAL_10: return "NORMAL_10";
		case SYMBOLS.NORMAL_11: return "NORMAL_11"; 
		case SYMBOLS.NORMAL_12: return "NORMAL_12";
		case SYMBOLS.MYSTERY_BOX: return "MYSTERY_BOX";
		default: return "NORMAL_1";
		}
	}
	
	public OddsData()
	{
		odds = new List<SymbolOddsData>();
	}
	
	public OddsData(OddsData oddsConstuctor)
	{
		Copy(oddsConstuctor);
	}
	
	/// <summary>
	/// Overwrites this instance in place. odds is null only when called from the copy constructor,
	/// where no list has been created yet.
	/// </summary>
	public void Copy(OddsData oddsConstuctor)
	{
		if(odds == null)
		{
			odds = new List<SymbolOddsData>();
		}
		
		// Drops surplus entries: with 5 entries here and 3 in the source, the range starting at 3
		// with length 2 is removed, leaving indices 0-2.
		if(oddsConstuctor.odds.Count < odds.Count)
		{
			odds.RemoveRange(oddsConstuctor.odds.Count, odds.Count-oddsConstuctor.odds.Count);
		}
		
		for(int i = 0; i < oddsConstuctor.odds.Count; i++)
		{
			SymbolOddsData odd = oddsConstuctor.odds[i];
			
			// Adds a placeholder whose fields are then overwritten by the element's own Copy.
			if(odds.Count <= i)
			{
				odds.Add(new SymbolOddsData(OddsData.SYMBOLS.NORMAL_1));
			}
			
			odds[i].Copy(odd);
		}
		
		flyingSackOdds = oddsConstuctor.flyingSackOdds;
		minIntervalBetweenFlyingSacks = oddsConstuctor.minIntervalBetweenFlyingSacks;
	}
	
	/// <summary>
	/// Returns null when no entry has this identifier.
	/// </summary>
	public SymbolOddsData getOddForSymbol(string itemId)
	{
		SymbolOddsData finalOddsData = odds.Find(x => x.itemIdentifier == itemId);
		return finalOddsData;
	}
	
	/// <summary>
	/// Deep clone. It does not make a light clone since we can assume this data won't be cloned often.
	/// </summary>
	public OddsData Clone()
	{
		// Because the copy constructor starts with no list, every entry in the clone is a new
		// SymbolOddsData filled by Copy.
		OddsData clone = new OddsData(this);
		return clone;
	}
	
	public void setOddForAllSymbolsOfType(OddsData.SYMBOLS symbolToSet, int odd, MelriRia.HeightConfiguration heightConfig)
	{
		// Gives the same odd to each symbol of this type in the height configuration, each under
		// its own item identifier.
		foreach(MelriRia.SymbolDimensions symbolDimensions in heightConfig.getAllSymbolsWithType(symbolToSet))
		{
			setOddsForSymbol(symbolDimensions.symbolIdentifier, symbolDimensions.itemIdentifier, odd);
		}
		
	}
	
	public void setOddForSymbol(OddsData.SYMBOLS symbolToSet, int odd)
	{
		// The enum name doubles as the item identifier, which matches getItemIdentifierString for
		// every symbol.
		setOddsForSymbol(symbolToSet, symbolToSet.ToString(), odd);
	}

	public void setOddsForSymbol(OddsData.SYMBOLS symbolType, string itemIdentifier, int probability)
	{
        SymbolOddsData finalOddsData = odds.Find(x => x.itemIdentifier == itemIdentifier);

        // An existing entry keeps its symbol type and only its probability changes. symbolType is
        // used only when a new entry is appended.
        if (finalOddsData != null)
        {
            finalOddsData.probability = probability;
        }
        else
        {
            SymbolOddsData newOdds = new SymbolOddsData(symbolType, probability, itemIdentifier);
            odds.Add(newOdds);
        }
	}

	public override string ToString()
	{
		string oddsString = string.Empty;
		foreach(SymbolOddsData odd in this.odds)
		{
			string prevString = oddsString;
			oddsString = prevString + " \n " + odd.itemIdentifier + " " + odd.probability;
		}
		
		return string.Format ("[OddsData: odds={0}\n, flyingSackOdds={1}, minIntervalBetweenFlyingSacks={2}]", oddsString, flyingSackOdds, minIntervalBetweenFlyingSacks);
	}

	#endregion
}
#endregion
