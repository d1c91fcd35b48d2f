/*
 * Tracks one trail challenge during slot play and turns its progress into milestone rewards. The
 * constructor picks a concrete challenge from the configured type and seeds it with saved
 * progress. Each spin-phase hook (after calculation, after cascade, flying sack end, bonus end and
 * spin end) passes the result to that challenge and then calls updateChallengeProgress. That
 * method compares the new total with the last recorded one, sums the rewards for milestones
 * crossed, adds result data to the result set, saves progress locally and to the server, and
 * credits the player. Pending flags stay set until Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Challenge Manager contains all the challenge logic
    /// </summary>
    public class ChallengeManager : ISideExperience
    {
        #region Constants

        /// <summary>
        /// Inputs to CalculateReward. The bronze, silver and gold percentages add up to 1.0, so the
        /// three milestone rewards together equal a stage's maximum before rounding and the factor.
        /// </summary>
        private const float ADVENTURE_MODE_REWARD_LEVEL_LINEAR_FACTOR = 0.02f;
        private const float ADVENTURE_MODE_REWARD_LEVEL_EXP_FACTOR = 3.0f;
        private const float ADVENTURE_MODE_REWARD_LEVEL_BASE_VALUE = 500.0f;
        private const float ADVENTURE_MODE_BRONZE_CHALLENGE_REWARD_PERCENTAGE = 0.2f;
        private const float ADVENTURE_MODE_SILVER_CHALLENGE_REWARD_PERCENTAGE = 0.3f;
        private const float ADVENTURE_MODE_GOLD_CHALLENGE_REWARD_PERCENTAGE = 0.5f;

        #endregion

        /// <summary>
        /// True when the latest progress update crossed at least one milestone. Cleared only by
        /// Reset.
        /// </summary>
        private bool m_PendingChallengeComplete;

        private long m_challengeWin;
        private string m_machineTag;
        private eChallengeType m_ChallengeType;
        private eChallengeRewardType m_challengeRewardType;

        private ChallengeProgressionData data;
        private IChallenge m_Challenge;
        /// <summary>
        /// The total already processed. Progress is counted only when the challenge's total rises
        /// above this, and milestones are judged against the gap between the two.
        /// </summary>
        private int m_PreviousAccumulated;
        /// <summary>
        /// The reward from the latest update that crossed a milestone. It is replaced rather than
        /// added to, and cleared by Reset.
        /// </summary>
        private long m_PendingReward;
        private IPlayer m_Player;
        private List<ChallengeConstructorData.ChallengeTargetMilestone> m_TargetMilestones;
        private int m_ActiveTargetMilestoneIndex;

        private ChallengeSavedStateController m_ChallengeProgressController;

        private string challengeId;
        private string trailId;
        private ChallengeConstructorData challengeData;
        private float regularStageRewardFactor;

        private ChallengeMangerOdds challengeMangerOdds = new ChallengeMangerOdds();
        
        public ChallengeManager(ChallengeConstructorData challengeData, string machineTag, IPlayer player)
        {
            m_Player = player;
            m_ChallengeProgressController = new ChallengeSavedStateController(null);
            m_machineTag = machineTag;
            // Copies the milestone array into a list, so later code reads this list rather than
            // the array.
            m_TargetMilestones = new List<ChallengeConstructorData.ChallengeTargetMilestone>(challengeData.targetMilestones);
            challengeId = challengeData.id;
            m_challengeWin = challengeData.ChallengeReward;
            m_ChallengeType = challengeData.ChallengeType;
            m_challengeRewardType = challengeData.ChallengeRewardType;
            regularStageRewardFactor = challengeData.regularStageRewardFactor;

            // This local instance is handed to the built-in challenge types. The three types built
            // from challengeData do not get it.
            ChallengeProgressionData data = new ChallengeProgressionData();

            // Picks the concrete challenge from the configured type. Big-win variants differ only
            // by win tier, and the sack variants differ only by sack size.
            switch (challengeData.ChallengeType)
            {
                case eChallengeType.BIG_WIN_CHALLENGE:
                    m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.BIG_WIN, data);
                    break;
                case eChallengeType.MEGA_WIN_CHALLENGE:
                    m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.MEGA_WIN, data);
                    break;
                case eChallengeType.ULTRA_WIN_CHALLENGE:
                    m_Challenge = new BigWinChallenge(challengeData.target, BIG_WIN_TYPE.ULTRA_WIN, data);
                    break;
                case eChallengeType.BONUS_SCORE_CHALLENGE:
                    m_Challenge = new BonusScoreChallenge(challengeData.target, data);
                    break;
                case eChallengeType.GENIE_CHALLENGE:
                    m_Challenge = new GenieChallenge(challengeData.target, data);
                    break;
                case eChallengeType.FLYING_SACK_CHALLENGE:
                    m_Challenge = new FlyingSackChallenge(SackWinType.SMALL, challengeData.target, data);
                    break;
                case eChallengeType.FLYING_DIAMOND_CHALLENGE:
                    m_Challenge = new FlyingSackChallenge(SackWinType.BIG, challengeData.target, data);
                    break;
                case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
                    m_Challenge = new SymbolCollectionChallenge(challengeData);
                    break;
				case eChallengeType.WINNING_SPINS_CHALLENGE:
                    m_Challenge = new WinningSpinsChallenge(challengeData);
                    break;
                case eChallengeType.WIN_WITH_WILD_CHALLENGE:
                    m_Challenge = new WinWithWildChallenge(challengeData);
                    break;
                case eChallengeType.WINNING_STREAKS_CHALLENGE:
                    m_Challenge = new WinningStreaksChallenge(challengeData);
                    break;
                default:
                    break;
            }

            // Starts both the challenge and the previous total at the saved value. As a result,
            // progress made before this session earns no reward again.
            m_Challenge.accumulated = challengeData.accumulated;
            m_PreviousAccumulated = challengeData.accumulated;
            trailId = challengeData.lobbyTag;
            this.challengeData = challengeData;
            updateChallengeReportId();
        }

        #region Properties
        public bool IsChallengeComplete
        {
            get { return m_PendingChallengeComplete; }
        }

        public long ChallengeReward
        {
            get { return m_challengeWin; }
        }

        public bool ShouldRecalculateBigWinsAfterCalculation(ResultSet resultSet)
        {
            return false;
        }

        /// <summary>
        /// Sets the analytics challenge id, with a suffix for the next milestone not yet reached.
        /// For example, with id "c1", targets 10, 20 and 30 and a total of 15, the first unreached
        /// target is at index 1, so "c1_2" is sent. Once all targets are reached, plain "c1" is
        /// sent.
        /// </summary>
        private void updateChallengeReportId()
        {
            string challengeIdToReport = challengeId;
            int nextMilestoneTarget = -1;
            for (int i = 0; i < challengeData.targetMilestones.Length; i++)
            {
                if (m_Challenge.accumulated < challengeData.targetMilestones[i].target)
                {
                    nextMilestoneTarget = i;
                    break;
                }
            }

            if (nextMilestoneTarget >= 0)
            {
                challengeIdToReport += "_" + (nextMilestoneTarget + 1).ToString();
            }
            AnalyticsManager.sharedManager().setSharedParameter("challenge_id", challengeIdToReport);
        }
        #endregion 

        public void ModifyWinningSymbolsCombinationWinsAfterCalculation(List<WinningSymbolsCombination> lineWins, List<WinningSymbolsCombination> specialWins)
        {
        }

        public void handleSpinResult(ISpinResult result)
        {
        }

        public bool shouldRewardScatter(ResultSet resultSet)
        {
            return false;
        }

        public void onGambleEnd(long gambleWin, long gambleBet)
        {
            
        }

        public void handleResultSet(ResultSet result)
        {
        }

        /// <summary>
        /// Writes the total both to the player's trail data and to the saved-state controller,
        /// together with the challenge's completion flag.
        /// </summary>
        public void saveProgression()
        {
            m_Player.trailData.setTrailChallengeAccumulatedScore(challengeId, trailId, m_Challenge.accumulated);
            m_ChallengeProgressController.SaveChallengeState(challengeId, m_Challenge.IsChallengeComplete, m_Challenge.accumulated);    
        }

        public virtual void sendUpdatePlayerChallengeDataToServer()
        {
            TrailData.sendUpdatePlayerChallengeDataToServer(m_Player, challengeId, trailId, m_Challenge.accumulated);
        }

        public void OnBeforeResultSetOddsGeneration()
        {
        }

        /// <summary>
        /// Mirrors the pending flag, so an experience can complete only after an update that
        /// crossed a milestone and before Reset.
        /// </summary>
        public bool canCompleteExperience()
        {
            return m_PendingChallengeComplete;
        }

        public bool canCompleteExperienceInCascade()
        {
            return true;
        }

        /// <summary>
        /// This method is not in use in this case,
        /// since the challenge completion is manual
        /// </summary>
        /// <returns></returns>
        public long getReward()
        {
            return 0;
        }

        public void SetOddsData(List<OddsData> oddsData)
        {
        }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds, bool inFreeSpins, long betInCoins, int currentFreeSpins)
        {

        }
        
        /// <summary>
        /// Clears the pending reward and completion flag, but does not clear the accumulated
        /// totals.
        /// </summary>
        public void Reset()
        {
            m_PendingReward = 0L;
            m_PendingChallengeComplete = false;
        }

        /// <summary>
        /// The challenge handles the calculated spin first and then the result set. Only after that
        /// is the progress compared, so the update sees both contributions.
        /// </summary>
        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet, long totalBetWithFeatureTax)
        {
            m_Challenge.handleSpinAfterCalculation(resultSet, spentTotalBet, stickyWilds, winAmount, totalBet);
            m_Challenge.handleResultSet(resultSet);

            updateChallengeProgress(resultSet);
        }

        /// <summary>
        /// Does nothing unless the total grew, so repeated calls in one spin do not add duplicate
        /// result data or rewards.
        /// </summary>
        void updateChallengeProgress(ResultSet resultSet)
        {
            //Add by how much the challenge grew
            if (m_PreviousAccumulated < m_Challenge.accumulated)
            {
                bool completedMilestone = false;
                long reward = 0;
                int currentMilestoneCompleted = 0;
                // Any milestone whose target lies in the range above the previous total and up to
                // the current total counts. For example, with targets 10, 20 and 30, a previous
                // total of 8 and a current total of 22, milestones 0 and 1 both pay, and
                // currentMilestoneCompleted ends at 20, the last one crossed.
                for (int i = 0; i < m_TargetMilestones.Count; i++)
                {
                    if (m_TargetMilestones[i].target <= m_Challenge.accumulated && m_PreviousAccumulated < m_TargetMilestones[i].target)
                    {
                        completedMilestone = true;
                        // Passes the milestone's reward field as the stage index of
                        // CalculateReward.
                        reward += CalculateReward(m_TargetMilestones[i].reward, i, m_Player,regularStageRewardFactor);
                        currentMilestoneCompleted = m_TargetMilestones[i].target;
                    }
                }

                m_PendingReward = reward;
                resultSet.AddSideExperienceResultData(new ChallengeResultData(completedMilestone, m_ChallengeType, m_PendingReward, m_Challenge.accumulated, currentMilestoneCompleted));
                m_PreviousAccumulated = m_Challenge.accumulated;
                // Updated on every growth, so growth without a milestone clears the flag set by an
                // earlier update.
                m_PendingChallengeComplete = completedMilestone;
                saveProgression();
                sendUpdatePlayerChallengeDataToServer();
                if (completedMilestone)
                {
                    m_Player.addBalance(m_PendingReward);
                    int milestoneNumber = 0;
                    // Maps the crossed target back to its index for analytics. With duplicate
                    // targets, the last matching index wins. If several milestones were crossed at
                    // once, only the highest one is reported, while the reward covers all of them.
                    for (int i = 0; i < m_TargetMilestones.Count; i++)
                    {
                        if (m_TargetMilestones[i].target == currentMilestoneCompleted)
                        {
                            milestoneNumber = i;
                        }
                    }

                    AnalyticsManager.sharedManager().ReportSpin(m_PendingReward,1,0L,"N/A","challenge_complete","N/A",0L);
                    AnalyticsManager.sharedManager().reportEventWithStandardParameters("TRAIL_CHALLENGE_COMPLETE", new Dictionary<string, string> {
                        {"CHALLENGE_COMPLETED"            , challengeId},
                        {"CHALLENGE_MILESTONE_COMPLETED"  , milestoneNumber.ToString()},
                        {"CHALLENGE_MILESTONE_REWARD"     , m_PendingReward.ToString()},
                    });
                }
                updateChallengeReportId();
            }
        }

        /// <summary>
        /// The reward grows with player level through a cube of a log curve, and linearly with the
        /// stage. For example, at level 0 the multiplier is (ln 1 + 1)^3 = 1. With stage 1 the
        /// maximum is 500 × 1 × (9×2+6) = 12000. For milestone index 2 (0.5) that gives 6000, which
        /// stays 6000 after rounding, and a factor of 1.5 returns 9000. A milestone index above 2
        /// keeps the percentage at 0 and returns 0.
        /// </summary>
        public static long CalculateReward(int stageIndex, int milestone_index, IPlayer player, float calculationRewardFactor)
        {
            float rewardPrecentage = 0.0f;

            switch(milestone_index)
            {
                case 0:
                    rewardPrecentage = ADVENTURE_MODE_BRONZE_CHALLENGE_REWARD_PERCENTAGE;
                    break;
                case 1:
                    rewardPrecentage = ADVENTURE_MODE_SILVER_CHALLENGE_REWARD_PERCENTAGE;
                    break;
                case 2:
                    rewardPrecentage = ADVENTURE_MODE_GOLD_CHALLENGE_REWARD_PERCENTAGE;
                    break;
            }

            float playerLevelMultiplier = Mathf.Pow((Mathf.Log(player.getLevel() * ADVENTURE_MODE_REWARD_LEVEL_LINEAR_FACTOR + 1f) + 1f), ADVENTURE_MODE_REWARD_LEVEL_EXP_FACTOR);

            float challenge_stage_max_reward = ADVENTURE_MODE_REWARD_LEVEL_BASE_VALUE * playerLevelMultiplier * ((9 * (stageIndex + 1)) + 6);

            float challenge_milestone_reward = challenge_stage_max_reward * rewardPrecentage;

            // Truncates down to a multiple of 100 before the factor is applied, so the final value
            // need not be a multiple of 100.
            long rewardFullyRoundedDown = ((long) (challenge_milestone_reward / 100f)) * 100;

            return (long) (rewardFullyRoundedDown * calculationRewardFactor);
        }

        /// <summary>
        /// Modify odds data when creating result set
        /// This will be applied to the virtual odds used for
        /// challenge client side win expectation only
        /// </summary>
        /// <param name="oddsData"></param>
        /// <param name="inFreeSpins"></param>
        public void ModifyOddsData(List<OddsData> oddsData, bool inFreeSpins = false)
        {
        }

        public bool hasFollowUpSpin()
        {
            return false;
        }

        /// <summary>
        /// Lets the challenge count cascaded symbols, then applies the same progress update as a
        /// normal spin.
        /// </summary>
        public void ModifyResultSetAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols)
        {
            m_Challenge.HandleSpinResultAfterCascade(resultSet, cascadedSymbols);

            updateChallengeProgress(resultSet);
        }

        public void addSideExperienceInitialData(ResultSet resultSet)
        {
        }

        public int GetAdditionalFreeSpins()
        {
            return 0;
        }

        public void OnAddedFreeSpins(int freeSpins)
        {
        }

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return challengeMangerOdds;
        }

        /// <summary>
        /// The flying sack, bonus end and spin end hooks each call a matching challenge handler and
        /// then update progress from the spin's result set.
        /// </summary>
        public void OnAddFlyingSackToSpinResult(ISpinResult spinResult)
        {
            m_Challenge.handleSpinResultOnFlyingSackEnd(spinResult);

            updateChallengeProgress(spinResult.resultSet);
        }

        public void OnAddBonusToSpinResult(ISpinResult spinResult)
        {
            m_Challenge.handleSpinResultOnBonusEnd(spinResult);
            
            updateChallengeProgress(spinResult.resultSet);
        }

        public void onSpinEnded(ISpinResult spinResult)
        {
            m_Challenge.handleSpinResult(spinResult);

            updateChallengeProgress(spinResult.resultSet);
        }

        public void ModifyResultBeforeCascadeCalculation(ResultSet resultSet, long betInCoins, List<ResultSymbolData> cascadedSymbols)
        {
        }

        public bool shouldChangeBet(long bet, FOLLOW_UP_SPIN_TYPE followUpSpinType)
        {
            return false;
        }

        public long getNewBet(long bet)
        {
            return 0;
        }
    }

    /// <summary>
    /// Serializable progress record that is handed to the built-in challenge types at construction.
    /// </summary>
    [Serializable]
    public class ChallengeProgressionData
    {
        public bool isChallengeComplete;
        public OddsData.SYMBOLS symbolToCollect;
        public int target;
        public int accumulated;
    }

    /// <summary>
    /// Odds parser that carries no data. Parse ignores its input, and the identifier is null. Only
    /// the name and the data type identify it.
    /// </summary>
    public class ChallengeMangerOdds : ISideExperienceOdds,ISideExperienceOddsDebug
    {
        public ChallengeMangerOdds()
        {
        }

        public void Parse(JSONObject jsonObject)
        {
        }

        public string getOddsUniqueName()
        {
            return SideExperienceDataType.CHALLENGE_MANAGER.ToString();
        }

        public SideExperienceDataType getDataType()
        {
            return SideExperienceDataType.CHALLENGE_MANAGER;
        }

        public string getOddsIdentifier()
        {
            return null;
        }
    }
}
