/*
 * A chapter of challenges. It is built from its chapter data, a string-keyed dictionary of
 * challenge data, and a flag saying whether the previous chapter finished. It exposes its
 * challenge nodes, its index and whether it is complete. It can be marked active or complete
 * immediately, or through an animation that ends in a callback. Its click handler receives both
 * the chapter and the clicked node.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public interface IChapter {
        void Create(bool lastChapterComplete, BonanzaChapterData data, Dictionary<string, BonanzaChallengeData> challenge_data);
        IChallengeNode[] GetChallengeNodes();
        void SetChapterCompleteImmediate();
        void SetChapterCompleteAnimation(Action onComplete);
        void SetChapterActiveImmediate();
        void SetChapterActiveAnimation(Action onComplete);
        Action<IChapter, IChallengeNode> OnChallengeClick { set; }
        int GetChapterIndex();
        bool isChapterComplete();
    }
}
