/*
 * Pulses the reel light sprites in one randomly chosen color when beforeAllLinesShow is called;
 * the other interface methods do nothing. playAnimation repeats the pulse NUM_OF_PULSES times and
 * waits for each pulse plus DELAY_BETWEEN_REEL before starting the next.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class RedWhiteBlueEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
    {
        public SpriteRenderer[] ReelsLights;
        public Color[] ReelsColors;

        public float FADE_IN_DURATION = 0.25f;
        public float FADE_OUT_DURATION = 0.25f;
        public int NUM_OF_PULSES = 2;
        public float DELAY_BETWEEN_REEL = 0.1f;

        public void beforeAllLinesShow()
        {
            StartCoroutine(playAnimation());
        }

        public void onWinCoroutineStart()
        {
        }

        public void runScatterWinAnimation()
        {
        }

        public void runBonusWinAnimation()
        {
        }

        public void runJackpotWinAnimation()
        {
        }

        public void runScatterSpinAnimation()
        {
        }

        public void runWinLinesAnimation(ISpinResult spinResult)
        {
        }
        public void resetEntryPointsData()
        {
        }

        public void runBigWinAnimation(IWin win)
        {
        }

        public bool ShouldAnimateOnScatterSpin { get; set; }

        private AbstractGoTween pulseAnimation(Color fadeInColor)
        {
            GoTweenFlow tween = new GoTweenFlow();

            // Fade-ins start DELAY_BETWEEN_REEL apart by light index and reach half alpha; with
            // the defaults, three lights start at 0, 0.1 and 0.2 s. Each light's fade-out to zero
            // is placed at FADE_IN_DURATION.
            for (int i = 0; i < ReelsLights.Length; i++)
            {
                SpriteRenderer light = ReelsLights[i];
                tween.insert(i * DELAY_BETWEEN_REEL, getChangeLightTween(light, fadeInColor, 0.5f, FADE_IN_DURATION));
                tween.insert(FADE_IN_DURATION, getChangeLightTween(light, fadeInColor, 0, FADE_OUT_DURATION));
            }

            return tween;
        }

        private IEnumerator playAnimation()
        {
            // Picked once per call, so every pulse in the sequence uses the same color. Integer
            // Random.Range excludes the upper bound, so ReelsColors must not be empty.
            Color fadeInColor = ReelsColors[Random.Range(0, ReelsColors.Length)];

            for (int i = 0; i < NUM_OF_PULSES; i++)
            {
                AbstractGoTween animation = pulseAnimation(fadeInColor);
                animation.play();
                yield return StartCoroutine(animation.waitForCompletion());
                // With the defaults, two pulses are separated by a 0.1 s pause.
                yield return new WaitForSeconds(DELAY_BETWEEN_REEL);
            }
        }

        private AbstractGoTween getChangeLightTween(SpriteRenderer light, Color color, float alpha, float duration)
        {
            GoTweenConfig config = new GoTweenConfig();
            // Keeps the color's RGB and replaces its alpha. Relative is false, so the tween moves
            // to this absolute color.
            ColorTweenProperty colorTween = new ColorTweenProperty("color", new Color(color.r, color.g, color.b, alpha), false);
            config.addTweenProperty(colorTween);
            GoTween tween = new GoTween(light, duration, config);
            return tween;
        }

    }
}
