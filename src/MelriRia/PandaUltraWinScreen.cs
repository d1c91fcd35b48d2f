/*
 * Runs an ultra-win celebration screen. Construct and Show store the win amount, resource tag and
 * close callback; Start wires the buttons, writes the amount, starts the win sound and schedules
 * the collect button (7 s) and the fireworks loop (5 s). Three actions registered on the animation
 * event notifier fire at configured frame indices. Each plays a hit sound, shakes the background
 * popup and fires particles, and the last also starts the coin shower, sparks, title pulse and
 * panda fade. An early screen tap can skip ahead, and collecting stops the effects, closes the
 * screen and then calls the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class PandaUltraWinScreen : MonoBehaviour, IBigWinScreen
    {
        public GameObject _ultraWinTitle;
        public GameObject _winAmountCoin;
        public TMPro.TextMeshPro _winAmountText;
        public tk2dUIItem _collectButton;
        public tk2dUIItem _screenButton;
        public AfterEffectAnimation _pandaAnimation;
        public AfterEffectAnimation _pandaGiantWinAnimation;

        public ParticleSystem _outerCoinSprayParticles;
        public ParticleSystem _leftCoinsSprinklerParticles;
        public ParticleSystem _rightCoinsSprinklerParticles;
        public ParticleSystem _topLeftFireworksParticles;
        public ParticleSystem _topRightFireworksParticles;
        public ParticleSystem _bottomLeftFireworksParticles;
        public ParticleSystem _bottomRightFireworksParticles;

        public AfterEffectAnimation _sparkAnimation;
        public List<Transform> _sparkPlaceholders;
        public GameObject _backgroundPopup;

        public AudioClip _fireworksSound;
        public AudioClip _coinsShowerSound;
        public AudioClip _bigHitSound;

        public AEAnimationEventNotifier _aeAnimationEventNotifier;
        /// <summary>
        /// Start registers one action per index, and onCloseWinScreen compares
        /// _pandaGiantWinAnimation's current frame against the panda and win indices.
        /// </summary>
        public int _giantTextHitFrameIndex;
        public int _pandaTextHitFrameIndex;
        public int _winTextHitFrameIndex;

        public ParticleSystem _textHitCoinsParticles;
        /// <summary>
        /// Start reads entries 0, 1 and 2, one per text hit, so the list needs at least three.
        /// </summary>
        public List<Transform> _textHitPlaceholders;

        /// <summary>
        /// Created by the win-hit action; it loops until onCollectButtonPressed destroys it.
        /// </summary>
        private GoTweenChain _ultraWinTitleScaleTweenChain;

        private string _resourceRequestTag;
        private float _winAmount;
        private Screen _screen;
        
        private AudioSource _coinsShowerAudioSource;

        // states

        public bool prematureScreenButtonPress;
        /// <summary>
        /// Guards that make the collect-button reveal and the fireworks loop run once, since each
        /// can be reached from the timed Invoke in Start and from an early screen tap.
        /// </summary>
        public bool buttonScaleAlreadyMade;
        public bool fireworksAlreadyTriggered;

        private event System.Action _onScreenClose;

        private int _numOfPandaSteps = 4;

        void OnDestroy()
        {
            _onScreenClose = null;
            _aeAnimationEventNotifier = null;
        }

        // ctor() is not called because this is created from a prefab using Instantiate().
        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            // Only the resource tag and win amount are kept. Start reads both, to format the
            // amount and to load the win sound, so they take effect only if Construct runs before
            // Start.
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        public void Show(System.Action onClose)
        {
            // Only stores the callback. onCollectButtonPressed calls it once the screen's close
            // completes, and a later Show replaces it.
            _onScreenClose = onClose;
        }

        // Use this for initialization
        void Start()
        {
            _screen = GetComponent<Screen>();

            prematureScreenButtonPress = false;
            buttonScaleAlreadyMade = false;
            fireworksAlreadyTriggered = false;

            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;
            SetAmountText();

            // The collect button, sparks and panda start hidden, while the screen button stays
            // active so an early tap can reach onCloseWinScreen.
            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);
            _pandaAnimation.gameObject.SetActive(false);
            _screenButton.gameObject.SetActive(true);

            // Invoke finds these methods by name, so renaming either one stops the call. Both
            // methods check their flags, so the timed call does nothing if a skip already ran
            // them.
            Invoke("RunCollectButtonScaleAnimation", 7.0f);
            Invoke("ShootFireworks", 5.0f);

            // First hit: the lightest shake (25 units for 0.2 s), two diagonal fireworks and a
            // coin burst at placeholder 0.
            _aeAnimationEventNotifier.RegisterActionWithFrame(_giantTextHitFrameIndex, delegate () {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(25.0f, 0.2f);
                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();
                _textHitCoinsParticles.transform.position = _textHitPlaceholders[0].position;
                _textHitCoinsParticles.Play();
            });

            // Second hit: a shake of 50 for 0.3 s, the other two fireworks and a coin burst at
            // placeholder 1.
            _aeAnimationEventNotifier.RegisterActionWithFrame(_pandaTextHitFrameIndex, delegate () {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(50.0f, 0.3f);
                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();
                _textHitCoinsParticles.transform.position = _textHitPlaceholders[1].position;
                _textHitCoinsParticles.Play();
            });

            // Final hit: the strongest shake (75 for 0.5 s), all four fireworks and the coin
            // sprays, plus the looped coin sound that onCollectButtonPressed stops, the sparks
            // loop, the title pulse and the panda fade-in.
            _aeAnimationEventNotifier.RegisterActionWithFrame(_winTextHitFrameIndex, delegate () {
                SoundManager.sharedManager().playEffect(_bigHitSound);
                RunBackgroundPopupShake(75.0f, 0.5f);
                _outerCoinSprayParticles.Play();
                _leftCoinsSprinklerParticles.Play();
                _rightCoinsSprinklerParticles.Play();
                _coinsShowerAudioSource = SoundManager.sharedManager().PlayEffectLooped(_coinsShowerSound);
                _topLeftFireworksParticles.Play();
                _bottomRightFireworksParticles.Play();
                _topRightFireworksParticles.Play();
                _bottomLeftFireworksParticles.Play();
                _textHitCoinsParticles.transform.position = _textHitPlaceholders[2].position;
                _textHitCoinsParticles.Play();
                RunSparksAnimation();
                RunUltraWinTitleScaleAnimation();
                RunPandaFadeInTween();
            });

            // Play sound
            SoundManager.sharedManager().stopSpinSound();

            AudioClip ultraWinSound = ResourceManager.sharedManager.LoadSound("ultrawin_sound", _resourceRequestTag);
            SoundManager.sharedManager().playEffect(ultraWinSound);
        }

        // Set amount of win and center the coin to be next to the text
        private void SetAmountText()
        {
            _winAmountText.text = Tools.getNumericFormatString(_winAmount);
            TMPro.TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);
            // Half the first line's width: a line length of 300 gives 150, so the coin's x becomes
            // -150 - 35 = -185. Only x changes.
            float textWidth = textInfo.lineInfo[0].length / 2;
            Vector3 coinPosiiton = _winAmountCoin.transform.localPosition;
            coinPosiiton.x = -textWidth - 35;
            _winAmountCoin.transform.localPosition = coinPosiiton;
        }

        // Update is called once per frame
        void Update()
        {
        }

        void StopParticleSystem(ParticleSystem particleSystem)
        {
            // Stops emission and detaches the object from this screen, so it is no longer moved or
            // destroyed with the screen's hierarchy while the emitted particles finish.
            particleSystem.gameObject.AddComponent<CFX_AutoDestructShuriken>();
            particleSystem.Stop();
            particleSystem.gameObject.transform.parent = null;
        }

        private void onCollectButtonPressed()
        {
            // Destroying the chain stops the endless title pulse before the screen closes.
            _ultraWinTitleScaleTweenChain.destroy();
            StopParticleSystem(_outerCoinSprayParticles);
            StopParticleSystem(_leftCoinsSprinklerParticles);
            StopParticleSystem(_rightCoinsSprinklerParticles);
            SoundManager.sharedManager().StopEffectLooped(_coinsShowerAudioSource);
            // Unsubscribing both handlers before closing makes further taps during the close do
            // nothing.
            _collectButton.OnClick -= onCollectButtonPressed;
            _screenButton.OnClick -= onCloseWinScreen;
            _screen.Close(delegate ()
            {
                // Restores the spin sound that Start stopped, then hands control back to the
                // caller.
                SoundManager.sharedManager().playSpinSound();

                if(null != _onScreenClose)
                    _onScreenClose();
            });
        }

        private void RunUltraWinTitleScaleAnimation()
        {
            // Captured before tweening, so the down step returns the title to its prefab scale
            // rather than to 1.
            Vector3 defaultPattySize = _ultraWinTitle.transform.localScale;

            // Iterations of -1 repeats the chain without end: 1 s up to 1.1, then 1 s back, both
            // SineInOut.
            _ultraWinTitleScaleTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));

            GoTween ultraWinTitleScaleUpTween = _ultraWinTitle.transform.scaleTo(1.0f, new Vector3(1.1f, 1.1f, 1.0f));
            ultraWinTitleScaleUpTween.easeType = GoEaseType.SineInOut;

            _ultraWinTitleScaleTweenChain.append(ultraWinTitleScaleUpTween);

            GoTween ultraWinTitleScaleDownTween = _ultraWinTitle.transform.scaleTo(1.0f, defaultPattySize);
            ultraWinTitleScaleDownTween.easeType = GoEaseType.SineInOut;

            _ultraWinTitleScaleTweenChain.append(ultraWinTitleScaleDownTween);

            _ultraWinTitleScaleTweenChain.play();
        }

        private void RunCollectButtonScaleAnimation()
        {
            if (buttonScaleAlreadyMade)
                return;

            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);
            // Starts from zero scale, pops to 1.1 in 0.1 s, dips to 0.9 in 0.15 s and settles at
            // 1.0 in 0.15 s, 0.4 s in all.
            _collectButton.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

            GoTweenChain buttonScaleTweenChain = new GoTweenChain();

            GoTween collectButtonScaleUpTween = _collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1.0f));
            buttonScaleTweenChain.append(collectButtonScaleUpTween);

            GoTween collectButtonScaleDownTween = _collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1.0f));
            buttonScaleTweenChain.append(collectButtonScaleDownTween);

            GoTween collectButtonScaleBackTween = _collectButton.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f));
            buttonScaleTweenChain.append(collectButtonScaleBackTween);

            buttonScaleTweenChain.play();
        }

        /// <summary>
        /// The fade tween finds this property by the name "PandaOpacityProperty", so renaming it
        /// breaks the fade.
        /// </summary>
        public float PandaOpacityProperty
        {
            get
            {
                return _pandaAnimation.opacity;
            }
            set
            {
                _pandaAnimation.opacity = value;
            }
        }
        
        private void RunPandaFadeInTween()
        {
            // After an early tap the panda appears at full opacity and the 1 s tween to 1.0
            // changes nothing visible; otherwise it fades in from 0.
            if(false == prematureScreenButtonPress)
                PandaOpacityProperty = 0.0f;   // Start from 0 opacity
            else
                PandaOpacityProperty = 1.0f;   // Start from max opacity

            _pandaAnimation.gameObject.SetActive(true);

            FloatTweenProperty pandaOpacityProperty = new FloatTweenProperty("PandaOpacityProperty", 1.0f, false);

            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.addTweenProperty(pandaOpacityProperty);

            GoTween pandaFadeInTween = new GoTween(this, 1.0f, goTweenConfig, delegate (AbstractGoTween t)
            {
            });

            Go.addTween(pandaFadeInTween);
        }

        private void RunBackgroundPopupShake(float shakeAmount, float duration)
        {
            // Shakes the popup's position by the same amount on x and y, once, over the given
            // duration.
            ShakeTweenProperty popupShakeProperty = new ShakeTweenProperty(new Vector3(shakeAmount, shakeAmount, 0.0f), GoShakeType.Position, 1 /*#shakes*/, false);

            GoTweenConfig goTweenConfig = new GoTweenConfig();
            goTweenConfig.addTweenProperty(popupShakeProperty);

            GoTween popupShuffleTween = new GoTween(_backgroundPopup.transform, duration, goTweenConfig, delegate (AbstractGoTween t)
            {
            });

            Go.addTween(popupShuffleTween);
        }

        private void RunSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        private IEnumerator SparksCoroutine()
        {
            while (true)
            {
                // The int overload excludes the upper bound, so any index is valid, but the list
                // must not be empty. The loop moves the spark and restarts it from frame 0 every 1
                // to 1.5 s.
                int placeholderIndex = Random.Range(0, _sparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[placeholderIndex].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(Random.Range(1.0f, 1.5f));
            }
        }

        private void ShootFireworks()
        {
            if (fireworksAlreadyTriggered)
                return;

            fireworksAlreadyTriggered = true;

            StartCoroutine(ShootFireworksCoroutine());
        }

        private IEnumerator ShootFireworksCoroutine()
        {
            // The same four fireworks the hit actions use. After each random 0.5 to 2 s wait, one
            // is picked at random and played with the fireworks sound.
            ParticleSystem[] particles = { _topLeftFireworksParticles, _topRightFireworksParticles, _bottomLeftFireworksParticles, _bottomRightFireworksParticles };

            while (true)
            {
                yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));
                SoundManager.sharedManager().playEffect(_fireworksSound);
                int particleSystemIndex = Random.Range(0, particles.Length);
                particles[particleSystemIndex].Play();
            }
        }

        private void onCloseWinScreen()
        {
            // While the collect button is showing, a screen tap counts as collecting.
            if(_collectButton.isActiveAndEnabled)
                onCollectButtonPressed();
            else
            {
                // Taps before the panda hit frame are ignored. A later tap marks the press as
                // premature, jumps to the win hit frame if it has not been reached, and reveals
                // the collect button and fireworks at once. With hit frames 40 and 70, a tap at 55
                // jumps to 70, while a tap at 80 only reveals them.
                if (_pandaGiantWinAnimation.currentFrame > _pandaTextHitFrameIndex)
                {
                    prematureScreenButtonPress = true;

                    if (_pandaGiantWinAnimation.currentFrame < _winTextHitFrameIndex)
                        _pandaGiantWinAnimation.GoToAndPlay(_winTextHitFrameIndex);

                    RunCollectButtonScaleAnimation();
                    ShootFireworks();
                }
            }
        }
    }
}
