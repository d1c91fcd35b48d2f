/*
 * Holds a fixed record of a win whose type is always BIG_WIN, with its amount and big-win tier set
 * in the constructor. Only the side-experience result list stays writable, and it is null until
 * something assigns it.
 */
using System.Collections.Generic;
using MelriRia;

public class BigWin : IWin
{
    private WIN_TYPE winType;
    private long winAmount;
    private BIG_WIN_TYPE bigWinType;

    public BigWin(long winAmount, BIG_WIN_TYPE bigWinType)
    {
        winType = WIN_TYPE.BIG_WIN;
        this.winAmount = winAmount;
        this.bigWinType = bigWinType;
    }

    public BIG_WIN_TYPE getBigWinType()
    {
        return bigWinType;
    }

    public WIN_TYPE getWinType()
    {
        return winType;
    }

    public long getWinAmount()
    {
        return winAmount;
    }

    private List<ISideExperienceResultData> _sideExperienceResultData;

    public List<ISideExperienceResultData> SideExperienceResultData
    {
        get { return _sideExperienceResultData; }
        set { _sideExperienceResultData = value; }
    }
}
