/*
 * Carries a bonus win: the constructor fixes the amount, score, multiplier and bonus result data,
 * and the getters expose them, with the win type always BONUS.
 */
using System.Collections.Generic;
using MelriRia;

public class BonusWin : IWin
{
    //Private members
    private WIN_TYPE winType;
    private long winAmount;
    private int score;
    private int multiplyer;
    private IBonusResultData bonusResultData;

    public BonusWin(long winAmount, int score, int multiplyer, IBonusResultData bonusResultData)
    {
        winType = WIN_TYPE.BONUS;
        this.winAmount = winAmount;
        this.score = score;
        this.multiplyer = multiplyer;
        this.bonusResultData = bonusResultData;
    }

    public int getBonusScore()
    {
        return score;
    }

    public int getBonusMultiplyer()
    {
        return multiplyer;
    }

    public IBonusResultData getBonusResultData()
    {
        return bonusResultData;
    }

    public WIN_TYPE getWinType()
    {
        return winType;
    }

    public long getWinAmount()
    {
        return winAmount;
    }

    //SIDE EXPERIENCE - Non saving
    private List<ISideExperienceResultData> _sideExperienceResultData;

    /// <summary>
    /// Unlike the other fields, this list is assigned after construction and starts as null, so
    /// readers must handle a missing value.
    /// </summary>
    public List<ISideExperienceResultData> SideExperienceResultData
    {
        get { return _sideExperienceResultData; }
        set { _sideExperienceResultData = value; }
    }
    //SIDE EXPERIENCE - Non saving
}
