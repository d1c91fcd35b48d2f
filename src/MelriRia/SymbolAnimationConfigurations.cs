/*
 * Per-prefab settings read once by the sprite-animation symbol: interrupt rules and the events
 * that trigger playback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SymbolAnimationConfigurations : MonoBehaviour
    {
        public bool canInterruptAnimation = false;
        public float interruptTimeThreshold = 0.5f;
        public List<SymbolAnimationEvents> SymbolAnimationEventsList = new List<SymbolAnimationEvents>();
    }
}
