/*
 * Side experience that, when configured symbols land on the visible grid, rolls a weighted number
 * of extra free spins for each of them and folds the total into the scatter win.
 * ModifyResultSetBeforeCalculation resets the running total, scans the trimmed grid, tags each
 * rewarded symbol and sums the extra spins. shouldRewardScatter, canCompleteExperience and
 * GetAdditionalFreeSpins then report that total, and
 * ModifyWinningSymbolsCombinationWinsAfterCalculation adds it to the scatter combination. Because
 * the total lives in m_additionalFreeSpins, the scan must run before those readers, and Reset sets
 * it back to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System;
namespace MelriRia
{
public class AdditionalFreeSpinsFromSymbolSideExperience : ISideExperience
{
    /// <summary>
    /// Symbol types that can earn extra spins; matched against each grid cell's symbolIdentifier
    /// cast to OddsData.SYMBOLS.
    /// </summary>
    private List<OddsData.SYMBOLS> m_symbolsList;
    /// <summary>
    /// When true, the grid is scanned only while inFreeSpins is set; when false, it is scanned on
    /// every spin.
    /// </summary>
    private bool m_isOnlyDuringFreeSpins;
    /// <summary>
    /// Sum of extra spins from the last scan, already reduced by one for each rewarded symbol.
    /// </summary>
    private int m_additionalFreeSpins;
    private WinningSymbolsCombination lineWinData;
    /// <summary>
    /// Grid positions of rewarded symbols as (column, row); cleared at the start of each scan.
    /// </summary>
    private List<Vector2> winningSymbols = new List<Vector2>();
    /// <summary>
    /// Weights and spin counts read by generateFreeSpinsPerSymbol; returned by
    /// getSideExperinceOddsParser so the odds service can fill them.
    /// </summary>
    private AdditionalFreeSpinsFromSymbolSideExperienceOdds oddsData;

    public AdditionalFreeSpinsFromSymbolSideExperience(List<OddsData.SYMBOLS> symbolsList, bool isOnlyDuringFreeSpins)
    {
        oddsData = new AdditionalFreeSpinsFromSymbolSideExperienceOdds();

        m_symbolsList = symbolsList;
        m_isOnlyDuringFreeSpins = isOnlyDuringFreeSpins;
    }
    public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
    {
        return false;
    }

    public long getNewBet(long bet)
    {
        return 0;
    }

    public void OnBeforeResultSetOddsGeneration() { }

    public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
    {
        return false;
    }

    /// <summary>
    /// True only when the last scan left a positive total, so a roll of 1 on every symbol gives no
    /// scatter reward.
    /// </summary>
    public bool shouldRewardScatter(ResultSet resultSet) { return m_additionalFreeSpins > 0; }



    public bool canCompleteExperience()
    {
        return m_additionalFreeSpins > 0;
    }

    public bool canCompleteExperienceInCascade() { return false; }

    public long getReward() { return 0; }


    public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) { }

    public void SetOddsData(List<OddsData> oddsData) { }

    public void Reset()
    {
        m_additionalFreeSpins = 0;
    }

    /// <summary>
    /// Adds the extra-spin total to the first SCATTER entry in specialWins and swaps in a rebuilt
    /// combination, for example a scatter win of 10 with a total of 4 becomes 14; lineWins is left
    /// as it is.
    /// </summary>
    public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
    {
        for (int i = 0; i < specialWins.Count; i++)
        {
            if (specialWins[i].symbolType == OddsData.SYMBOLS.SCATTER)
            {
                WinningSymbolsCombination winningCombo = specialWins[i];
                winningCombo = new WinningSymbolsCombination(
                    winningCombo.winningLine, 
                    winningCombo.winningSymbols, 
                    winningCombo.winAmount + m_additionalFreeSpins, 
                    winningCombo.symbolType);
                specialWins[i] = winningCombo;
                break;  // there should be only one scatter combination
            }
        }
    }


    public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
    {
        m_additionalFreeSpins = 0;
        winningSymbols.Clear();

        // && binds before ||, so an unrestricted experience scans on every spin and a restricted
        // one scans only in free spins.
        if (m_isOnlyDuringFreeSpins && inFreeSpins || !m_isOnlyDuringFreeSpins)
        {
            // The trimmed grid has new arrays but the same ResultSymbolData objects, so
            // AddSideExperienceData below tags the symbols held by resultSet.
            ResultSymbolData[][] resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
            for (int j = 0; j < resultSymbols.Length; j++)
            {
                for (int k = 0; k < resultSymbols[j].Length; k++)
                {
                    if (m_symbolsList.Contains((OddsData.SYMBOLS)resultSymbols[j][k].symbolIdentifier))
                    {
                        int additionalFreeSpins = generateFreeSpinsPerSymbol((OddsData.SYMBOLS)resultSymbols[j][k].symbolIdentifier);
                        // Only positive rolls tag the symbol and record its position; a roll of 1
                        // tags it but adds nothing after the decrement, and a roll of 3 adds 2.
                        if(additionalFreeSpins > 0)
                        {
                            resultSymbols[j][k].AddSideExperienceData(new AdditionalFreeSpinsSymbolDataSideExperience(additionalFreeSpins));
                            additionalFreeSpins--;    // count showing symbol as free spin
                            winningSymbols.Add(new Vector2(j, k));
                            m_additionalFreeSpins += additionalFreeSpins;

                        }

                    }
                }
            }
        }

        lineWinData = new WinningSymbolsCombination(0, winningSymbols, m_additionalFreeSpins, OddsData.SYMBOLS.SCATTER);
    }

    public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) { }

    public bool hasFollowUpSpin()
    {
        return false;
    }

    public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }

    public void addSideExperienceInitialData(ResultSet resultSet) { }

    public void OnAddedFreeSpins(int freeSpins) { }

    public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) { }

    public void OnAddBonusToSpinResult(ISpinResult spinresult) { }

    public void onSpinEnded(ISpinResult spinResult) { }

    public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) { }

    public int GetAdditionalFreeSpins()
    {
        return m_additionalFreeSpins;
    }

    public void onGambleEnd(long gambleWin, long gambleBet) { }




    public ISideExperienceOdds getSideExperinceOddsParser()
    {
        return oddsData;
    }


  /// <summary>
  /// Weighted pick: with OddsPerFreeSpins {50,30,20} and NumberOfFreeSpins {1,2,5}, the total is
  /// 100, a roll of 0–49 gives 1, 50–79 gives 2, and 80–99 gives 5.
  /// </summary>
  private int generateFreeSpinsPerSymbol(OddsData.SYMBOLS symbol)
  {
    int sumOfOddsPerFreeSpins = 0;
    for (int i = 0; i < oddsData.OddsPerFreeSpins.Length; i++) {
      sumOfOddsPerFreeSpins += oddsData.OddsPerFreeSpins[i];
    }

    // Unity's integer Random.Range excludes the upper bound; when all weights are zero it returns
    // 0, no bucket matches, and the fallback below returns the first count.
    int randomResult = UnityEngine.Random.Range(0, sumOfOddsPerFreeSpins);
    int sumOfOddsPerFreeSpinsIncremental = 0;

    for (int i = 0; i < oddsData.OddsPerFreeSpins.Length; i++) {
      sumOfOddsPerFreeSpinsIncremental += oddsData.OddsPerFreeSpins[i];
      if (randomResult < sumOfOddsPerFreeSpinsIncremental) {
        return oddsData.NumberOfFreeSpins[i];
      }
    }
    return oddsData.NumberOfFreeSpins[0];
  }
}

}
