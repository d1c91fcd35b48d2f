/*
 * Runs a fairy character animation that turns a given set of reel symbols into wilds one at a
 * time. RunGenieAnimation starts four coroutines in sequence, each launching the next from its
 * completion callback: dim the screen, fly the fairy to the centre, visit and convert each symbol,
 * then fly out and undim. The symbols' z positions are shared state. They are pushed in front of
 * the darken layer at the start and restored from the value saved from the first symbol. Awake
 * must have run first, since it caches the animator and screen centre used throughout.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class FairyAnimationController : MonoBehaviour, IGenieAnimationController
    {
        public GameObject m_FairyGameObject;
        public ParticleSystem m_FairyParticles;
        public SpriteRenderer m_DarkenLayer;

        public AudioClip m_FairyBackgroundSound;
        public AudioClip m_FairyTurnIntoWildSound;

        private MachineSettings m_MachineSettings;
        /// <summary>
        /// Z of the first symbol at animation start; every symbol is reset to it at the end, so all
        /// symbols are assumed to share one z.
        /// </summary>
        private float m_OriginalSymbolZorder;
        private List<Symbol> m_allSymbolsList;

        private Animator m_FairyAnimator;
        /// <summary>
        /// Camera x/y with the fairy's own z, so moves to it do not change the fairy's depth.
        /// </summary>
        private Vector3 m_screenCenter;

        public void SetupGenie(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
            // Darken layer stays hidden until the fade-in starts.
            m_DarkenLayer.gameObject.SetActive(false);
        }

        public void RunGenieAnimation(List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion)
        {
            m_allSymbolsList = allSymbolsList;
            // Needs at least one symbol in allSymbolsList, or the [0] index throws.
            m_OriginalSymbolZorder = m_allSymbolsList[0].sprite.transform.position.z;

             // Nested callbacks make the order strict: fade in, fairy entry, symbol conversions,
             // fade out, then onCompletion.
             StartCoroutine(FadeInScreenAnimationCoroutine(
                () => StartCoroutine(GenieAnimationCoroutine(
                    () => StartCoroutine(ChangeSymbolsAnimationCoroutine(symbolsList,
                        () =>
                        {
                            StartCoroutine(GenieFadeOutAnimationCoroutine(onCompletion));
                        }
                    ))
                ))
            ));
        }

        IEnumerator FadeInScreenAnimationCoroutine(Action onCompletion)
        {
            // Places every symbol at a z 0.001 less than the darken layer's, so the symbols and
            // the layer keep a fixed order while the screen is dimmed.
            positionAllSymbolsInZOrder(m_DarkenLayer.transform.position.z - 0.001f);
            m_DarkenLayer.gameObject.SetActive(true);
            // Alpha starts at zero and is tweened by the next call, so the screen fades in rather
            // than snapping dark.
            m_DarkenLayer.color = new Color(m_DarkenLayer.color.r, m_DarkenLayer.color.g, m_DarkenLayer.color.b, 0);
            Go.addTween(m_DarkenLayer.Fade(1, 0.5f));
            SoundManager.sharedManager().crossInBackgroundMusic(m_FairyBackgroundSound);

            // The fixed 2 second wait covers the tween; the next step starts regardless of the
            // tween's state.
            yield return new WaitForSeconds(2);
            onCompletion();
        }

        IEnumerator GenieAnimationCoroutine(Action onCompletion)
        {
            m_FairyGameObject.SetActive(true);
            // Starts 1000 units to the right of centre and moves to the centre over 3 seconds; the
            // 5 second wait adds a pause once it arrives.
            m_FairyGameObject.transform.position = m_screenCenter + new Vector3(1000, 0, 0);
            m_FairyGameObject.transform.positionTo(3, m_screenCenter);

            yield return new WaitForSeconds(5);
            onCompletion();
        }

        IEnumerator ChangeSymbolsAnimationCoroutine(List<Symbol> symbolsList, Action onCompletion)
        {
            List<string> wildSymbolSpriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);

            // Removes each symbol from the caller's list as it is converted, so symbolsList is
            // empty when this finishes.
            while (symbolsList.Count > 0)
            {
                // Random pick, so the conversion order differs between runs.
                Symbol symbol = symbolsList[UnityEngine.Random.Range(0, symbolsList.Count)];
                symbolsList.Remove(symbol);

                GoTweenChain chain = GenieTweenChainToSymbol(symbol, wildSymbolSpriteNames);
                chain.setOnCompleteHandler(t =>
                {
                    m_FairyAnimator.SetBool("Point", true);
                });
                chain.play();
                // Waits for the whole chain, which already includes its own 0.8 second delay, plus
                // another 0.8 seconds for the "Point" pose.
                yield return new WaitForSeconds(chain.duration + 0.8f);

                SoundManager.sharedManager().playEffect(m_FairyTurnIntoWildSound, null);
                m_FairyParticles.gameObject.SetActive(true);
                // Particles are placed at the fairy's position with z 3 less, separating them from
                // the fairy in depth.
                m_FairyParticles.transform.position = m_FairyGameObject.transform.position - new Vector3(0, 0, 3);
                m_FairyParticles.Play();
                // Changes the symbol to identifier 10 with the wild sprites; the caller's Symbol
                // objects are changed in place.
                symbol.setSymbol(10, wildSymbolSpriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
                m_FairyAnimator.SetBool("Point", false);

                // After 2 seconds the particles are stopped and hidden, so each symbol's effect is
                // separate from the next.
                yield return new WaitForSeconds(2);
                m_FairyParticles.Stop();
                m_FairyParticles.gameObject.SetActive(false);
            }

            onCompletion();
        }

        IEnumerator GenieFadeOutAnimationCoroutine(Action onCompletion)
        {
            Go.addTween(m_FairyGameObject.transform.positionTo(1, m_screenCenter));

            yield return new WaitForSeconds(3);

            GoTweenChain tweenChain = new GoTweenChain();
            // The exit leg sends the fairy 1000 units left of centre, opposite to its entry side,
            // then fades the darken layer.
            tweenChain.append(m_FairyGameObject.transform.positionTo(3, m_screenCenter - new Vector3(1000, 0, 0)));
            tweenChain.append(m_DarkenLayer.Fade(0.5f, 0));

            // Restores symbol depth and hides the layer and fairy only after the chain finishes.
            tweenChain.setOnCompleteHandler(t =>
                {
                    positionAllSymbolsInZOrder(m_OriginalSymbolZorder);
                    m_DarkenLayer.gameObject.SetActive(false);
                    m_FairyGameObject.SetActive(false);
                }
            );

            tweenChain.play();

            // A fixed 5 second wait, after which spin sound returns and the caller's callback
            // runs.
            yield return new WaitForSeconds(5);

            SoundManager.sharedManager().crossInSpinSound();
            onCompletion();
        }

        private GoTweenChain GenieTweenChainToSymbol(Symbol symbol, List<string> wildSymbolSpriteNames)
        {
            GoTweenChain tweenChain = new GoTweenChain();
            // Keeps the fairy's own z so only x/y follow the symbol.
            Vector3 newPosition = new Vector3(symbol.sprite.gameObject.transform.position.x, symbol.sprite.gameObject.transform.position.y, m_FairyGameObject.transform.position.z);

            GoTween tween = m_FairyGameObject.transform.positionTo(1.8f, newPosition);
            tweenChain.append(tween);

            tweenChain.appendDelay(0.8f);

            return tweenChain;
        }

        private void positionAllSymbolsInZOrder(float zPosition)
        {
            foreach (Symbol symbol in m_allSymbolsList)
            {
                symbol.sprite.gameObject.transform.position = new Vector3(symbol.sprite.gameObject.transform.position.x, symbol.sprite.gameObject.transform.position.y, zPosition);
            }
        }

        void Awake()
        {
            m_FairyParticles.Stop();
            m_FairyParticles.gameObject.SetActive(false);
            m_FairyAnimator = m_FairyGameObject.GetComponentInChildren<Animator>();
            m_FairyGameObject.SetActive(false);
            // Read once here; moving the camera later does not update the centre used by the
            // tweens.
            m_screenCenter = new Vector3(tk2dCamera.Instance.transform.position.x, tk2dCamera.Instance.transform.position.y, m_FairyGameObject.transform.position.z);
        }
    }
}
