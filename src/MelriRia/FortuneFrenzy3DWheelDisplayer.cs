/*
 * Drives a 3D prize-wheel sequence: a big reward wheel spins to a chosen slice, then a small wheel
 * spins to show a multiplier or a number of picks. SetupWheel must run first, because it supplies
 * the Animator, callbacks and multiplier values that ResetWheel and SpinWheel later use. The
 * SpinWheel coroutine chains the big spin, the small-wheel reveal, the small spin and the result
 * animation, then hands bonus results to the stored callback. Both spins use relative GoKit
 * rotation tweens that end on a computed angle, and per-frame handlers highlight the slice under
 * the needle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// Expects scene references for both wheels' slices, the cap, the needle, the particles and the
    /// sounds; Awake dereferences several of them without checks.
    /// </summary>
    public class FortuneFrenzy3DWheelDisplayer : MonoBehaviour {
        /// <summary>
        /// Indexed the same way as the reward indices: SetupWheel writes slice i from
        /// wheelRewards[i], and the spin lands on RewardIndex.
        /// </summary>
        [SerializeField]
        private FortuneFrenzyWheelSlice[] m_BigWheelSlices;

        /// <summary>
        /// Slot i shows m_MultiplierValues[i] or PicksArray[i], and Awake caches its MeshRenderer
        /// at the same index.
        /// </summary>
        [SerializeField]
        private FortuneFrenzyWheelSlice[] m_MultiplierSlices;

        [SerializeField]
        private GameObject RewardsWheel;
        [SerializeField]
        private GameObject MultiplierWheel;
        [SerializeField]
        private GameObject SmallWheelCap;
        [SerializeField]
        private GameObject WheelNeedle;
        [SerializeField]
        private AudioClip m_WheelSound;
        [SerializeField]
        private AudioClip m_WinSoundEffect;
        [SerializeField]
        private AudioClip m_wheelSpinSoundEffect;
        [SerializeField]
        private Material SmallWheelBonusMat;
        [SerializeField]
        private Material SmallWheelMultMat;
        [SerializeField]
        private Material SmallWheelRespinMat;
        [SerializeField]
        private GameObject WheelScreen;

        /// <summary>
        /// Filled in Awake at matching indices so the set-values methods can swap materials without
        /// calling GetComponent.
        /// </summary>
        private MeshRenderer[] m_MultiplierSlicesMeshRenderer;
        private AudioSource m_WheelSpinTickSound;
        [SerializeField]
        private GameObject SpotLight;
        [SerializeField]
        private tk2dUIItem SpinButton;

        /// <summary>
        /// Shared easing curve for both wheel spins; its shape sets how fast the wheel slows within
        /// the fixed duration.
        /// </summary>
        [SerializeField]
        private AnimationCurve curve;

        private float RANDOM_OFFSET;

        [SerializeField]
        private GameObject wheelButtonObject;

        [SerializeField]
        private GameObject onLandSmallParticleEffect;
        [SerializeField]
        private GameObject onLandParticleEffect;

        [SerializeField]
        private GameObject m_SpinTextObject;
        [SerializeField]
        private GameObject m_FrenzyTextObject;

        [SerializeField]
        private ParticleSystem m_MultiplierAddParticlePrefab;

        [SerializeField]
        private ParticleSystem m_ButtonParticle;
        [SerializeField]
        private ParticleSystem m_ButtonReadyParticle;
        
        public Action OnWheelSpinSoundClicked;

        /// <summary>
        /// Filled by SetupWheel; SpinWheel searches it for the multiplier result, so its order must
        /// match the small wheel's slice order.
        /// </summary>
        private int[] m_MultiplierValues;
        private int m_CurrentBigWheelIndex;
        private int m_CurrentSmallWheelIndex;
        private Action m_OnComplete;
        private Action<FortuneFrenzyWheelResultData> m_OnBonusDisplay;
        private Quaternion m_OriginalZrotation;
        private Vector3 m_originalRotationSmallWheelCap;
        /// <summary>
        /// Not found in Awake but passed into SetupWheel, so ResetWheel, SpinWheel and
        /// EndExperience need SetupWheel to have run first.
        /// </summary>
        private Animator m_Animator;
        private Animator spinButtonAnimator;

        private int m_Score;

        [SerializeField]
        private AudioClip m_NeedleHitSound;

        /// <summary>
        /// Public getter and setter so that addScore's IntTweenProperty can reach this value by the
        /// name "ScoreProp".
        /// </summary>
        public int ScoreProp {
            get {
                return this.m_Score;
            }
            set {
                m_Score = value;
            }
        }

        private void Awake() {
            // Captured once so that SetupWheel and ResetWheel can return the cap to this pose
            // after the reveal animation rotates it away.
            m_originalRotationSmallWheelCap = SmallWheelCap.transform.localRotation.eulerAngles;
            m_MultiplierSlicesMeshRenderer = new MeshRenderer[m_MultiplierSlices.Length];
            for (int i = 0; i < m_MultiplierSlices.Length; i++) {
                m_MultiplierSlicesMeshRenderer[i] = m_MultiplierSlices[i].gameObject.GetComponent<MeshRenderer>();
            }
            // Subscribed once here; the handler disables the button itself, so repeat clicks are
            // ignored until OnWheelIntro enables it again.
            this.SpinButton.OnClick += onSpinButtonClicked;
            spinButtonAnimator = wheelButtonObject.GetComponent<Animator>();
        }

        public void OnWheelIntro() {
            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);
            this.SpinButton.enabled = true;
            AnimateSpinButtonHighlight(true);
            WheelScreen.SetActive(true);
            m_ButtonReadyParticle.Play();
        }

        private void AnimateSpinButtonHighlight(bool shouldAnimate) {
        }

        /// <summary>
        /// wheelRewards needs at least m_BigWheelSlices.Length entries. Cash slices get their score
        /// set to the reward, and every other slice gets its text cleared.
        /// </summary>
        public void SetupWheel(FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] wheelRewards, int[] multiplierValues, Action onComplete, Action<FortuneFrenzyWheelResultData> onBonusDisplay, Animator animator) {
            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);
            SpotLight.SetActive(true);
            m_Animator = animator;
            SmallWheelCap.transform.localRotation = Quaternion.Euler(m_originalRotationSmallWheelCap);
            // Crossfades the background music to the spin clip, which SpinWheel's bonus path and
            // EndExperience later fade out.
            SoundManager.sharedManager().crossInBackgroundMusic(m_wheelSpinSoundEffect);
            m_OnComplete = onComplete;
            m_MultiplierValues = multiplierValues;
            m_OnBonusDisplay = onBonusDisplay;
            for (int i = 0; i < m_BigWheelSlices.Length; i++) {
                if (wheelRewards[i].Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.CASH) {
                    m_BigWheelSlices[i].score = (int)wheelRewards[i].Reward;
                }
                else {
                    m_BigWheelSlices[i].m_Text.text = string.Empty;
                }
                m_OriginalZrotation = RewardsWheel.transform.rotation;
            }
        }

        /// <summary>
        /// Clears each pending trigger before setting FocusOnBigWheel, so a trigger left over from
        /// a previous round cannot fire a stale transition. The cap is tweened back over one
        /// second.
        /// </summary>
        public void ResetWheel() {
            m_Animator.ResetTrigger("FocusOnBigWheel");
            m_Animator.ResetTrigger("WheelReelsReturn");
            m_Animator.SetTrigger("FocusOnBigWheel");
            m_Animator.ResetTrigger("SmallWheelToBigWheelMultiplier");
            m_Animator.ResetTrigger("ExitBigWheelMultiplier");
            m_SpinTextObject.SetActive(true);
            m_FrenzyTextObject.SetActive(false);
            SmallWheelCap.transform.localRotationTo(1f, m_originalRotationSmallWheelCap);
            m_ButtonReadyParticle.Stop();
        }

        /// <summary>
        /// Two one-second waits give the animator time to move from the small wheel to the big
        /// wheel and back. The landed slice's score is replaced with the final reward while the
        /// particle plays on it.
        /// </summary>
        private IEnumerator multiplyWheelValueRoutine(FortuneFrenzyWheelResultData wheelData, int indexToStop) {
            m_Animator.SetTrigger("SmallWheelToBigWheelMultiplier");
            yield return new WaitForSeconds(1.0f);

            ParticleSystem particle = Instantiate(m_MultiplierAddParticlePrefab) as ParticleSystem;
            // Passing false keeps the prefab's local offsets, so the particle sits on the slice
            // wherever that slice is now.
            particle.transform.SetParent(m_BigWheelSlices[indexToStop].transform, false);
            m_BigWheelSlices[indexToStop].score = wheelData.Reward;

            yield return new WaitForSeconds(1.0f);

            m_Animator.SetTrigger("ExitBigWheelMultiplier");
        }

        /// <summary>
        /// The result is fixed before this runs: the spins only animate toward indices already
        /// stored in wheelData. Cash rewards lead to a multiplier spin, bonus rewards lead to a
        /// picks spin, and any other type returns the reels.
        /// </summary>
        public IEnumerator SpinWheel(FortuneFrenzyWheelResultData wheelData) {
            m_SpinTextObject.SetActive(false);
            m_FrenzyTextObject.SetActive(true);

            m_Animator.SetTrigger("ZoomInWheel");

            // The big wheel is treated as 16 slices, spinning two full turns plus the offset over
            // 15 seconds.
            yield return StartCoroutine(spinBigWheelObject(RewardsWheel, 16, wheelData.BigWheelPrize.RewardIndex, 15.0f, 2));
            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.CASH) {
                setMultiplierValues();
                yield return StartCoroutine(revealSmallWheelValuesAnimation());
                // Takes the first slot whose value equals the reward, so with duplicate values the
                // wheel always lands on the earliest one.
                int indexOfMultiplier = -1;
                for (int i = 0; i < m_MultiplierValues.Length; i++) {
                    if (wheelData.MultiplierReward == m_MultiplierValues[i]) {
                        indexOfMultiplier = i;
                        break;
                    }
                }
                int smallWheelStopIndex = indexOfMultiplier;

                yield return new WaitForSeconds(0.5f);

                // The small wheel has 5 slices and spins three extra turns over 8 seconds.
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, smallWheelStopIndex, 8.0f, 3));

                // A zero multiplier shows a blank respin slot (see setMultiplierValues), so the
                // big-wheel value is only rewritten for positive results.
                if (wheelData.MultiplierReward > 0) {
                    yield return StartCoroutine(multiplyWheelValueRoutine(wheelData, wheelData.BigWheelPrize.RewardIndex));
                }
                if (m_WheelSpinTickSound != null) {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }
            }
            else if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS) {
                // The small wheel is relabelled with pick counts; which entry is chosen is found
                // by searching PicksArray for wheelData.Picks.
                setPicksValues(wheelData);
                yield return StartCoroutine(revealSmallWheelValuesAnimation());
                int indexOfPickes = -1;
                for (int i = 0; i < wheelData.PicksArray.Length; i++) {
                    if (wheelData.PicksArray[i] == wheelData.Picks) {
                        indexOfPickes = i;
                        break;
                    }
                }

                yield return new WaitForSeconds(0.5f);

                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, indexOfPickes, 8.0f, 3));
                if (m_WheelSpinTickSound != null) {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }

                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                WheelScreen.SetActive(false);
                SpotLight.SetActive(true);
                // Runs only on the bonus path, after the screen is hidden, so the bonus display
                // takes over from the wheel.
                m_OnBonusDisplay(wheelData);
            }
            else {
                m_Animator.SetTrigger("WheelReelsReturn");
            }
        }

        /// <summary>
        /// The relative tween adds finalPos to the current y angle, and the (360 - y) term cancels
        /// that start angle. Example: 16 slices, so angle 22.5; index 3 gives angleToStop 292.5.
        /// Starting at y 100: 720 + 292.5 + 260 = 1272.5, and 100 + 1272.5 = 1372.5, which minus
        /// 1080 is 292.5. The wheel ends there whatever its start angle.
        /// </summary>
        private IEnumerator spinBigWheelObject(GameObject objectToSpin, int numberOfSlices, int indexToStop, float duration, int numOfSpins) {
            float angle = 360f / numberOfSlices;
            float angleToStop = 360 - (indexToStop * angle);
            float finalPos = (360 * numOfSpins) + angleToStop + (360 - objectToSpin.transform.localEulerAngles.y % 360);
            GoTween rotation = objectToSpin.transform.localEulerAnglesTo(duration, new Vector3(0, finalPos, 0), true);

            rotation.easeCurve = curve;
            rotation.easeType = GoEaseType.AnimationCurve;

            float needleRange = 0.0f;

            bool lastUpdateWasHit = false;
            // Runs on every tween update to drive both the needle kick and the slice highlight
            // from the wheel's current y angle.
            rotation.setOnUpdateHandler((_t) => {
                // We'll treat each slice as if it was centered at 0.0, not 0.5
                float offset = 0.3f;

                // This is the equation for how hit_pct changes as the wheel spins
                float hitPct = Mathf.Clamp(
                    Mathf.Abs(((objectToSpin.transform.localRotation.eulerAngles.y / angle) + offset) % 1 - 0.5f) - .25f,
                    0.0f,
                    1.0f
                );

                // If we exceed our previous maximum (the visual of the needle)
                if (needleRange < hitPct * 4.0f) {
                    // The needle jumps to each new peak, and the sound plays only on the first
                    // update of a rising run, so one slice edge gives one tick.
                    needleRange = hitPct * 4.0f;
                    if (lastUpdateWasHit == false) {
                        SoundManager.sharedManager().playEffectFromClip(m_NeedleHitSound);
                    }
                    lastUpdateWasHit = true;
                }
                else {
                    lastUpdateWasHit = false;
                }

                // Convert the spin rotation to discrete increments based on
                // the number of slices and increments we have
                int s = (m_BigWheelSlices.Length - ((int)(objectToSpin.transform.localRotation.eulerAngles.y / angle))) % m_BigWheelSlices.Length;

                SliceHighlighter sliceH = m_BigWheelSlices[s].GetComponent<SliceHighlighter>();
                int s2 = (s + 1) % m_BigWheelSlices.Length;
                SliceHighlighter sliceH2 = m_BigWheelSlices[s2].GetComponent<SliceHighlighter>();
                sliceH.Highlight();
                // Only the next slice is dimmed, which assumes the wheel moves one slice at a time
                // between updates.
                sliceH2.Dim();
                // Each update decays the needle toward rest, so the kick fades between edges; the
                // decay is per update, not per second.
                needleRange *= 0.95f;

                Vector3 no_hit = new Vector3(0.0f, 0.0f, 0f);
                Vector3 max_hit = new Vector3(0.0f, -75f, 0f);

                Vector3 euler = Vector3.Lerp(no_hit, max_hit, needleRange);
                WheelNeedle.transform.localRotation = Quaternion.Euler(euler);
            });
            Go.addTween(rotation);

            // Waits the tween's full duration, so the landing effects start once the wheel has
            // stopped.
            yield return new WaitForSeconds(duration);
            // Call big wheel landing rotation particles
            var particleEffect = (GameObject)GameObject.Instantiate(onLandParticleEffect);
            particleEffect.transform.parent = m_BigWheelSlices[indexToStop].transform;
            particleEffect.transform.localPosition = Vector3.zero;
            particleEffect.transform.localRotation = Quaternion.identity;

            // Ten highlight-then-dim passes 0.2 seconds apart flash the winning slice for about
            // two seconds.
            for (int i = 0; i < 10; i++) {
                SliceHighlighter propertyBlockHolder = m_BigWheelSlices[indexToStop].GetComponent<SliceHighlighter>();
                propertyBlockHolder.Highlight();
                propertyBlockHolder.Dim();
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Uses the same landing-angle arithmetic as spinBigWheelObject but has no needle. The
        /// slice step is integer division, 360 / 5 = 72, so counts that do not divide 360 would
        /// truncate.
        /// </summary>
        private IEnumerator spinWheelObject(GameObject objectToSpin, int numberOfSlices, int indexToStop, float duration, int numOfSpins) {
            float angle = 360f / numberOfSlices;
            float angleToStop = 360 - (indexToStop * angle);
            float finalPos = (360 * numOfSpins) + angleToStop + (360 - objectToSpin.transform.localEulerAngles.y % 360);
            GoTween rotation = objectToSpin.transform.localEulerAnglesTo(duration, new Vector3(0, finalPos, 0), true);

            rotation.easeCurve = curve;
            rotation.easeType = GoEaseType.AnimationCurve;

            rotation.setOnUpdateHandler(_t => {
                int wheelValueOffset = 360 / numberOfSlices;
                // With 72-degree steps, y in [72, 144) gives (5 - 1) % 5 = 4; the count runs
                // opposite to the rotation, as on the big wheel.
                int s = (m_MultiplierSlices.Length - ((int)(objectToSpin.transform.localRotation.eulerAngles.y / wheelValueOffset))) % m_MultiplierSlices.Length;
                SliceHighlighter sliceH = m_MultiplierSlices[s].GetComponent<SliceHighlighter>();
                int s2 = (s + 1) % m_MultiplierSlices.Length;
                SliceHighlighter sliceH2 = m_MultiplierSlices[s2].GetComponent<SliceHighlighter>();
                sliceH.Highlight();
                sliceH2.Dim();
            });
            Go.addTween(rotation);
            yield return new WaitForSeconds(duration);

            // Call small wheel landing rotation particles
            var particleEffect = (GameObject)GameObject.Instantiate(onLandSmallParticleEffect);
            particleEffect.transform.parent = m_MultiplierSlices[indexToStop].transform;
            particleEffect.transform.localPosition = Vector3.zero;
            particleEffect.transform.localRotation = Quaternion.identity;

            for (int i = 0; i < 10; i++) {
                SliceHighlighter propertyBlockHolder = m_MultiplierSlices[indexToStop].GetComponent<SliceHighlighter>();
                propertyBlockHolder.Highlight();
                propertyBlockHolder.Dim();
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Swings the cap away over one second while the camera closes in; the 1.5-second wait lets
        /// the values show before the small spin starts.
        /// </summary>
        private IEnumerator revealSmallWheelValuesAnimation() {
            SmallWheelCap.transform.localRotationTo(1.0f, new Vector3(-180.0f, -30.0f, 0.0f));
            m_Animator.ResetTrigger("CameraCloseUp");
            m_Animator.SetTrigger("CameraCloseUp");
            yield return new WaitForSeconds(1.5f);
        }

        /// <summary>
        /// Ends the round on screen: it hides the wheel screen, fades the spin music and returns
        /// the reels through the animator.
        /// </summary>
        public void EndExperience(int score) {
            WheelScreen.SetActive(false);
            SpotLight.SetActive(true);
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            m_Animator.ResetTrigger("WheelReelsReturn");
            m_Animator.SetTrigger("WheelReelsReturn");
        }

        /// <summary>
        /// Tweens ScoreProp by scoreToAdd (relative: true) over one second, going through the
        /// property by name rather than setting m_Score directly.
        /// </summary>
        private void addScore(int scoreToAdd) {
            GoTweenConfig tweenConfig = new GoTweenConfig();
            IntTweenProperty property = new IntTweenProperty("ScoreProp", scoreToAdd, true);

            tweenConfig.addTweenProperty(property);

            GoTween tween = new GoTween(this, 1.0f, tweenConfig, (AbstractGoTween tweenRef) => {

            });
            Go.addTween(tween);
        }

        /// <summary>
        /// Needs at least as many small slices as multiplier values. Nonzero entries show "X" plus
        /// the value, for example 3 shows "X3", with the multiplier material; zero shows a blank
        /// respin slot.
        /// </summary>
        private void setMultiplierValues() {
            for (int i = 0; i < m_MultiplierValues.Length; i++) {
                if (m_MultiplierValues[i] != 0) {
                    m_MultiplierSlices[i].m_Text.text = "X" + m_MultiplierValues[i];
                    m_MultiplierSlicesMeshRenderer[i].material = SmallWheelMultMat;
                }
                else {
                    m_MultiplierSlices[i].m_Text.text = string.Empty;
                    m_MultiplierSlicesMeshRenderer[i].material = SmallWheelRespinMat;
                }
            }
        }

        /// <summary>
        /// Loops over m_MultiplierValues.Length, so PicksArray needs at least that many entries.
        /// Every slot gets the bonus material and a label like "2 PICKS".
        /// </summary>
        private void setPicksValues(FortuneFrenzyWheelResultData wheelData) {
            for (int i = 0; i < m_MultiplierValues.Length; i++) {
                m_MultiplierSlices[i].m_Text.text = wheelData.PicksArray[i] + " PICKS";
                m_MultiplierSlicesMeshRenderer[i].material = SmallWheelBonusMat;
            }
        }

        /// <summary>
        /// Stops the idle ready particle and plays the press particle, then disables the button
        /// before notifying listeners, so a fast second tap cannot fire twice.
        /// </summary>
        private void onSpinButtonClicked() {
            m_ButtonParticle.gameObject.SetActive(true);
            m_ButtonParticle.Play();
            m_ButtonReadyParticle.Stop();
            playSpinButtonTween();
            this.SpinButton.enabled = false;
            AnimateSpinButtonHighlight(false);
            if (OnWheelSpinSoundClicked != null) {
                OnWheelSpinSoundClicked();
            }
        }

        /// <summary>
        /// The chain repeats without end, ping-ponging the needle to -20 degrees, so callers must
        /// destroy it. The click sound plays only on forward legs, not on the return.
        /// </summary>
        private GoTweenChain getNeedleTween(float duration) {
            GoTweenCollectionConfig collectionConf = new GoTweenCollectionConfig();
            collectionConf.setIterations(-1);
            collectionConf.setLoopType(GoLoopType.PingPong);
            GoTween forwards = WheelNeedle.transform.localRotationTo(duration, new Vector3(0.0f, -20.0f, 0.0f));
            GoTweenChain tweenChain = new GoTweenChain(collectionConf);
            tweenChain.setonIterationStartHandler((t) => {
                if (!t.isLoopingBackOnPingPong) {
                    SoundManager.sharedManager().playEffect(m_WheelSound);
                }
            });
            tweenChain.append(forwards);
            return tweenChain;
        }

        /// <summary>
        /// Scales the cap to 95 percent in 0.1 seconds, then back in 0.05 seconds, as one press
        /// bounce.
        /// </summary>
        private void playSpinButtonTween() {
            GoTweenCollectionConfig tweenColl = new GoTweenCollectionConfig();
            tweenColl.setIterations(1);
            tweenColl.setLoopType(GoLoopType.Restart);


            // Read at call time, so a bounce that starts mid-tween would take the shrunken scale
            // as its base.
            Vector3 originalScale = SmallWheelCap.transform.localScale;

            GoTween scaleDown = SmallWheelCap.transform.scaleTo(0.1f, originalScale * 0.95f);
            GoTween scaleUp = SmallWheelCap.transform.scaleTo(0.05f, originalScale);
            GoTweenChain chain = new GoTweenChain(tweenColl);
            chain.append(scaleDown);
            chain.append(scaleUp);
            chain.play();
        }

        /// <summary>
        /// Runs a fast 0.1-second wobble for duration, then a slower 0.4-second one for
        /// slowDownDuration. Each infinite chain is destroyed and the needle reset to zero so
        /// nothing keeps ticking.
        /// </summary>
        private IEnumerator WheelNeedleCoroutine(float duration, float slowDownDuration) {
            GoTweenChain tween = getNeedleTween(0.1f);
            tween.play();
            yield return new WaitForSeconds(duration);
            tween.destroy();

            WheelNeedle.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            tween = getNeedleTween(0.4f);
            tween.play();

            yield return new WaitForSeconds(slowDownDuration);
            tween.destroy();
            WheelNeedle.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// The colour tween loops without end on renderer.material, which in Unity is a
        /// per-renderer material instance, so the pulse stays on this slice only. The wait only
        /// delays the caller and does not stop the tween.
        /// </summary>
        private IEnumerator playSmallSliceWinAnimation(float duration, MeshRenderer renderer) {
            if (m_WinSoundEffect != null) {
                SoundManager.sharedManager().playEffect(m_WinSoundEffect);
            }
            GoTweenConfig configColor = new GoTweenConfig();
            configColor.setIterations(-1);
            configColor.setLoopType(GoLoopType.PingPong);
            MaterialColorTweenProperty tweenColor = new MaterialColorTweenProperty(Color.white, "_HighLightC", false);
            configColor.addTweenProperty(tweenColor);
            GoTween MatColor = new GoTween(renderer.material, 0.25f, configColor);

            Go.addTween(MatColor);
            yield return new WaitForSeconds(duration);
        }
    }
}
