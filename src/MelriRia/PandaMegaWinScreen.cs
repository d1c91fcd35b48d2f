/*
 * Shows a mega win. Construct stores the resource tag and amount, and Show stores the close
 * callback. Start wires the buttons, sizes the amount display, plays the sound, and schedules the
 * title pulse at 1.5 s and the collect button and sparks at 3 s. Tapping the screen before the
 * collect button is visible runs the button and sparks early, and a flag on each routine stops the
 * later Invoke from repeating it. Once the button is active, a screen tap acts like collect: it
 * stops the title loop and coin sprays, unsubscribes both buttons, and closes the Screen, then
 * restores the spin sound and invokes the callback if one was set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PandaMegaWinScreen : MonoBehaviour, IBigWinScreen
    {
        public GameObject _megaWinTitle;
        public GameObject _winAmountCoin;
        public TMPro.TextMeshPro _winAmountText;
        public tk2dUIItem _collectButton;
        public tk2dUIItem _screenButton;
        public GameObject _innerCoinSprayParticles;
        public GameObject _outerCoinSprayParticles;
        public AfterEffectAnimation _sparkAnimation;
        public List<Transform> _sparkPlaceholders;

        private GoTweenChain _megaWinTitleScaleTweenChain;

        private string _resourceRequestTag;
        private float _winAmount;
        private Screen _screen;

        /// <summary>
        /// Each Run method sets its own flag on first entry, so the early path through the screen
        /// tap and the scheduled Invoke start it only once between them.
        /// </summary>
        public bool buttonScaleAlreadyMade;
        public bool winScaleAnimationAlreadyMade;
        public bool runSparksAnimationAlreadyMade;
    
        /// <summary>
        /// Set by Show. It may be null, which the close callback checks.
        /// </summary>
        event Action _onScreenClose;

        void OnDestory()
        {
            _onScreenClose = null;
            _screen = null;
        }

        public void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false)
        {
            _resourceRequestTag = resourceRequestTag;
            _winAmount = winAmount;
        }

        public void Show(Action onClose)
        {
            _onScreenClose = onClose;
        }

        private void Start()
        {
            _screen = GetComponent<Screen>();

            _collectButton.OnClick += onCollectButtonPressed;
            _screenButton.OnClick += onCloseWinScreen;

            SetAmountText();

            _screenButton.gameObject.SetActive(true);
            _collectButton.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);

            Invoke("RunCollectButtonScaleAnimation", 3f);
            Invoke("RunMegaWinTitleScaleAnimation", 1.5f);
            Invoke("RunSparksAnimation", 3f);

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("megawin_sound", _resourceRequestTag));
        }

        /// <summary>
        /// The coin is placed left of the amount by half the first line's length plus 35 units. For
        /// example, a length of 300 gives 150, so x = -185. Only the x coordinate changes.
        /// </summary>
        private void SetAmountText()
        {
            _winAmountText.text = Tools.getNumericFormatString(_winAmount);

            // GetTextInfo lays out the given text, so the line length reflects the string just
            // assigned.
            TMPro.TMP_TextInfo textInfo = _winAmountText.GetTextInfo(_winAmountText.text);
            var textLength = textInfo.lineInfo[0].length / 2;
        
            Vector3 totalWinImagePosition = _winAmountCoin.transform.localPosition;
            totalWinImagePosition.x = -textLength - 35;
            _winAmountCoin.transform.localPosition = totalWinImagePosition;
        }

        private void onCollectButtonPressed()
        {
            // The chain exists only after the title animation has run. A screen tap before 1.5 s
            // can show the collect button early, so collect can be pressed before the chain is
            // built.
            if (_megaWinTitleScaleTweenChain != null)
            {
                _megaWinTitleScaleTweenChain.destroy();
            }

            if (_innerCoinSprayParticles != null) {
                _innerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
                _innerCoinSprayParticles.transform.parent = null;
            }
        
            if (_outerCoinSprayParticles != null) {
                _outerCoinSprayParticles.GetComponent<ParticleSystem>().Stop();
                _outerCoinSprayParticles.transform.parent = null;
            }


            _collectButton.OnClick -= onCollectButtonPressed;
            _screenButton.OnClick -= onCloseWinScreen;

            // The spin sound and the callback wait until the close has completed.
            _screen.Close(() =>
            {
                SoundManager.sharedManager().playSpinSound();
                if(_onScreenClose != null) 
                {
                    _onScreenClose();
                }
            });
        }

        private void RunSparksAnimation()
        {
            if (runSparksAnimationAlreadyMade)
            {
                return;
            }

            runSparksAnimationAlreadyMade = true;

            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(SparksCoroutine());
        }

        private IEnumerator SparksCoroutine()
        {
            while (true)
            {
                // The int overload of Random.Range excludes its upper bound, so the placeholder
                // list needs at least one entry. Each wait is a random 1 to 2 s.
                int placeholderIndex = UnityEngine.Random.Range(0, _sparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _sparkPlaceholders[placeholderIndex].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            }
        }

        private void RunMegaWinTitleScaleAnimation()
        {
            if(winScaleAnimationAlreadyMade)
            {
                return;
            }

            winScaleAnimationAlreadyMade = true;

            // The starting scale is captured so every cycle returns exactly to it. The scale-up
            // target of 1.1 is absolute, not relative.
            var initialScale = _megaWinTitle.transform.localScale;

            _megaWinTitleScaleTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            var scaleUpTween = _megaWinTitle.transform.scaleTo(1f, new Vector3(1.1f, 1.1f, 1f));
            // SineInOut easing on both halves keeps the pulse from stopping abruptly at either
            // end.
            scaleUpTween.easeType = GoEaseType.SineInOut;
            _megaWinTitleScaleTweenChain.append(scaleUpTween);


            var scaleDownTween = _megaWinTitle.transform.scaleTo(1f, initialScale);
            scaleDownTween.easeType = GoEaseType.SineInOut;
            _megaWinTitleScaleTweenChain.append(scaleDownTween);
            _megaWinTitleScaleTweenChain.play();
        }

        private void RunCollectButtonScaleAnimation()
        {
            if(buttonScaleAlreadyMade)
            {
                return;
            }

            buttonScaleAlreadyMade = true;

            _collectButton.gameObject.SetActive(true);

            // The button starts at zero scale and overshoots to 1.1, dips to 0.9, and settles at
            // 1.0, over 0.4 s in total.
            _collectButton.transform.localScale = new Vector3(0, 0, 1f);

            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f)));
            tweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f)));
            tweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
            tweenChain.play();
        }

        /// <summary>
        /// The button's active state decides what a screen tap does: before the button appears it
        /// skips ahead, and after that it collects.
        /// </summary>
        private void onCloseWinScreen()
        {
            if(_collectButton.isActiveAndEnabled)
            {
                onCollectButtonPressed();
            }
            else
            {
                RunCollectButtonScaleAnimation();
                RunSparksAnimation();
            }
        }
    }
}
