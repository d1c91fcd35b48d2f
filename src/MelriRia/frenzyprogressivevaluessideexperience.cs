/*
 * Keeps four progressive jackpot pots, each a map from bet per line to the current jackpot amount,
 * and persists each pot as JSON through PlayerPreferencesWriter. The constructor loads the saved
 * maps. On each call, ModifyResultSetAfterCalculation raises every pot for the current bet per
 * line, saves them and attaches snapshots to the result set. When the spin's Frenzy bonus landed a
 * jackpot on a big wheel, it also pays that pot into the bonus and removes the entry, so the pot
 * restarts from its base. addSideExperienceInitialData reports the pots together with their base
 * amounts.
 */
using System.Collections.Generic;
using System;
using MelriRia;

namespace MelriRia
{
    public class FrenzyProgressiveValuesSideExperience : ISideExperience
    {
        private const string PRGRESSIVE_MINI_JACKPOT = "PRGRESSIVE_MINI_JACKPOT";
        private const string PRGRESSIVE_MINOR_JACKPOT = "PRGRESSIVE_MINOR_JACKPOT";
        private const string PRGRESSIVE_MAJOR_JACKPOT = "PRGRESSIVE_MAJOR_JACKPOT";
        private const string PRGRESSIVE_GRAND_JACKPOT = "PRGRESSIVE_GRAND_JACKPOT";

        /// <summary>
        /// Keyed by bet per line. Each value is the whole jackpot amount, meaning base times bet
        /// per line plus all contributions so far, not just the increments.
        /// </summary>
        private Dictionary<long, double> MiniJackpotBetIncrecmentAmountDict;
        private Dictionary<long, double> MinorJackpotBetIncrecmentAmountDict;
        private Dictionary<long, double> MajorJackpotBetIncrecmentAmountDict;
        private Dictionary<long, double> GrandJackpotBetIncrecmentAmountDict;

        /// <summary>
        /// Fraction of the spin's bet that each pot gains per spin; the smaller jackpots use larger
        /// rates.
        /// </summary>
        private float MiniIncrecmentRate = 0.0048f;
        private float MinorIncrecmentRate = 0.0025f;
        private float MajorIncrecmentRate = 0.0017f;
        private float GrandIncrecmentRate = 0.001f;

        /// <summary>
        /// Per-unit bases: a new pot starts at this value times the bet per line.
        /// </summary>
        private long MiniBaseAmount = 400;
        private long MinorBaseAmount = 4000;
        private long MajorBaseAmount = 40000;
        private long GrandBaseAmount = 400000;

        private int m_NumberOfLines = 40;

        /// <summary>
        /// The line count replaces the default of 40 and is used to split the total bet into bet
        /// per line. The maps are filled from saved data here, before any spin, so pots carry over
        /// to later instances.
        /// </summary>
        public FrenzyProgressiveValuesSideExperience(int numberOfLines)
        {
            m_NumberOfLines = numberOfLines;
            MiniJackpotBetIncrecmentAmountDict = new Dictionary<long, double>();
            MinorJackpotBetIncrecmentAmountDict = new Dictionary<long, double>();
            MajorJackpotBetIncrecmentAmountDict = new Dictionary<long, double>();
            GrandJackpotBetIncrecmentAmountDict = new Dictionary<long, double>();
            loadProgressiveAmount(PRGRESSIVE_MINI_JACKPOT, MiniJackpotBetIncrecmentAmountDict);
            loadProgressiveAmount(PRGRESSIVE_MINOR_JACKPOT, MinorJackpotBetIncrecmentAmountDict);
            loadProgressiveAmount(PRGRESSIVE_MAJOR_JACKPOT, MajorJackpotBetIncrecmentAmountDict);
            loadProgressiveAmount(PRGRESSIVE_GRAND_JACKPOT, GrandJackpotBetIncrecmentAmountDict);
        }

        /// <summary>
        /// From here through ModifyWinningSymbolsCombinationWinsAfterCalculation, the members
        /// return fixed values or do nothing.
        /// </summary>
        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }

        public bool canCompleteExperience()
        {
            return false;
        }

        public bool canCompleteExperienceInCascade()
        {
            return false;
        }

        public long getReward()
        {
            return 0;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {

        }

        public void SetOddsData(List<OddsData> oddsData)
        {

        }

        public void Reset()
        {

        }

        public void OnBeforeResultSetOddsGeneration()
        {

        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {

        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {

        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            // Contributions use the bet including feature tax, while the pot key is the plain
            // total bet divided by the line count with integer division. For example, 400 over 40
            // lines gives key 10, and 50 over 40 lines gives 1. A line count of zero throws here.
            long bet = totalBetWithFeatureTax;
            long BetPerLine = totalBet / m_NumberOfLines;
            BonusResult bonusResult = resultSet.BonusResult;
            // Runs before the lookups below, so an entry for BetPerLine exists in all four maps
            // when a jackpot is read.
            increaseProgressiveValues(bet, BetPerLine);
            // The first record gets copies taken after the increase but before any payout. The
            // second record is handed the maps themselves, which the payout below may still
            // change.
            resultSet.AddSideExperienceResultData(new FrenzyProgressiveValuesResultData(new Dictionary<long, double>(MiniJackpotBetIncrecmentAmountDict),
                                                                                        new Dictionary<long, double>(MinorJackpotBetIncrecmentAmountDict),
                                                                                        new Dictionary<long, double>(MajorJackpotBetIncrecmentAmountDict),
                                                                                        new Dictionary<long, double>(GrandJackpotBetIncrecmentAmountDict),
                                                                                        SideExperienceWinPosition.AT_SPIN_START));
            resultSet.AddSideExperienceResultData(new FrenzyProgressiveValuesResultData(MiniJackpotBetIncrecmentAmountDict,
                                                                                        MinorJackpotBetIncrecmentAmountDict,
                                                                                        MajorJackpotBetIncrecmentAmountDict,
                                                                                        GrandJackpotBetIncrecmentAmountDict, SideExperienceWinPosition.AFTER_BONUS_DISPLAY));

            // Without a Frenzy bonus the spin only grows the pots.
            if (bonusResult == null)
                return;
            IBonusResultData bonusResultData = bonusResult.bonusResultData;
            if (bonusResultData == null || bonusResultData.Type != eBonusResultDataType.FRENZY_BONUS_RESULT_DATA)
                return;
            FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType jackpotType = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.REGULAR;
            FortuneFrenzyBonusResultData frenzyBonusResult = (FortuneFrenzyBonusResultData)bonusResultData;

            // The first wheel result whose big wheel prize is MINI, MINOR, MAJOR or GRAND fixes
            // jackpotType and ends the scan. If there is no such prize, the type stays REGULAR,
            // none of the branches below match, and nothing is paid.
            foreach (FortuneFrenzyWheelResultData wheelResult in frenzyBonusResult.WheelResultsList)
            {
                if (wheelResult.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI)
                {
                    jackpotType = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI;
                    break;
                }
                else
                    if (wheelResult.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR)
                {
                    jackpotType = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR;
                    break;
                }
                else
                        if (wheelResult.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR)
                {
                    jackpotType = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR;
                    break;
                }
                else
                            if (wheelResult.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.GRAND)
                {
                    jackpotType = FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.GRAND;
                    break;
                }
            }
            long totalWinAmount = 0;

            if (jackpotType == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINI)
            {
                // The amount is truncated to a whole number and the entry is removed, so the next
                // spin at this bet per line rebuilds the pot from its base. For example, a Mini
                // pot of 4001.92 pays 4001.
                totalWinAmount = (long)MiniJackpotBetIncrecmentAmountDict[BetPerLine];
                MiniJackpotBetIncrecmentAmountDict.Remove(BetPerLine);
            }
            if (jackpotType == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MINOR)
            {
                totalWinAmount = (long)MinorJackpotBetIncrecmentAmountDict[BetPerLine];
                MinorJackpotBetIncrecmentAmountDict.Remove(BetPerLine);
            }
            if (jackpotType == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.MAJOR)
            {
                totalWinAmount = (long)MajorJackpotBetIncrecmentAmountDict[BetPerLine];
                MajorJackpotBetIncrecmentAmountDict.Remove(BetPerLine);
            }
            if (jackpotType == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.GRAND)
            {
                totalWinAmount = (long)GrandJackpotBetIncrecmentAmountDict[BetPerLine];
                GrandJackpotBetIncrecmentAmountDict.Remove(BetPerLine);
            }

            if (totalWinAmount > 0)
            {
                foreach (FortuneFrenzyWheelResultData wheelResult in frenzyBonusResult.WheelResultsList)
                {
                    // Only the first wheel result with the jackpot's type is rewarded. Its reward
                    // is the full amount, while the bonus score grows by the amount in
                    // bet-per-line units with integer division; for example, 4001 at key 10 adds
                    // 400 to the score.
                    if (wheelResult.BigWheelPrize.Type == jackpotType)
                    {
                        bonusResult.bonusScore += (int)(totalWinAmount / BetPerLine);
                        wheelResult.Reward = (int)totalWinAmount;
                        break;
                    }
                }
                // Saves again so that the removed entry is also gone from the stored data, not
                // only from memory.
                saveProgressiveAmount(MiniJackpotBetIncrecmentAmountDict, PRGRESSIVE_MINI_JACKPOT);
                saveProgressiveAmount(MinorJackpotBetIncrecmentAmountDict, PRGRESSIVE_MINOR_JACKPOT);
                saveProgressiveAmount(MajorJackpotBetIncrecmentAmountDict, PRGRESSIVE_MAJOR_JACKPOT);
                saveProgressiveAmount(GrandJackpotBetIncrecmentAmountDict, PRGRESSIVE_GRAND_JACKPOT);
            }
        }


        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {

        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {

        }


        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            // Unlike the per-spin records, this one carries the four per-unit base amounts, and it
            // is handed the maps themselves rather than copies.
            FrenzyProgressiveValuesResultData resultData = new FrenzyProgressiveValuesResultData(MiniJackpotBetIncrecmentAmountDict,
                                                           MinorJackpotBetIncrecmentAmountDict,
                                                           MajorJackpotBetIncrecmentAmountDict,
                                                           GrandJackpotBetIncrecmentAmountDict, SideExperienceWinPosition.AT_SPIN_START);
            resultData.MiniJackpotBaseAmount = MiniBaseAmount;
            resultData.MinorJackpotBaseAmount = MinorBaseAmount;
            resultData.MajorJackpotBaseAmount = MajorBaseAmount;
            resultData.GrandJackpotBaseAmount = GrandBaseAmount;
            resultSet.AddSideExperienceResultData(resultData);
        }

        public void OnAddedFreeSpins(int freeSpins)
        {

        }

        public void OnAddFlyingSackToSpinResult(ISpinResult spinresult)
        {

        }

        public void OnAddBonusToSpinResult(ISpinResult spinresult)
        {

        }

        public void onSpinEnded(ISpinResult spinResult)
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {

        }

        /// <summary>
        /// Each pot grows by bet times its rate. If this bet per line has no entry yet, the pot
        /// instead starts at base times bet per line plus that contribution. With bet 400 and key
        /// 10, a new Mini pot is 400 * 10 + 400 * 0.0048 = 4001.92, and the next spin makes it
        /// 4003.84. All four maps are saved afterwards.
        /// </summary>
        private void increaseProgressiveValues(long bet, long BetPerLine)
        {
            // The rates are floats, so each product is computed in float before widening to
            // double, and contributions carry float rounding.
            double IncreaseAmount = bet * MiniIncrecmentRate;
            if (MiniJackpotBetIncrecmentAmountDict.ContainsKey(BetPerLine))
                MiniJackpotBetIncrecmentAmountDict[BetPerLine] += IncreaseAmount;
            else
                MiniJackpotBetIncrecmentAmountDict.Add(BetPerLine, MiniBaseAmount * BetPerLine + IncreaseAmount);

            IncreaseAmount = bet * MinorIncrecmentRate;
            if (MinorJackpotBetIncrecmentAmountDict.ContainsKey(BetPerLine))
                MinorJackpotBetIncrecmentAmountDict[BetPerLine] += IncreaseAmount;
            else
                MinorJackpotBetIncrecmentAmountDict.Add(BetPerLine, MinorBaseAmount * BetPerLine + IncreaseAmount);

            IncreaseAmount = bet * MajorIncrecmentRate;
            if (MajorJackpotBetIncrecmentAmountDict.ContainsKey(BetPerLine))
                MajorJackpotBetIncrecmentAmountDict[BetPerLine] += IncreaseAmount;
            else
                MajorJackpotBetIncrecmentAmountDict.Add(BetPerLine, MajorBaseAmount * BetPerLine + IncreaseAmount);

            IncreaseAmount = bet * GrandIncrecmentRate;
            if (GrandJackpotBetIncrecmentAmountDict.ContainsKey(BetPerLine))
                GrandJackpotBetIncrecmentAmountDict[BetPerLine] += IncreaseAmount;
            else
                GrandJackpotBetIncrecmentAmountDict.Add(BetPerLine, GrandBaseAmount * BetPerLine + IncreaseAmount);

            saveProgressiveAmount(MiniJackpotBetIncrecmentAmountDict, PRGRESSIVE_MINI_JACKPOT);
            saveProgressiveAmount(MinorJackpotBetIncrecmentAmountDict, PRGRESSIVE_MINOR_JACKPOT);
            saveProgressiveAmount(MajorJackpotBetIncrecmentAmountDict, PRGRESSIVE_MAJOR_JACKPOT);
            saveProgressiveAmount(GrandJackpotBetIncrecmentAmountDict, PRGRESSIVE_GRAND_JACKPOT);
        }

        /// <summary>
        /// Overwrites the whole key every time with a bets array of objects holding bet and
        /// increaseAmount, both written as strings, which is the form loadProgressiveAmount reads
        /// back through str.
        /// </summary>
        private void saveProgressiveAmount(Dictionary<long, double> betsDict, string saveString)
        {
            JSONObject savedAmountJsonObject = new JSONObject();
            JSONObject betsJsonArray = new JSONObject();

            foreach (long bet in betsDict.Keys)
            {
                JSONObject betObject = new JSONObject();
                betObject.AddField("bet", bet.ToString());
                betObject.AddField("increaseAmount", betsDict[bet].ToString());
                betsJsonArray.Add(betObject);
            }
            savedAmountJsonObject.AddField("bets", betsJsonArray);
            PlayerPreferencesWriter.SetString(saveString, savedAmountJsonObject.ToString());
        }

        /// <summary>
        /// Does nothing when the key is missing or the saved object has no bets array. Entries
        /// missing either field are skipped. A bet that fails to parse stays 0 and is dropped by
        /// the bet &gt; 0 check, an amount that fails to parse loads as 0, and for a repeated bet
        /// the first entry wins.
        /// </summary>
        private void loadProgressiveAmount(string loadString, Dictionary<long, double> betsDict)
        {

            if (PlayerPreferencesWriter.HasKey(loadString))
            {
                string savedJsonString = PlayerPreferencesWriter.GetString(loadString);
                JSONObject savedAmountJsonObject = new JSONObject(savedJsonString, false);
                if (savedAmountJsonObject.hasFieldOfType("bets", JSONObject.Type.ARRAY))
                {
                    foreach (JSONObject betObject in savedAmountJsonObject.GetField("bets").list)
                    {
                        if (!betObject.HasFields(new string[] { "bet", "increaseAmount" }))
                            continue;
                        long bet = 0;
                        double increaseAmount = 0;
                        Int64.TryParse(betObject.GetField("bet").str, out bet);
                        Double.TryParse(betObject.GetField("increaseAmount").str, out increaseAmount);
                        if (!betsDict.ContainsKey(bet) && bet > 0)
                        {
                            betsDict.Add(bet, increaseAmount);
                        }
                    }
                }
            }
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }
    }
}
