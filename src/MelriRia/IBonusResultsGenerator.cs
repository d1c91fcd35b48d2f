/*
 * Builds a list of bonus result entries from a win, a strip length and a denominator.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public interface IBonusResultsGenerator 
    {
        List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator);
    }
}
