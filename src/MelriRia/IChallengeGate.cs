/*
 * A gate tied to a challenge index. It is created from untyped data, activated immediately or with
 * an animation and a completion callback, and passes an int to its click handler.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public interface IChallengeGate {
        void Create(object data);
        void SetGateActiveImmediate(bool active);
        void SetGateActiveAnimation(bool active, Action onComplete);
        void SetOnGateUserClick(Action<int> action);
        int GetChallengeIndex();
        bool IsGateActive();
    }
}
