/*
 * Shows a jackpot win in timed stages. Start writes the formatted win amount, swaps the spin sound
 * for the jackpot sound, hides the dragons, spark and collect button, and then uses Invoke to
 * schedule four routines by their configurable delays. The dragon routine slides both dragons in,
 * then starts looping bob tweens and a fire coroutine while a sprite is tweened to dim the
 * background. Sparks jump between random placeholders, and the collect button pops in. Pressing
 * collect destroys the three looping tween chains, stops and detaches the coin sprays, and closes
 * the Screen, which restores the spin sound and calls OnScreenClose once the close completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class PandaJackpotWinScreen : AbstractJackpotWinScreen
    {
        public TMPro.TextMeshPro _winAmountText;
        public tk2dUIItem _collectButton;
        public AfterEffectAnimation _leftDragonAnimation;
        public AfterEffectAnimation _rightDragonAnimation;
        /// <summary>
        /// Delays are in seconds, counted from Start. The collect delay must stay later than the
        /// text and dragon stages, because the collect handler destroys chains those stages create.
        /// </summary>
        public float _jackpotAnimationDelayFromStart = 3f;
        public float _dragonsAnimationDelayFromStart = 3f;
        public float _collectButtonAnimationDelayFromStart = 5f;
        public float _jackpotSparksAnimationDelayFromStart = 3f;
        public AfterEffectAnimation _sparkAnimation;
        public List<Transform> _jackpotSparkPlaceholders;
        public GameObject _jackpotText;
        public GameObject _innerCoinSprayParticles;
        public GameObject _outerCoinSprayParticles;
        public ParticleSystem _leftDragonParticles;
        public ParticleSystem _rightDragonParticles;
        public SpriteRenderer _dummyJackpotSprite;
        public GameObject _leftDragonParent;
        public GameObject _rightDragonParent;

        /// <summary>
        /// Cached in Start and used only to close the screen from the collect handler.
        /// </summary>
        private Screen _screen;
        /// <summary>
        /// These looping chains are created by the invoked routines and stored only so the collect
        /// handler can destroy them.
        /// </summary>
        private GoTweenChain _jackpotTextTweenChain;
        private GoTweenChain _leftDragonUpDownTweenChain;
        private GoTweenChain _rightDragonUpDownTweenChain;

        /// <summary>
        /// Drops the cached references when the component is destroyed.
        /// </summary>
        void OnDestroy()
        {
            _screen = null;
            _jackpotTextTweenChain = null;
            _leftDragonUpDownTweenChain = null;
            _rightDragonUpDownTweenChain = null;
            _leftDragonParent = null;
            _rightDragonParent = null;
        }

        private void Start()
        {
            _screen = GetComponent<Screen>();

            _winAmountText.text = Tools.getNumericFormatString(this.winAmount);

            _collectButton.OnClick += onCollectButtonPressed;

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));

            // These stay hidden until their scheduled routines turn them on.
            _leftDragonAnimation.gameObject.SetActive(false);
            _rightDragonAnimation.gameObject.SetActive(false);
            _sparkAnimation.gameObject.SetActive(false);
            _collectButton.gameObject.SetActive(false);
            

            // Invoke finds the method by its name string, so renaming any of these methods makes
            // its stage stop running without a compile error.
            Invoke("RunJackpotTextScaleAnimation", _jackpotAnimationDelayFromStart);
            Invoke("RunDragonsEnterAnimation", _dragonsAnimationDelayFromStart);
            Invoke("RunJackpotSparksAnimation", _jackpotSparksAnimationDelayFromStart);
            Invoke("RunCollectButtonScaleAnimation", _collectButtonAnimationDelayFromStart);
            // The sprite starts fully transparent, so the one-second color tween in the dragon
            // routine starts from an invisible state.
            _dummyJackpotSprite.color = new Color(1f, 1f, 1f, 0f);
        }


        /// <summary>
        /// Stopping ends new emission. Unparenting takes the object out of this screen's hierarchy,
        /// so destroying the screen would not also remove it.
        /// </summary>
        private void StopParticleSystem(GameObject obj)
        {
            obj.GetComponent<ParticleSystem>().Stop();
            obj.transform.parent = null;
        }

        private void onCollectButtonPressed()
        {
            // With the default delays the chains already exist here: the text chain starts at 3 s,
            // the dragon chains at about 3.75 s after the 0.75 s entry, and the button appears at
            // 5 s.
            _jackpotTextTweenChain.destroy();
            _leftDragonUpDownTweenChain.destroy();
            _rightDragonUpDownTweenChain.destroy();

            StopParticleSystem(_innerCoinSprayParticles);
            StopParticleSystem(_outerCoinSprayParticles);

            // Unsubscribing first means a second tap during the close animation does not run this
            // handler again.
            _collectButton.OnClick -= onCollectButtonPressed;

            _screen.Close(() =>
            {
                SoundManager.sharedManager().playSpinSound();
                OnScreenClose();
            });
        }

        private void RunJackpotTextScaleAnimation()
        {
            // An iteration count of -1 makes the chain loop indefinitely.
            _jackpotTextTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            // Both steps are relative: +0.05 and then -0.05 over one second each. Each two-second
            // cycle therefore ends at the starting scale and the pulse never drifts.
            _jackpotTextTweenChain.append(_jackpotText.transform.scaleTo(1f, new Vector3(0.05f, 0.05f, 0), true));
            _jackpotTextTweenChain.append(_jackpotText.transform.scaleTo(1f, new Vector3(-0.05f, -0.05f, 0), true));
            _jackpotTextTweenChain.play();
        }

        private void RunDragonsEnterAnimation()
        {
            _leftDragonAnimation.gameObject.SetActive(true);
            _rightDragonAnimation.gameObject.SetActive(true);

            GoTweenFlow dragonsFlow = new GoTweenFlow();

            // localPositionFrom with the relative flag starts each dragon 800 units outward, left
            // at -800 and right at +800. Both then move back to their placed positions in parallel
            // over 0.75 s, since both are inserted at time 0.
            dragonsFlow.insert(0f, _leftDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(-800f, 0f, 0f), true));
            dragonsFlow.insert(0f, _rightDragonAnimation.transform.localPositionFrom(0.75f, new Vector3(+800f, 0f, 0f), true));

            // The bobbing and firing start only after both entries have finished.
            dragonsFlow.setOnCompleteHandler((t) =>
            {
                RunDragonsUpDownAnimations();
                StartCoroutine(DragonsFireAnimationCoroutine());
            });

            dragonsFlow.play();

            //make background dim
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(
                new ColorTweenProperty(
                    "color",
                    new Color(0f, 0f, 0f, 1f),
                    true
                )
            );

            // The completion handler is empty. Go.addTween below is what registers the tween so it
            // actually runs.
            var tween = new GoTween(_dummyJackpotSprite, 1f, tweenConfig, (t) => {});

            Go.addTween (tween);
        }

        /// <summary>
        /// Each 3.5 s cycle restarts both fire animations from frame 0, waits 0.5 s, and then fires
        /// both particle systems. The loop has no exit and runs as long as the coroutine is alive.
        /// </summary>
        private IEnumerator DragonsFireAnimationCoroutine()
        {
            while (true)
            {
                _leftDragonAnimation.GoToAndPlay(0);
                _rightDragonAnimation.GoToAndPlay(0);

                yield return new WaitForSeconds(0.5f); //wait for fire halo time
            
                _leftDragonParticles.Play();
                _rightDragonParticles.Play();
            
                yield return new WaitForSeconds(3f); // wait for particle system's lifetime 
            }
        }

        /// <summary>
        /// The bob moves the parent objects, so it adds to the entry slide applied to the animation
        /// objects themselves. Each chain moves +30, -60, +30 over 10 s, so the net change is zero
        /// and repeats cause no drift. The right dragon uses the opposite signs, so the two dragons
        /// move in opposite directions.
        /// </summary>
        private void RunDragonsUpDownAnimations()
        {
            _leftDragonUpDownTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            _leftDragonUpDownTweenChain.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30f, 0), true));
            _leftDragonUpDownTweenChain.append(_leftDragonParent.transform.positionTo(5f, new Vector3(0, -60f, 0), true));
            _leftDragonUpDownTweenChain.append(_leftDragonParent.transform.positionTo(2.5f, new Vector3(0, 30f, 0), true));
            _leftDragonUpDownTweenChain.play();

            _rightDragonUpDownTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            _rightDragonUpDownTweenChain.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30f, 0), true));
            _rightDragonUpDownTweenChain.append(_rightDragonParent.transform.positionTo(5f, new Vector3(0, 60f, 0), true));
            _rightDragonUpDownTweenChain.append(_rightDragonParent.transform.positionTo(2.5f, new Vector3(0, -30f, 0), true));
            _rightDragonUpDownTweenChain.play();
        }

        private void RunJackpotSparksAnimation()
        {
            _sparkAnimation.gameObject.SetActive(true);
            StartCoroutine(JackpotSparksCoroutine());
        }

        /// <summary>
        /// The int overload of Random.Range excludes its upper bound, so the index is always valid
        /// when the list has at least one entry. An empty list makes the indexer throw. The wait is
        /// a random float between 1 and 2 s.
        /// </summary>
        private IEnumerator JackpotSparksCoroutine()
        {
            while (true)
            {
                int placeholderIndex = UnityEngine.Random.Range(0, _jackpotSparkPlaceholders.Count);
                _sparkAnimation.gameObject.transform.position = _jackpotSparkPlaceholders[placeholderIndex].position;
                _sparkAnimation.GoToAndPlay(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            }
        }

        /// <summary>
        /// The button starts at zero scale and overshoots to 1.1 in 0.1 s, dips to 0.9 in 0.15 s,
        /// then settles at 1.0 in 0.15 s, for a 0.4 s pop. The chain is not stored because it ends
        /// by itself.
        /// </summary>
        private void RunCollectButtonScaleAnimation()
        {
            _collectButton.gameObject.SetActive(true);

            _collectButton.transform.localScale = new Vector3(0, 0, 1f);

            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(_collectButton.transform.scaleTo(0.1f, new Vector3(1.1f, 1.1f, 1f)));
            tweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(0.9f, 0.9f, 1f)));
            tweenChain.append(_collectButton.transform.scaleTo(0.15f, new Vector3(1f, 1f, 1f)));
            tweenChain.play();
        }

        private void Update()
        {
        }
    }
}
