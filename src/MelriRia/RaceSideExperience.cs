/*
 * Feeds spin and gamble outcomes into a race that RaceManager scores.
 * ModifyResultSetAfterCalculation records the spin's total bet and checks whether the per-line bet
 * lies within the race's bet range. onSpinEnded then adds the bet and win to the totals and raises
 * the score by the rule of the current race type. It does so only if this machine is in the race
 * and the race is enabled. onGambleEnd reuses the race type read by the last onSpinEnded, so these
 * calls must come in that order.
 */
using MelriRia;
using System;
using System.Collections.Generic;

namespace MelriRia
{
public class RaceSideExperience : ISideExperience {
    private string raceTypeAsString;
    private ePandaRaceType raceType;

    private const int LINES_FOR_DUMMY_RESULT_CALC = 25;
    private const int JACKPOT_FOR_DUMMY_RESULT_CALC = 1;
    private const int BET_FOR_DUMMY_RESULT_CALC = 1;
    private const int SYMBOL_DATA_ARRAY_POSITION = 0;
    private const int ZERO_BET = 0;

    SpinResultsCalcualtor resultCalculator;
    MachineSettings machineSettings;

    RaceManager raceManager;

    /// <summary>
    /// Set on each spin by ModifyResultSetAfterCalculation and read by both onSpinEnded and
    /// onGambleEnd, so a gamble is judged by the bet of the spin before it.
    /// </summary>
    bool isBetEligibleForRace;
    long totalBetForThisSpin;

    int betIgnoreCounter = 0;

    public RaceSideExperience(MachineSettings machineSettings, SpinResultsCalcualtor resultCalculator, RaceManager raceManager) {
        this.resultCalculator = resultCalculator;
        this.machineSettings = machineSettings;
        this.raceManager = raceManager;
    }

    public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet) {
        return false;   
    }
    public bool shouldRewardScatter(ResultSet resultSet) {
        return false;
    }

    public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins) {
    }

    public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax) {
        totalBetForThisSpin = totalBet;
        // Integer division, so a total bet of 510 on 25 lines gives 20; both race limits are
        // inclusive.
        long betPerLine = totalBetForThisSpin / (int)machineSettings.NUMBER_OF_LINES;
        isBetEligibleForRace = false;
        if (betPerLine >= raceManager.minimalRaceBet && betPerLine <= raceManager.maximalRaceBet) {
            isBetEligibleForRace = true;
        }
    }

    public void onSpinEnded(ISpinResult spinResult) {
        if (shouldRaceBeCalcualted()) {
            // Bet and win totals grow on every counted spin, whatever the race type; only the
            // score changes depend on the type below.
            raceManager.totalBetProperty = raceManager.totalBetProperty + totalBetForThisSpin;
            raceManager.totalWinsProperty = raceManager.totalWinsProperty + spinResult.winAmount;
            raceManager.tryToReportOnInterval();

            long winAmount = spinResult.winAmount;
            raceTypeAsString = raceManager.getPandaRaceType;
            // The race type is read from the manager on each spin and upper-cased to match the
            // enum names; Enum.Parse throws if no member matches.
            raceType = (ePandaRaceType)Enum.Parse(typeof(ePandaRaceType), raceTypeAsString.ToUpper());
            switch (raceType) {
                case ePandaRaceType.COLLECT_BONUSES:
                    if (spinResult.hasBonus) {
                        raceManager.score++;
                    }
                    break;
                case ePandaRaceType.COLLECT_COINS:
                    // A coins race sums wins, so wins of 100 and 250 give 350.
                    raceManager.score += winAmount;
                    break;
                case ePandaRaceType.HIGHEST_WIN:
                    // Keeps the largest single win rather than a sum.
                    if (winAmount > raceManager.score) {
                        raceManager.score = winAmount;
                    }
                    break;
                case ePandaRaceType.COLLECT_SCATTERS:
                    if (spinResult.hasScatter) {
                        raceManager.score++;
                    }
                    break;
                case ePandaRaceType.COLLECT_BIG_WINS:
                    // Big-win races count any of the three tiers, mega-win races the top two, and
                    // ultra-win races only the top tier.
                    if (spinResult.bigWinType.Equals(BIG_WIN_TYPE.BIG_WIN) || spinResult.bigWinType.Equals(BIG_WIN_TYPE.MEGA_WIN) || spinResult.bigWinType.Equals(BIG_WIN_TYPE.ULTRA_WIN)) {
                        raceManager.score++;
                    }
                    break;
                case ePandaRaceType.COLLECT_MEGA_WINS:
                    if (spinResult.bigWinType.Equals(BIG_WIN_TYPE.MEGA_WIN) || spinResult.bigWinType.Equals(BIG_WIN_TYPE.ULTRA_WIN)) {
                        raceManager.score++;
                    }
                    break;
                case ePandaRaceType.COLLECT_ULTRA_WINS:
                    if (spinResult.bigWinType.Equals(BIG_WIN_TYPE.ULTRA_WIN)) {
                        raceManager.score++;
                    }
                    break;
                case ePandaRaceType.COLLECT_WINNING_SPINS:
                    if (winAmount > 0) {
                        raceManager.score++;
                    }
                    break;
            }
            // Reported after every counted spin, even when the score did not change; onGambleEnd
            // reports only on a change.
            raceManager.tryToReportOnAction();
        }
    }

    private bool shouldRaceBeCalcualted() {
        // All three must hold: the machine tag is listed in the race, the bet is eligible, and the
        // race is enabled.
        bool isMachineInRace = raceManager.raceMachines.Contains(machineSettings.MACHINE_TAG);
        return (isMachineInRace && isBetEligibleForRace && raceManager.isRaceEnabled);
    }

    public void onGambleEnd(long gambleWin, long gambleBet) {
        if (shouldRaceBeCalcualted()) {
            bool reportEvent = false;
            // Net gamble result. Winning 300 on a 100 bet adds 200 to wins. Losing gives 0 - 100 =
            // -100, and the 100 stake is added to the bet total instead.
            long scoreAmount = gambleWin - gambleBet;
            if (scoreAmount <= 0) {
                raceManager.totalBetProperty = raceManager.totalBetProperty + gambleBet;
            } else {
                raceManager.totalWinsProperty = raceManager.totalWinsProperty + scoreAmount;
            }
            // Only coin races and highest-win races score gambles, and a net loss leaves the score
            // alone.
            switch (raceType) {
                case ePandaRaceType.COLLECT_COINS:
                    if (scoreAmount > 0) {
                        raceManager.score += scoreAmount;
                        reportEvent = true;
                    }
                    break;
                case ePandaRaceType.HIGHEST_WIN:
                    if (scoreAmount > 0) {
                        // Compares the gross gamble win, not the net, against the best score.
                        if (gambleWin > raceManager.score) {
                            raceManager.score = gambleWin;
                            reportEvent = true;
                        }
                    }
                    break;
            }
            if (reportEvent) {
                raceManager.tryToReportOnAction();
            }
        }
    }

    public void OnBeforeResultSetOddsGeneration() {
    }

    public int GetAdditionalFreeSpins() {
        return 0;
    }
    public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false) {
    }


    public bool canCompleteExperience() {
        return true;
    }
    public bool canCompleteExperienceInCascade() {
        return true;
    }

    public long getReward() {
        return 0;
    }
    public void SetOddsData(List<OddsData> oddsData) {
    }
    public void Reset() {
    }

    public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins) {
    }

    public bool hasFollowUpSpin()
    {
        return false;
    }
    public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) {
       
    }

    public void addSideExperienceInitialData(ResultSet resultSet) {  
    }
    public void OnAddedFreeSpins(int freeSpins) {
    }
    public void OnAddFlyingSackToSpinResult(ISpinResult spinresult) {
    }
    public void OnAddBonusToSpinResult(ISpinResult spinresult) {
    }

    public ISideExperienceOdds getSideExperinceOddsParser() {
        return null;
    }

    public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols) {
       
    }

    public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType) {
        return false;
    }

    public long getNewBet(long bet)
    {
        return 0;
    }
}
}
