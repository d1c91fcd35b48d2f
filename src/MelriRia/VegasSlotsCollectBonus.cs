/*
 * Runs a collect-bonus wheel: runCollectBonusScreen labels each slice with its scaled reward,
 * picks the slice equal to the win and slides the wheel in, after which the spin button pulses and
 * is enabled. A click stops the pulse, starts the alternating lights and spins the wheel onto that
 * slice. When the spin stops, winCoroutine opens the win screen with the stored win and ends the
 * lights. Closing that win screen closes this screen and then fires onScreenClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class VegasSlotsCollectBonus : MonoBehaviour
    {
        public Action onScreenClose;

        public AnimationCurve easeCurve;
        public Renderer highlightedSliceFrame;
        public GameObject spinButtonGraphics;
        public tk2dUIItem spinButton;
        public SpriteRenderer lightRendererOne;
        public SpriteRenderer lightRendererTwo;
        public GameObject wheelObject;
        public GameObject winScreenObject;
        public TMPro.TextMeshPro[] slicesTexts;

        [SerializeField] private SpriteRenderer m_ToothSprite;
        [SerializeField] private Animator m_ToothAnimator;

        // fields
        private Screen screen;
        public AudioClip wheelSpinSound;
        public AudioClip wheelStopSound;
        public AudioClip backgroundMusic;
        private bool shouldLightsRun;
        private GoTween scaleTween;
        private Material frameMat;
        private int bonusWin;
        private int winValueIndex;

        #region initializing
        private void Awake()
        {
            // Enabled only after the slide-in completes and the pulse exists, so stopSpinPulses
            // always has a scaleTween.
            spinButton.enabled = false;
            screen = GetComponent<Screen>();
            frameMat = highlightedSliceFrame.material;
            spinButton.OnClick += onSpinClick;
        }

        /// <summary>
        /// Swings the needle fast (0.1 s) for duration, then slower (0.3 s) for slowDownDuration.
        /// The looping tweens are destroyed explicitly and the needle is reset to 0°, since they
        /// can stop mid-swing.
        /// </summary>
        private IEnumerator WheelNeedleCoroutine(float duration, float slowDownDuration)
        {
            GoTweenChain tween = getNeedleTween(0.1f);
            tween.play();
            yield return new WaitForSeconds(duration);
            tween.destroy();
            m_ToothSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
            tween = getNeedleTween(0.3f);
            tween.play();
            yield return new WaitForSeconds(slowDownDuration);
            tween.destroy();
            m_ToothSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        /// <summary>
        /// Endless ping-pong between the needle's current angle and an absolute -20° on z; the
        /// caller plays and destroys it.
        /// </summary>
        private GoTweenChain getNeedleTween(float duration)
        {
            GoTweenCollectionConfig config = new GoTweenCollectionConfig();
            config.iterations = -1;
            config.loopType = GoLoopType.PingPong;
            GoTween tween = m_ToothSprite.transform.localRotationTo(duration, new Vector3(0, 0, -20), false);
            GoTweenChain groupTween = new GoTweenChain(config);
            groupTween.append(tween);
            return groupTween;
        }

		#endregion

		#region external logic
		public void runCollectBonusScreen(int winAmount, int playerLevel)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
            for (int i = 0; i < slicesTexts.Length; i++)
            {
                List<int> slicesValues = AppSettingsManager.Instance.ProgressiveCollectBonusRewardsValues;
                float playerMul = AppSettingsManager.Instance.getProgressiveCollectMultiplier(playerLevel);
                int valueBeforeRound = slicesValues[i];
                // Rounds down to a multiple of 50: 1000 × 1.37 = 1370, minus 1370 % 50 = 20, gives
                // 1350.
                int exactValue = (int)(valueBeforeRound * playerMul - (valueBeforeRound * playerMul) % 50);
                // Exact match only. With duplicates the last slice wins, and with no match
                // winValueIndex keeps its earlier value.
                if (winAmount ==  exactValue)
                {
                    winValueIndex = i;
                }
                slicesTexts[i].text = Tools.convetToThreeDigitWithEnding(exactValue);
            }
            bonusWin = winAmount;
            // translation tween
            GoTween translationTween = wheelObject.transform.parent.transform.localPositionTo(1.5f, new Vector3(0, -600, 0), true);
            translationTween.easeType = GoEaseType.BackOut;
            translationTween.setOnCompleteHandler(
                t =>
                {
                    runSpinButtonPulse();
                    spinButton.enabled = true;
                });
            Go.addTween(translationTween);
        }
		
        private void runSpinButtonPulse()
        {
            GoTweenConfig config = new GoTweenConfig();
            ScaleTweenProperty property = new ScaleTweenProperty(new Vector3(0.9f, 0.9f, 1f), false);
            config.loopType = GoLoopType.PingPong;
            config.setIterations(-1);
            config.addTweenProperty(property);
            scaleTween = new GoTween(spinButtonGraphics.transform, 0.75f, config, tween => { });
            scaleTween.addTweenProperty(new MaterialColorTweenProperty(new Color(0f, 0f, 0f, 1f), "_HLColor", false));
            Go.addTween(scaleTween);
        }
        #endregion
        #region on spin pressed 
        private void onSpinClick()
        {
            // Disabled first so no second spin can start during the 11 s spin.
            spinButton.enabled = false;
            stopSpinPulses();
            shouldLightsRun = true;
            StartCoroutine(lightCoroutine());
            runWheelRoutine(
                () =>
            {
                StartCoroutine(winCoroutine());
            });
        }

        private void stopSpinPulses()
        {
            // Chooses an ending that avoids a size jump: on the return leg the button just grows
            // back to 1, otherwise it finishes a shrink to 0.9 and then grows.
            if (scaleTween.isLoopingBackOnPingPong)
            {
                scaleTween.destroy();
                Go.addTween(spinButtonGraphics.transform.scaleTo(0.5f, new Vector3(1f, 1f, 1f), false));
            }
            else
            {
                scaleTween.destroy();
                GoTweenChain pulseTween = new GoTweenChain();
                pulseTween.append(spinButtonGraphics.transform.scaleTo(0.5f, new Vector3(0.9f, 0.9f, 1f), false));
                pulseTween.append(spinButtonGraphics.transform.scaleTo(0.75f, new Vector3(1, 1, 1f), false));
                pulseTween.play();
            }
        }

        /// <summary>
        /// The flag is checked once per 0.4 s cycle, so the lights may finish a cycle after
        /// winCoroutine clears it.
        /// </summary>
        private IEnumerator lightCoroutine()
        {
            while (shouldLightsRun)
            {
                Go.addTween(lightRendererOne.Fade(.2f, 0));
                Go.addTween(lightRendererTwo.Fade(.2f, 1));
                yield return new WaitForSeconds(.2f);
                Go.addTween(lightRendererTwo.Fade(.2f, 0));
                Go.addTween(lightRendererOne.Fade(.2f, 1));
                yield return new WaitForSeconds(.2f);
            }
        }
        #endregion
        private void runWheelRoutine(Action onComplete)
        {
            SoundManager.sharedManager().playEffect(wheelSpinSound);
            // -2880° is eight clockwise turns and each of the 15 slices spans 24°, so index 3 ends
            // at -2808°. Because the rotation is relative, this assumes the wheel starts at its
            // authored angle.
            Vector3 endRotation = new Vector3(0, 0, -2880 + winValueIndex * 24);
            GoTween wheelTween = wheelObject.transform.localRotationTo(11, endRotation, true);
            wheelTween.easeCurve = easeCurve;
            wheelTween.easeType = GoEaseType.Custom;
            wheelTween.setOnUpdateHandler(t =>
            {
                int sliceCount = 15;
                int sliceAngle = 360 / sliceCount;
                float angleOffset = 0.5f;
                bool blend = false;
                // Blend is on only while the world z angle lies strictly between 6° and 18° within
                // a 24° slice. For example, z = 12 gives abs((0.5 + 0.5) % 1 - 0.5) = 0.5, while z
                // = 0 gives 0.
                blend = Mathf.Abs((wheelObject.transform.rotation.eulerAngles.z / sliceAngle + angleOffset) % 1f - 0.5f) > 0.25f;
                // Damped toward the target, 0.05 s when turning on and 0.10 s when turning off.
                m_ToothAnimator.SetFloat("Blend", blend ? 1 : 0, blend ? 0.05f : 0.10f, Time.deltaTime);
            });
            wheelTween.setOnCompleteHandler(t => 
            {
                onComplete.Invoke();
            });
            Go.addTween(wheelTween);
        }

        private IEnumerator winCoroutine()
        {
            frameMat.SetColor("_ScrollTint", new Color(1, 1, 1, 1));
            SoundManager.sharedManager().playEffect(wheelStopSound);
            yield return new WaitForSeconds(2f);
            // After a 2 s pause the win screen is spawned; its close event also closes this
            // screen.
            GameObject winScreen = Instantiate(winScreenObject);
            winScreen.GetComponent<Screen>().onClose += screen => closeScreen();
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            winScreen.GetComponent<VegasSlotsProgressiveBonusWinScreen>().runWinCount(bonusWin);
            shouldLightsRun = false;
        }

        private void closeScreen()
        {
            // Attached before Close so it is in place when the slide-out ends.
            screen.onFinishSlideOut += () =>
            {
                if (onScreenClose != null)
                {
                    onScreenClose();
                }
            };
            screen.Close();
        }
    }
}
