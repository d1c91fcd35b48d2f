/*
 * A challenge node in a chapter view. Create sets its title and progress. The node can be made
 * active at once or through an animation that ends in a callback. Two ways set the click handler,
 * both taking the node itself. It reports its challenge ids, its active id, the ids it requires,
 * whether it is active, and its title.
 */
using System;

namespace MelriRia
{
    public interface IChallengeNode {
        void Create(string challenge_title, int progress);
        void SetChallengeActiveImmediate(bool active);
        void SetChallengeActiveAnimation(bool active, Action onComplete);
        void SetOnChallengeUserClick(Action<IChallengeNode> action);
        Action<IChallengeNode> OnClick { set; }
        UnityEngine.GameObject gameObject { get; }
        string[] GetChallengeIds();
        string GetActiveChallengeId();
        string[] GetRequiredChallengeIds();
        bool IsChallengeActive();
        string GetNodeTitle();
    }
}
