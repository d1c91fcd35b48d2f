/*
 * Runs a board-game side feature on top of the spins. ModifyResultSetBeforeCalculation may turn
 * one random cell into the configured dice symbol and records whether the spin is a free spin.
 * ModifyResultSetAfterCalculation then looks for that dice, rolls 1 to 6, walks the bunny around a
 * circular board through moveSteps, adds the moves as result data and adds their rewards to
 * m_Reward. The board and bunny position are loaded from player preferences in the constructor and
 * written back after each roll. m_Reward grows across rolls until Reset clears it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class BunnyHopSideExperience : ISideExperience
    {
        private BunnyHopSideExperienceConfiguration m_Configuration;
        private BunnyHopSideExperienceBoard m_Board;

        /// <summary>
        /// Index of the bunny's cell. moveSteps wraps it by the board size, and readPrevGameSession
        /// restores it from the saved session.
        /// </summary>
        private int m_BunnyPosition;
        /// <summary>
        /// Percent chance of placing a dice, compared with a roll of 0 to 99.
        /// </summary>
        private int m_OddsForDice;
        /// <summary>
        /// Sum of the rewards from all rolls since the last Reset. A roll adds to it and never
        /// clears it.
        /// </summary>
        private long m_Reward;
        private bool m_InFreeSpins;
        /// <summary>
        /// Replaced by the constructor argument. totalBet is divided by it to get the per-line bet
        /// that the reward multipliers scale.
        /// </summary>
        private int m_NumOfLines = 25;

        /// <summary>
        /// Reused for every roll: it is cleared before the roll and then handed, as the same list
        /// object, to that spin's result data.
        /// </summary>
        private List<BunnyHopSideExperienceMove> bunnyMoves = new List<BunnyHopSideExperienceMove>();

        /// <summary>
        /// Player-preference key and JSON field names for the saved session. Saving and reading
        /// must use the same names.
        /// </summary>
        private string BUNNY_HOP_GAME_SESSION_KEY = "bunnyHopGameSession";
        private string BUNNY_POSITION_KEY = "bunny_position";
        private string BUNNY_BOARD_KEY = "board";

        public BunnyHopSideExperience(BunnyHopSideExperienceConfiguration configuration, int numOfLines)
        {
            m_Configuration = configuration;
            m_NumOfLines = numOfLines;
            m_Board = new BunnyHopSideExperienceBoard(configuration.boardSize, configuration.bunnyHopCellPopulateOdds);
            // The board is shuffled before the saved session is read, so the stored cells are
            // written over the fresh layout.
            m_Board.ShuffleBoard();
            m_OddsForDice = configuration.diceSymbolOdds;

            readPrevGameSession();
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0L;
        }

        public bool canCompleteExperience()
        {
            // Any accumulated reward, from this roll or earlier ones since Reset, counts as
            // completing the experience.
            return m_Reward > 0;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        public long getReward()
        {
            return m_Reward;
        }

        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        /// <summary>
        /// Clears only the accumulated reward; the position and board carry on.
        /// </summary>
        public void Reset()
        {
            m_Reward = 0L;
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {
            // Integer Range excludes the upper bound, so rand is 0 to 99. With m_OddsForDice at
            // 10, the dice appears when rand is 0 to 10, which is 11 chances in 100.
            int rand = UnityEngine.Random.Range(0, 100);
            // Kept for the after-calculation step, which stores it in the roll's result data.
            m_InFreeSpins = inFreeSpins;

            if (m_OddsForDice >= rand)
            {
                List<ResultSymbolData> resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
                ResultSymbolData diceSymbol = resultSymbols[UnityEngine.Random.Range(0, resultSymbols.Count - 1)];

                diceSymbol.itemIdentifier = m_Configuration.diceSymbol.ToString();
                diceSymbol.symbolIdentifier = (int)m_Configuration.diceSymbol;
            }
        }

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            List<ResultSymbolData> resultSymbols = resultSet.actualSymbolsArray.getResultSymbolsListWithinDimensions();
            // Find returns only the first dice cell, so a spin yields at most one roll.
            ResultSymbolData diceSymbol = resultSymbols.Find(x => x.symbolIdentifier == (int)m_Configuration.diceSymbol);

            if (diceSymbol != null)
            {
                // totalBet is cast to int before the division. With totalBet 500 and 25 lines, bet
                // is 20, and a coin cell pays 20 times coinPrizeBetMultiplier.
                int bet = (int)totalBet / m_NumOfLines;

                bunnyMoves.Clear();
                // The upper bound is excluded, so the roll is 1 to 6.
                int diceNumber = UnityEngine.Random.Range(1, 7);
                moveSteps(diceNumber, bunnyMoves, BunnyHopSideExperienceMove.eBunnyHopStep.NORMAL, bet);

                // Marks the dice cell and records the moves, the roll and the free-spin flag for
                // the spin's result.
                diceSymbol.AddSideExperienceData(new BunnyHopSideExperienceSymbolData());
                resultSet.AddSideExperienceResultData(new BunnyHopSideExperienceResultData(bunnyMoves, diceNumber, m_InFreeSpins));

                foreach(var move in bunnyMoves)
                {
                    m_Reward += move.Reward;
                }
                // Saved after each roll so the new position and the cleared cells survive a
                // restart.
                saveGameSession();
            }
        }

        /// <summary>
        /// Appends one move, then recurses when the walk crosses the board end or lands on a boost.
        /// For example, with boardSize 20, position 17 and 5 steps, (17+5)%20 is 2. This move
        /// therefore takes 3 steps to cell 0, pays bet times roundBonusBetMultiplier, reshuffles
        /// and records the board, and the recursive call walks the remaining 2 steps to cell 2.
        /// Landing exactly on the end, say from position 18 with 2 steps, stops at 0 and recurses
        /// with 0 steps, adding a zero-step move that resolves cell 0.
        /// </summary>
        private void moveSteps(int steps, List<BunnyHopSideExperienceMove> bunnyMoves, BunnyHopSideExperienceMove.eBunnyHopStep stepType, int bet)
        {
            BunnyHopSideExperienceMove currentMove = new BunnyHopSideExperienceMove();
            currentMove.StepType = stepType;
            bunnyMoves.Add(currentMove);

            if (m_BunnyPosition + steps >= m_Configuration.boardSize)
            {
                currentMove.Steps = steps - (m_BunnyPosition + steps) % m_Configuration.boardSize;
                m_BunnyPosition += currentMove.Steps;
                m_BunnyPosition %= m_Configuration.boardSize;
                currentMove.Reward = bet * m_Configuration.roundBonusBetMultiplier;
                m_Board.ShuffleBoard();
                currentMove.Board = new BunnyHopSideExperienceBoard(m_Board, m_Configuration.bunnyHopCellPopulateOdds);
                moveSteps(steps - currentMove.Steps, bunnyMoves, stepType, bet);
            }
            else
            {
                currentMove.Steps = steps;
                m_BunnyPosition += currentMove.Steps;
                // Only the landed cell's type matters; cells passed over are ignored. Types with
                // no case leave the move's Reward at 0 and its Board null.
                switch (m_Board.getCellType(m_BunnyPosition))
                {
                    case eBunnyHopCellType.SHUFFLE:
                        {
                            m_Board.ShuffleBoard();
                            // The landed shuffle cell is cleared after the shuffle, so the copied
                            // board shows it empty.
                            m_Board.setCellType(m_BunnyPosition, eBunnyHopCellType.NONE);
                            currentMove.Board = new BunnyHopSideExperienceBoard(m_Board, m_Configuration.bunnyHopCellPopulateOdds);
                        }
                        break;
                    case eBunnyHopCellType.BOOST:
                        {
                            // Integer Range, so a boost moves from minBoostSteps up to
                            // maxBoostSteps minus one cells. The boost cell is emptied before the
                            // recursive FAST move, and this move keeps no board copy.
                            steps = UnityEngine.Random.Range(m_Configuration.minBoostSteps, m_Configuration.maxBoostSteps);
                            m_Board.setCellType(m_BunnyPosition, eBunnyHopCellType.NONE);
                            moveSteps(steps, bunnyMoves, BunnyHopSideExperienceMove.eBunnyHopStep.FAST, bet);
                        }
                        break;
                    case eBunnyHopCellType.COIN:
                    case eBunnyHopCellType.MONEY_SACK:
                    case eBunnyHopCellType.BUNNY:
                        {
                            // The reward is read before the cell is cleared. The copied board then
                            // shows the collected cell as empty.
                            currentMove.Reward = getRewardForCellType(m_Board.getCellType(m_BunnyPosition), bet);
                            m_Board.setCellType(m_BunnyPosition, eBunnyHopCellType.NONE);
                            currentMove.Board = new BunnyHopSideExperienceBoard(m_Board, m_Configuration.bunnyHopCellPopulateOdds);
                        }
                        break;
                }
            }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return m_Reward > 0;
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

        /// <summary>
        /// Adds the current board and position, with no moves, as the initial result data.
        /// </summary>
        public void addSideExperienceInitialData(ResultSet resultSet)
        {
            resultSet.AddSideExperienceResultData(new BunnyHopSideExperienceResultData(m_Board, m_BunnyPosition));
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

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return null;
        }

        /// <summary>
        /// Returns the per-line bet times the multiplier for the cell type. Any other type pays 0.
        /// </summary>
        private long getRewardForCellType(eBunnyHopCellType eBunnyHopCellType, int bet)
        {
            long res = 0L;
            switch (eBunnyHopCellType)
            {
                case eBunnyHopCellType.COIN:
                    {
                        res = bet * m_Configuration.coinPrizeBetMultiplier;
                    }
                    break;
                case eBunnyHopCellType.MONEY_SACK:
                    {
                        res = bet * m_Configuration.moneyPrizeBetMultiplier;
                    }
                    break;
                case eBunnyHopCellType.BUNNY:
                    {
                        res = bet * m_Configuration.bunnyPrizeBetMultiplier;
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// The position and cell fields are stored as strings. A position or index that fails to
        /// parse becomes 0, and Enum.Parse throws on a type name the enum does not have.
        /// </summary>
        private void readPrevGameSession()
        {
            if (PlayerPreferencesWriter.HasKey(BUNNY_HOP_GAME_SESSION_KEY))
            {
                string gameSession = PlayerPreferencesWriter.GetString(BUNNY_HOP_GAME_SESSION_KEY);

                JSONObject json = new JSONObject(gameSession);

                if (json.HasField(BUNNY_POSITION_KEY))
                {
                    int.TryParse(json.GetField(BUNNY_POSITION_KEY).str, out m_BunnyPosition);
                }

                if (json.HasField(BUNNY_BOARD_KEY))
                {
                    foreach (JSONObject o in json.GetField(BUNNY_BOARD_KEY).list)
                    {
                        int index = 0;
                        bool playedSuccessfuly = int.TryParse(o.GetField("index").str, out index);
                        eBunnyHopCellType type = (eBunnyHopCellType)Enum.Parse(typeof(eBunnyHopCellType), o.GetField("type").str);
                        m_Board.setCellType(index, type);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the position and every cell as index/type string pairs, the same shape
        /// readPrevGameSession reads back.
        /// </summary>
        private void saveGameSession()
        {
            JSONObject gameSession = new JSONObject();
            gameSession.AddField(BUNNY_POSITION_KEY, m_BunnyPosition.ToString());
            JSONObject boardJsonArray = new JSONObject();
            for (int i = 0; i < m_Board.BoardSize; ++i)
            {
                JSONObject cell = new JSONObject();
                cell.AddField("index", i.ToString());
                cell.AddField("type", m_Board.getCellType(i).ToString());
                boardJsonArray.Add(cell);
            }
            gameSession.AddField(BUNNY_BOARD_KEY, boardJsonArray);

            PlayerPreferencesWriter.SetString(BUNNY_HOP_GAME_SESSION_KEY, gameSession.ToString());
        }
    }

    /// <summary>
    /// One leg of a roll: the Steps walked, NORMAL for the dice roll or FAST after a boost, the
    /// leg's Reward, and a copy of the board when the leg changed it, otherwise null.
    /// </summary>
    public class BunnyHopSideExperienceMove
    {
        public enum eBunnyHopStep { NORMAL, FAST }

        public int Steps;
        public eBunnyHopStep StepType;
        public long Reward;
        public BunnyHopSideExperienceBoard Board;
    }
}
