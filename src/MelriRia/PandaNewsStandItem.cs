/*
 * Stands for a swipeable page that the swipe logic may skip past unless lockOnSwipe is set.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaNewsStandItem : MonoBehaviour, ISwipeableAnimationObject
    {
        public SpriteRenderer sprite;
        
        public bool lockOnSwipe { get; set; }
        
        private void Awake()
        {
            lockOnSwipe = false;
        }
        
        public bool canBeSkipped()
        {
            return !lockOnSwipe;
        }
    }
}
