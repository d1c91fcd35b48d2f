/*
 * Data holder for one bonus outcome: win, score, multiplier, result data and report parameters.
 */
using System.Collections.Generic;

public class BonusResult
{
    public long bonusWin;
    public int bonusScore;
    public int bonusMultiplier;

    public IBonusResultData bonusResultData;
    public Dictionary<string,string> reportParameters;

}
