/*
 * Records one win: the line index, the winning positions as Vector2 values, the amount and the
 * symbol type. Only winAmount and the ignore list can change after construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class WinningSymbolsCombination
{

	public WinningSymbolsCombination(int winningLine, List<Vector2> winningSymbols, long winAmount, OddsData.SYMBOLS symbolType)
    {
		this.symbolType = symbolType;
        this.winAmount = winAmount;
        this.winningLine = winningLine;
        // The caller's list is stored as given, not copied, so later edits to it show up here.
        this.winningSymbols = winningSymbols;
        this.winningSymbolsToIgnoreOnLineDrawing = new List<Vector2>();
    }

    public long winAmount
    {
        get;
        set;
    }

    public int winningLine
    {
        get;
        private set;
    }

    public OddsData.SYMBOLS symbolType
    {
        get;
        private set;
    }
    public List<Vector2> winningSymbols
    {
        get;
        private set;
    }
    
    public List<Vector2> winningSymbolsToIgnoreOnLineDrawing
    {
        get;
        set;
    }
}
