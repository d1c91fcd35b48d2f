/*
 * Fills a challenge screen with text, progress against a goal, a reward type and an int callback.
 */
using System;

namespace MelriRia
{
    public interface IChallengeNodeScreen {
        void Create(string title, string goalInfo, string goalNumber, string challengeNumber, int progress, int progressGoal, int rewardType, Action<int> action);
    }
}
