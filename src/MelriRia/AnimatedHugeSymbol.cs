/*
 * Animates a symbol larger than one cell splitting into the regular symbols beneath it. The symbol
 * registers each underlying symbol here and asks for a coroutine on scatter display. The coroutine
 * shrinks this sprite while growing the underlying ones, then reports the split through the
 * callback. Only one coroutine is ever handed out per component, because the latch is never
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(tk2dSprite))]
    public class AnimatedHugeSymbol : MonoBehaviour, IAnimatedSymbol
    {
        //private variables
        private bool willAnimate = false;
        private bool playHugeSymbolSound = true;

        private List<Symbol> _underlyingSymbols = new List<Symbol>();

        private tk2dSprite spriteToAnimate;
        private string resourceRequestString;

        /// Properties ///
        public GameObject AnimationGameObject{ get; set; }
        
        public Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }

        public List<Symbol> underlyingSymbols
        {
            get {   return _underlyingSymbols;  }
        }

        public void setResourceRequestString(string resourceString)
        {
            resourceRequestString = resourceString;
        }

        public void addUnderlyingSymbol(Symbol symbol)
        {
            _underlyingSymbols.Add(symbol);
        }

        void Start()
        {
            // Caches the sprite that hugeSymbolAnimation shrinks, so the coroutine must not run
            // before Start.
            spriteToAnimate = GetComponent<tk2dSprite>();
        }

        //Called my symbol to retrieve the animation coroutine 
        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber, bool soundsShouldPlay = true)
        {
            // The reel number is dropped; both overloads share one path.
            return getAnimationForEvent(animationEvent, soundsShouldPlay);
        }    

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundsShouldPlay = true)
        {
            if (willAnimate)
                return null;
            if (animationEvent == SymbolAnimationEvents.ON_SCATTER_DISPLAY)
            {
                willAnimate = true;
                playHugeSymbolSound = soundsShouldPlay;
                // The latch and sound choice are set here, eagerly, though the iterator body only
                // runs once the caller starts it.
                return hugeSymbolAnimation();
            }
            return null;
        }

        IEnumerator hugeSymbolAnimation()
        {
            if (playHugeSymbolSound)
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("hugesymbol_sound", resourceRequestString));
            GoTweenFlow tweenFlow = new GoTweenFlow();
            //Tween the beginning of the animation
            tweenFlow.insert(0f, tweenSymbolScale(spriteToAnimate.gameObject, 0f, 0.5f, GoEaseType.BackIn));
            //Tween the symbols that replace the big symbol after the first part of the animation
            foreach (Symbol symbol in _underlyingSymbols)
            {
                // The second phase starts at 0.5 seconds, just as the shrink ends, so each
                // underlying symbol grows from zero to full size and the whole flow lasts one
                // second.
                tweenFlow.insert(0.5f, tweenSymbolScale(symbol.sprite.gameObject, 1f, 0.5f, GoEaseType.BackOut));
                //Set the symbol visible after the scale has been set
                symbol.sprite.gameObject.transform.localScale = new Vector3(0f, 0f);
                symbol.sprite.gameObject.SetActive(true);
            }
            //Play the tween flow
            tweenFlow.play();
            //We let the symbol know we've split into the underlying symbols
            tweenFlow.setOnCompleteHandler((AbstractGoTween tween) =>
            {
                if (onAnimatedSymbolSplit != null)
                    onAnimatedSymbolSplit(this);
            });
            tweenFlow.autoRemoveOnComplete = true;
            // Waits one second, the full flow length (0.5 + 0.5), so the caller's coroutine ends
            // about when the split completes.
            yield return new WaitForSeconds(1);
        }

        GoTween tweenSymbolScale(GameObject gameObject, float scaleFactor, float tweenTime, GoEaseType easeType)
        {
            GoTweenConfig scaleTweenConfig = new GoTweenConfig();
            // Absolute target scale, not relative; z stays 1, so only x and y shrink or grow.
            ScaleTweenProperty scaleSymbolProperty = new ScaleTweenProperty(new Vector3(scaleFactor, scaleFactor, 1), false);
            scaleTweenConfig.addTweenProperty(scaleSymbolProperty);
            scaleTweenConfig.setEaseType(easeType);
            GoTween scaleTween = new GoTween(gameObject.transform, tweenTime, scaleTweenConfig, (AbstractGoTween tween) => { });
            return scaleTween;
        }
    }
}
