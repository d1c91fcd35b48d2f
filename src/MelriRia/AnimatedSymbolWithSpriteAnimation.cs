/*
 * Lazily loads and plays a sprite-animation prefab in place of a symbol's static sprite. The first
 * animation request builds a child from a prefab named after the first underlying symbol's sprite
 * and hides this object's mesh. That request may also read interrupt settings and the triggering
 * events from a SymbolAnimationConfigurations on the prefab. Each later matching request returns a
 * coroutine that hides the underlying sprites, starts or restarts the animator, plays the optional
 * sound and sets the clip to play once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    public class AnimatedSymbolWithSpriteAnimation : MonoBehaviour, IAnimatedSymbol
    {
        private GameObject _animationObj;
        /// <summary>
        /// Set before the prefab load, so a failed load is not retried and every later request
        /// returns null.
        /// </summary>
        private bool wasInstantiated = false;
        private List<Symbol> _underlyingSymbols = new List<Symbol>();
        private string _resourceRequestString = string.Empty;
        private SymbolAnimationConfigurations symbolAnimationConfigurations;

        /// <summary>
        /// Defaults used when the prefab carries no SymbolAnimationConfigurations; otherwise its
        /// values overwrite these on first use.
        /// </summary>
        public bool canInterruptAnimation = false;
        public float interruptTimeThreshold = 0.5f;

        /// Properties ///
        public GameObject AnimationGameObject { get; set; }

        public Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }

        public List<Symbol> underlyingSymbols
        {
            get { return _underlyingSymbols; }
        }

        void Start()
        {
        }

        //We defer the instantiation of the anmated symbol
        //object only when we need it
        //This way we get past the instantiation of all the symbols with animations
        //without adding them to the scene
        private void Instantiate()
        {
            if (!wasInstantiated)
            {
                // The mesh is hidden even when the prefab then fails to load.
                MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                    meshRenderer.enabled = false;
                wasInstantiated = true;
                // At least one underlying symbol must already be registered. A graphics-node
                // sprite named cherry, for example, loads cherry_symbol_spriteAnimationPrefab.
                string spriteName = _underlyingSymbols[0].GetGraphicsNodeSpriteName();
                string transformedSpriteName = spriteName + "_symbol_spriteAnimationPrefab";
                GameObject animationPrefab = ResourceManager.sharedManager.LoadPrefab(transformedSpriteName,
                                                                                      _resourceRequestString);
                if (animationPrefab != null)
                {
                    // The argument makes this resolve to the engine's Instantiate(Object), not
                    // this class's parameterless Instantiate.
                    _animationObj = (GameObject) Instantiate(animationPrefab);
                    _animationObj.transform.parent = gameObject.transform;
                    // Placed at the parent's origin, offset by -0.1 on z, with no rotation.
                    _animationObj.transform.localPosition = new Vector3(0, 0, -0.1f);
                    _animationObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    tk2dSpriteAnimator animator = _animationObj.GetComponent<tk2dSpriteAnimator>();
                    symbolAnimationConfigurations = _animationObj.GetComponent<SymbolAnimationConfigurations>();
                    if (symbolAnimationConfigurations != null)
                    {
                        canInterruptAnimation = symbolAnimationConfigurations.canInterruptAnimation;
                        interruptTimeThreshold = symbolAnimationConfigurations.interruptTimeThreshold;
                    }
                    // The coroutine starts playback, so the animator must not start on its own
                    // when instantiated.
                    animator.playAutomatically = false;
                }
            }
        }

        void Update()
        {
        }

        public void addUnderlyingSymbol(Symbol symbol)
        {
            _underlyingSymbols.Add(symbol);
        }

        public void setResourceRequestString(string resourceString)
        {
            _resourceRequestString = resourceString;
        }

        //Called by symbol to retrieve the animation coroutine 

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true)
        {
            // Treated as reel 0, which lets the sound play.
            return getAnimationForEvent(animationEvent, 0, soundShouldPlay);
        }

        public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelNumber,
                                                bool soundShouldPlay = true)
        {
            //Dont' forget to instantiate the animation object!
            Instantiate();

            if (_animationObj == null)
            {
                return null;
            }

            IEnumerator animationCoroutine = null;

            // The prefab's configuration decides the events when present; otherwise only
            // winning-line drawing and special win display animate.
            if (symbolAnimationConfigurations != null)
            {
                if (symbolAnimationConfigurations.SymbolAnimationEventsList.Contains(animationEvent))
                {
                    animationCoroutine = spriteAnimationCoroutine(reelNumber, soundShouldPlay);
                }
            }
            else
            {
                if (animationEvent == SymbolAnimationEvents.ON_WINNING_LINE_DRAWING ||
                    animationEvent == SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)
                {
                    animationCoroutine = spriteAnimationCoroutine(reelNumber, soundShouldPlay);
                }
            }

            return animationCoroutine;
        }

        /// <summary>
        /// Runs only once the caller starts it; each request builds a fresh coroutine on the same
        /// animator.
        /// </summary>
        IEnumerator spriteAnimationCoroutine(int reelNumber, bool soundShouldPlay)
        {
            //The symbol has a sprite animation, so we will activate the sprite animation object
            foreach (Symbol symbol in _underlyingSymbols)
            {
                //Disable the sprite of the symbol
                symbol.sprite.gameObject.SetActive(false);
            }

            //the sprite animation object
            tk2dSpriteAnimator animator = _animationObj.GetComponent<tk2dSpriteAnimator>();

            // Restarts only a running clip already past the threshold. With a threshold of 0.5, a
            // clip at 0.7 seconds is stopped and reset, while one at 0.3 is left to Play.
            if (animator.Playing && canInterruptAnimation && animator.ClipTimeSeconds > interruptTimeThreshold)
            {
                animator.StopAndResetFrame();
            }
            //Run it
            animator.Play();

            //Handle symbol sound
            SoundHolder soundHolder = _animationObj.GetComponent<SoundHolder>();
            if (soundHolder != null && soundHolder.sound != null)
            {
                // The sound plays on reel 0 when sounds are allowed, or on any reel when the
                // holder forces it.
                if ((soundShouldPlay && reelNumber == 0) || (soundHolder.forcePlayOnWin))
                {
                    SoundManager.sharedManager().playEffectAndBlockForInterval(soundHolder.sound, "animatedSymbolSound",
                                                                               soundHolder.blockInterval);
                }
            }

            //Only play once (useful for when we quickly play the animation)
            animator.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            yield break;
        }
    }
}
