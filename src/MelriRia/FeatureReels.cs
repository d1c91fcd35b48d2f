/*
 * A serializable record holding a tag, a free spin count and a list of symbol names.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    [Serializable]
    public struct FeatureReels {
        public string fetuareReelsTag;
        public int freeSpins;
        public List<string> symbolsToWild;
    } 
}
