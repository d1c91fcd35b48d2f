/*
 * Runs a puzzle feature in which, after each calculated spin, a random roll may drop one of ten
 * pieces onto a random normal symbol. Spent bets build up across spins. Once the last piece is
 * placed, the result set gets a reward equal to the total bets times the odds modifier. Reset
 * reports completion, clears the bets and pieces, and switches to a different atlas; each piece
 * records the atlas in use when it dropped.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

namespace MelriRia
{
public class PuzzleSideExperience : ISideExperience {
    /// <summary>
    /// Atlas name of the current puzzle; it stays empty until the constructor picks one.
    /// </summary>
    private string currentPuzzleAtlas = string.Empty;

    private PuzzleSideExperienceOdds odds = new PuzzleSideExperienceOdds();

    private long currentTotalBets = 0L;

    /// <summary>
    /// Pieces still to be found. Each drop removes one, and reaching zero completes the puzzle.
    /// </summary>
    private List<string> currentAvailablePieces;

    /// <summary>
    /// Only symbols with these item ids can receive a piece.
    /// </summary>
    private List<string> availableSymbolsToPlacePeice = new List<string> { "NORMAL_1", "NORMAL_2", "NORMAL_3", "NORMAL_4", "NORMAL_5", "NORMAL_6", "NORMAL_7", "NORMAL_8" };
    private List<string> availablePuzzleAtlases = new List<string>() { "gorillaslots", "rainforestslots", "robinsonslots" };

    public PuzzleSideExperience() {
        currentPuzzleAtlas = getRandomAtlas();
        resetAvailablePieces();
    }
    public void OnBeforeResultSetOddsGeneration() { }

    public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) {
        return false;
    }
    public bool shouldRewardScatter(ResultSet resultSet) {
        return false;
    }

    public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) {
    }

    public int GetAdditionalFreeSpins() {
        return 0;
    }

    public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpin = false) {
    }

    public void SetOddsData(List<OddsData> oddsData) {
    }

    public void onSpinEnded(ISpinResult spinResult) {
    }

    public ISideExperienceOdds getSideExperinceOddsParser() {
        return odds;
    }

    public void onGambleEnd(long gambleWin, long gambleBet) {
    }

    public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
    {
        return false;
    }

    public long getNewBet(long bet)
    {
        return 0;
    }
    public bool hasFollowUpSpin()
    {
        return false;
    }

    /// <summary>
    /// Excludes the current atlas so that back-to-back puzzles differ. On the first call the empty
    /// name is not in the list, so all three atlases are candidates; later calls pick from the
    /// other two.
    /// </summary>
    string getRandomAtlas() {
        List<string> possibleAtlases = new List<string>(availablePuzzleAtlases);
        int currentIndex = possibleAtlases.IndexOf(currentPuzzleAtlas);
        if (-1 != currentIndex) {
            possibleAtlases.RemoveAt(currentIndex);
        }
        int randomIndex = Random.Range(0, possibleAtlases.Count);
        return possibleAtlases[randomIndex];
    }

    void resetAvailablePieces() {
        currentAvailablePieces = new List<string>() { "item_01", "item_02", "item_03", "item_04", "item_05", "item_06", "item_07", "item_08", "item_09", "item_10" };
    }

    public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
    }

    public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
        SymbolsArray actualSymbolsArray = resultSet.actualSymbolsArray;
        // Every spin's spent bet counts toward the reward, whether or not a piece drops.
        currentTotalBets += spentTotalBet;
        // Random.Range with integers excludes the top value, so a chance of 10 gives values 0 to
        // 9, which is a 1-in-10 drop.
        if (Random.Range(0, odds.chanceToGetPiece) == 0) {
            List<ResultSymbolData> resultSymbolsList = actualSymbolsArray.getResultSymbolsListWithinDimensions();
            // If no eligible symbol is on screen, no piece is removed this time, but completion is
            // still checked.
            List<ResultSymbolData> symbolDatumsToPlacePeice = resultSymbolsList.FindAll((ResultSymbolData symbolData) => { return availableSymbolsToPlacePeice.Contains(symbolData.itemIdentifier); });
            if (0 < symbolDatumsToPlacePeice.Count) {
                int randomSymbolDatumToPlacePeiceIndex = Random.Range(0, symbolDatumsToPlacePeice.Count);
                ResultSymbolData symbolDatumToPlacePeice = symbolDatumsToPlacePeice[randomSymbolDatumToPlacePeiceIndex];
                int randomPeiceIndex = Random.Range(0, currentAvailablePieces.Count);
                string peiceName = currentAvailablePieces[randomPeiceIndex];
                currentAvailablePieces.RemoveAt(randomPeiceIndex);
                symbolDatumToPlacePeice.AddSideExperienceData(new PuzzleSideExperienceSymbolData(peiceName, currentPuzzleAtlas));

                AnalyticsManager.sharedManager().reportEventWithStandardParameters("PUZZLE", new Dictionary<string, string>() {
                    {"eventType", "GOT_PIECE"},
                    {"piecesLeft", currentAvailablePieces.Count.ToString()},
                    {"reward", "0"}
                });
            }

            // Checked only on spins where the roll succeeded, so the reward is added on the spin
            // that places the last piece.
            if (canCompleteExperience()) {
                resultSet.AddSideExperienceResultData(new PuzzleSideExperienceResultData(getReward()));
            }
        }
    }

    public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {
    }

    public bool canCompleteExperience() {
        if (0 == currentAvailablePieces.Count) {
            return true;
        }
        return false;
    }
    public bool canCompleteExperienceInCascade() {
        return false;
    }

    public long getReward() {
        // For example, 50,000 in total bets with the default 0.01 modifier gives 500; the cast
        // drops any fraction.
        return (long)(currentTotalBets * odds.totalBetModifier);
    }

    public void Reset() {
        // Reported before clearing so the event carries the finished puzzle's reward.
        AnalyticsManager.sharedManager().reportEventWithStandardParameters("PUZZLE", new Dictionary<string, string>() {
            {"eventType", "COMPLETE"},
            {"piecesLeft", currentAvailablePieces.Count.ToString() },
            {"reward", getReward().ToString()}
        });
        currentTotalBets = 0L;
        resetAvailablePieces();
        currentPuzzleAtlas = getRandomAtlas();
    }

    public void addSideExperienceInitialData(ResultSet resultSet) {
    }

    public void OnAddedFreeSpins(int freeSpins) {
    }

    public void OnAddFlyingSackToSpinResult(ISpinResult spinResult) {
    }

    public void OnAddBonusToSpinResult(ISpinResult spinResult) {
    }

    public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {
    }
}
}
