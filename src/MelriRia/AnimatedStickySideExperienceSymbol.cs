/*
 * Plays a sticky side-experience symbol's sprite animation and sound for a fixed set of events,
 * such as line wins or a spin ending during free spins. It keeps no underlying symbols and ignores
 * split callbacks and resource strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


namespace MelriRia
{
    public class AnimatedStickySideExperienceSymbol : MonoBehaviour, IAnimatedSymbol
    {
        public AudioClip symbolSound;
        /// <summary>
        /// Only the overload taking a reel index checks this list.
        /// </summary>
        public SymbolAnimationEvents[] playInEvents = new SymbolAnimationEvents[]
            {
                SymbolAnimationEvents.ON_BEFORE_SPIN_ENDED_DURING_FREESPINS, SymbolAnimationEvents.ON_LINE_DISPLAY_WIN,
                SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY, SymbolAnimationEvents.ON_WINNING_LINE_DRAWING
            };

        /// Properties ///
        public GameObject AnimationGameObject { get; set; }

        public void addUnderlyingSymbol(Symbol symbol)
        {
        }

        public void setResourceRequestString(string resourceString)
        {
        }

        //Called by symbol to retrieve the animation coroutine 
        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
        {
            // This overload yields an empty coroutine rather than null, so a caller that runs it
            // gets nothing played.
            yield break;
        }

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex,
                                                bool soundShouldPlay = true)
        {
            if (Array.Exists(playInEvents, m => m == animationEvent))
                return runStickyAnimation(soundShouldPlay);
            return null;
        }

        public List<Symbol> underlyingSymbols
        {
            get { return null; }
        }

        public Action<IAnimatedSymbol> onAnimatedSymbolSplit
        {
            get { return null; }
            set { }
        }

        private IEnumerator runStickyAnimation(bool soundShouldPlay)
        {
            // Runs only when the coroutine is started, and the animator must sit on this same
            // object.
            tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();

            animator.Play();

            if (soundShouldPlay)
                SoundManager.sharedManager().playEffectAndBlockForInterval(symbolSound, "animatedSymbolSound", 0.5f);

            yield break;
        }
    }
}
