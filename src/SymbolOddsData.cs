/*
 * Pairs a symbol type with an integer probability and an item identifier, and is serializable so
 * Unity can store it. When no identifier is passed, it is derived from the symbol type through
 * OddsData. Copy overwrites all three fields from another instance.
 */
using UnityEngine;

[System.Serializable]
public class SymbolOddsData
{
    public int probability;
    public OddsData.SYMBOLS symbolType;
    [HideInInspector]
    public string itemIdentifier;

    public SymbolOddsData(OddsData.SYMBOLS symbolType, int probability, string itemIdentifier)
    {
        this.symbolType = symbolType;
        this.probability = probability;
        this.itemIdentifier = itemIdentifier;
    }

    public SymbolOddsData(OddsData.SYMBOLS symbolType, int probability)
    {
        this.symbolType = symbolType;
        this.probability = probability;
        this.itemIdentifier = OddsData.getItemIdentifierString(symbolType);
    }

    /// <summary>
    /// This overload leaves probability at 0.
    /// </summary>
    public SymbolOddsData(OddsData.SYMBOLS symbolType)
    {
        this.symbolType = symbolType;
        this.itemIdentifier = OddsData.getItemIdentifierString(symbolType);
    }

    public void Copy(SymbolOddsData symbolOddsToCopy)
    {
        this.probability = symbolOddsToCopy.probability;
        this.symbolType = symbolOddsToCopy.symbolType;
        this.itemIdentifier = symbolOddsToCopy.itemIdentifier;
    }
}
