/*
 * Builds challenge wins for the spin presentation from a spin's challenge result data at each win
 * position. getExperienceWinForPosition decides whether the given position shows a win for the
 * challenge type, and the two public wrappers call it for the before-line and after-line
 * positions. Completed rewards are held in pending fields across calls while free spins are
 * counted down at each BEFORE_SPIN_END call. The completion screen's win is built only on a spin
 * with no free spins left, no respin and no further cascade, after which the pending fields are
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
    public class ChallengeDirector : ISideExperienceDirector
    {
        private int currentFreeSpinsSum = 0;
        private int currentFreeSpinsLeft = 0;

        /// <summary>
        /// The pending values survive between calls and are cleared only after a last-free-spin win
        /// is built, so rewards from several completions add up.
        /// </summary>
        private long m_PendingReward = 0;
        private int m_PendingTarget = 0;
        private int m_PendingAccumulated = 0;
        private bool m_PendingScreenDisplay = false;
        /// <summary>
        /// Free spins still to play, counted at BEFORE_SPIN_END calls.
        /// </summary>
        private int m_FreeSpinsCount = 0;

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            List<IChallengeSymbolData> symbols = new List<IChallengeSymbolData>();
            
            // Challenge symbols are collected only after lines are shown; at other positions the
            // win carries an empty symbol list.
            if(winPosition == SideExperienceWinPosition.AFTER_LINE_DISPLAY)
            {
                var resultSymbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
                
                foreach(var resultSymbolData in resultSymbolsList)
                {
                    foreach(var sideExperienceSymbolData in resultSymbolData.sideExperiences)
                    {
                        if(sideExperienceSymbolData.type == SideExperienceDataType.CHALLENGE_EXPERIENCE)
                        {
                            symbols.Add((IChallengeSymbolData)sideExperienceSymbolData);
                        }
                    }
                }
            }

            ChallengeResultData challengeResult = null;

            // Only the first challenge entry in the result set is used.
            foreach (var resultData in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (resultData.type == SideExperienceDataType.CHALLENGE_EXPERIENCE)
                {
                    challengeResult = (ChallengeResultData)resultData;
                    break;
                }
            }

            bool include = false;
            bool isChallengeReady = false;

            if (challengeResult != null)
            {
	            isChallengeReady  = challengeResult.IsChallengeComplete;
                // The accumulated count is refreshed at every position where challenge data
                // exists, including positions that end up returning null.
                m_PendingAccumulated = challengeResult.accumulated;

                // The switches below choose where each type shows progress. Symbol collection,
                // flying sack, flying diamond, winning spins, winning streaks and wild wins show
                // after lines. Big, mega and ultra wins show after the big-win display.
                if (winPosition == SideExperienceWinPosition.AFTER_LINE_DISPLAY)
                {
                    switch (challengeResult.challengeType)
                    {
                        case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
                        {
                            include = true;
                            break;
                        }
                    }
                }

                if (winPosition == SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY)
                {
                    switch (challengeResult.challengeType)
                    {
                        case eChallengeType.BIG_WIN_CHALLENGE:
                        case eChallengeType.MEGA_WIN_CHALLENGE:
                        case eChallengeType.ULTRA_WIN_CHALLENGE:
                        {
                            include = true;
                            break;
                        }
                    }
                }

                if(winPosition == SideExperienceWinPosition.AFTER_LINE_DISPLAY)
                {
                    switch(challengeResult.challengeType)
                    {
                        case eChallengeType.FLYING_SACK_CHALLENGE:
                        case eChallengeType.FLYING_DIAMOND_CHALLENGE:
                        case eChallengeType.WINNING_SPINS_CHALLENGE:
                        case eChallengeType.WINNING_STREAKS_CHALLENGE:
                        case eChallengeType.WIN_WITH_WILD_CHALLENGE:
                        {
                            include = true;
                            break;
                        }
                    }
                }
            }

            bool isLastFreeSpin = false;

            if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
            {
                // One free spin is used up per BEFORE_SPIN_END call before any free spins awarded
                // by this spin are added. For example, a count of 3 on a spin awarding 5 becomes 2
                // + 5 = 7.
                if (0 < m_FreeSpinsCount)
                {
                    m_FreeSpinsCount--;
                }

                // add free spins counter
                m_FreeSpinsCount += spinResult.freeSpins;


                // if already in progress.. add reward
                if (challengeResult != null && challengeResult.IsChallengeComplete)
                {
                    // Rewards accumulate, so two completions before the screen is shown give one
                    // combined reward. The target recorded is the one from the latest completion.
                    m_PendingReward += challengeResult.reward;
                    m_PendingScreenDisplay = true;
                    m_PendingTarget = challengeResult.target;
                }

                // if screen is queued to be displayed..
                if (m_PendingScreenDisplay)
                {
                    isLastFreeSpin = true;
                    include = true;

                    // if a cascade happened and has cascade.. forget it..
                    if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
                    {
                        // The cast relies on the CASCADE result type. While more cascades follow,
                        // null is returned at once and the pending screen waits for a later call.
                        CascadingSpinResult cascadingResult = (CascadingSpinResult)spinResult;
                        if (cascadingResult.hasCascade)
                        {
                            include = false;
                            isLastFreeSpin = false;
                            return null;
                        }
                    }


                    // With free spins left or a respin coming, no win is returned now and the
                    // pending state is kept for a later spin.
                    if (0 < m_FreeSpinsCount || spinResult.hasRespin)
                    {
                        include = false;
                        isLastFreeSpin = false;
                    }
                }
            }

            if (include)
            {
                ChallengeWin win = null;
                if (0 < symbols.Count)
                {

                    win = new ChallengeWin(symbols,
                                    m_PendingAccumulated,
                                    m_PendingReward,
                                    m_PendingTarget,
                                    isChallengeReady,
                                    isLastFreeSpin);
                }
                else
                {
                    win = new ChallengeWin(new List<IChallengeSymbolData>(),
                                    m_PendingAccumulated,
                                    m_PendingReward,
                                    m_PendingTarget,
                                    isChallengeReady,
                                    isLastFreeSpin);
                }

                // Pending state is cleared only once the completion screen's win is built, so the
                // next challenge starts from zero reward, target and count.
                if (isLastFreeSpin)
                {
                    m_PendingTarget = 0;
                    m_PendingReward = 0;
                    m_PendingAccumulated = 0;
                    m_PendingScreenDisplay = false;
                }

                return win;
            }

            return null;
        }

        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // At this position no branch sets include, so the call returns null. It still
            // refreshes the pending accumulated count when challenge data exists.
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return getExperienceWinForPosition(spinResult, SideExperienceWinPosition.AFTER_LINE_DISPLAY);
        }
        
    }
}
