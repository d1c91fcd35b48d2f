/*
 * Serializable settings: an enable flag, a bar-collection target of 10, base and super bonus
 * free-spin counts, and a reward list.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    [Serializable]
    public class HotRoadExperienceConfigutarions
    {
        public bool HasHotRoadExperience = false;

        public int BarCollectionTarget = 10;

        public int BaseBonusFreeSpins = 5;

        public int BaseSuperBonusFreeSpins = 20;

        public RewardFromSymbolSideExperience.RewardProperty[] rewards;

    }
}
