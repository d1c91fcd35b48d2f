/*
 * Challenge win screen. Create takes the win, the challenge data and two close callbacks. It can
 * lock machine play, set up a leaderboard with a connect callback, and expose a balance refresh
 * action.
 */
using System;

namespace MelriRia
{
    public interface IChallengeWinScreen
    {
        Action onBalanceRefresh { get; set; }
        void Create(ChallengeWin win, ChallengeConstructorData data, Action onClose, Action onCloseExit);
        void lockMachinePlay();
        void setupLeaderboardForWinScreen(ChallengeConstructorData m_ChallengeConstructorData, Player m_player, Action onFBConnect);
    }
}
