/*
 * Serializable data for a trail of chapters and challenges. Each chapter holds the bronze, silver
 * and gold medal counts it needs, a completion flag hidden from the Inspector, and a lock flag
 * that starts true.
 */
using UnityEngine;
namespace MelriRia{
    [System.Serializable]
    public class BonanzaTrailData{
        public BonanzaChapterData[] chapters;
        public BonanzaChallengeData[] challengs;
    }

    [System.Serializable]
    public class BonanzaChapterData{
        public int requiredBronzeMedals = 0;
        public int requiredSilverMedals = 0;
        public int requiredGoldMedals = 0;
        [HideInInspector]
        public bool complete = false;
        public bool locked = true;
    }
}
