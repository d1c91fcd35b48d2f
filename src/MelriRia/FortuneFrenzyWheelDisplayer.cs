/*
 * Drives a two-wheel bonus display: SetupWheel labels a sixteen-slice rewards wheel and stores the
 * callbacks, then SpinWheel spins that wheel to the chosen reward. For WIN or BONUS results it
 * relabels a five-slice second wheel with multipliers or pick counts and spins it too. Each spin
 * is a Go tween on the wheel's z rotation with a looped tick sound, whose handle is shared in
 * m_WheelSpinTickSound so later steps can stop it. A BONUS result ends by passing the result data
 * to the bonus callback, while EndExperience counts the win text up and then calls the completion
 * callback.
 */
using UnityEngine;
using System.Collections;
using TMPro;

namespace MelriRia
{
    public class FortuneFrenzyWheelDisplayer : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_Slice;
        [SerializeField]
        private GameObject m_MultiplierSlice;
        [SerializeField]
        private GameObject RewardsWheel;
        [SerializeField]
        private GameObject MultiplierWheel;
        [SerializeField]
        TextMeshPro[] m_MultiplierValuesText;

        [SerializeField]
        private AudioClip m_WheelSound;
        [SerializeField]
        private AudioClip m_wheeLSpinSoundEffect;
        /// <summary>
        /// Handle of the looping tick sound; each spin replaces it, and the tween completion
        /// handler, SpinWheel and the end coroutine stop it.
        /// </summary>
        private AudioSource m_WheelSpinTickSound;
        private float RANDOM_OFFSET;
        private int[] m_MultiplierValues;
        private int m_CurrentBigWheelIndex;
        private int m_CurrentSmallWheelIndex;
        
        private System.Action m_OnComplete;
        private System.Action<FortuneFrenzyWheelResultData> m_OnBonusDisplay;
        private Quaternion m_OriginalZrotation;
        [SerializeField]
        private TextMeshPro m_WinText;
        [SerializeField]
        private GameObject m_WinTextContainter;
        int m_Score;

        /// <summary>
        /// Driven by name from the IntTweenProperty tweens below, so every tween step rewrites the
        /// win text through this setter; renaming it breaks those tweens.
        /// </summary>
        public int ScoreProp
        {
            get { return m_Score; }
            set { m_Score = value; m_WinText.text = Tools.getNumericFormatString(m_Score); }
        }

        void Awake()
        {
            // The win text stays hidden until the end coroutine shows it and scales it in.
            m_WinTextContainter.SetActive(false);
        }

        /// <summary>
        /// Must be called before SpinWheel. The template m_Slice itself becomes slice 0 and each
        /// further reward gets a clone, so the wheel has one slice per reward; clones for BONUS
        /// rewards show "B".
        /// </summary>
        public void SetupWheel(FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] wheelRewards, int[] multiplierValues, System.Action onComplete, System.Action<FortuneFrenzyWheelResultData> onBonusDisplay)
        {
            SoundManager.sharedManager().crossInBackgroundMusic(m_wheeLSpinSoundEffect);
            m_OnComplete = onComplete;
            m_MultiplierValues = multiplierValues;
            m_OnBonusDisplay = onBonusDisplay;
            FortuneFrenzyWheelSlice wheelSlice = m_Slice.GetComponent<FortuneFrenzyWheelSlice>();
            wheelSlice.m_Text.text = wheelRewards[0].Reward.ToString();

            for(int i = 1; i < wheelRewards.Length;i++)
            {
                GameObject wheelSliceObj = (GameObject)Object.Instantiate(m_Slice);
                wheelSlice = wheelSliceObj.GetComponent<FortuneFrenzyWheelSlice>();
                if (wheelRewards[i].Type != FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
                {
                    wheelSlice.m_Text.text = Tools.convetToThreeDigitWithEnding(wheelRewards[i].Reward);
                }
                else
                {
                    wheelSlice.m_Text.text = "B";
                }
                // Passing false keeps the clone's local transform values, so the rotation set next
                // is measured against the rewards wheel.
                wheelSliceObj.transform.SetParent(RewardsWheel.transform, false);
                // Each slice sits 22.5 degrees (360 / 16) past the previous one, measured from the
                // template's own angle, e.g. slice 4 is 90 degrees on from slice 0; this matches
                // the 16 slices SpinWheel passes to spinWheelObject.
                Vector3 localRotation = new Vector3(0, 0, i * 22.5f + m_Slice.transform.localRotation.eulerAngles.z);
                wheelSliceObj.transform.localRotation = Quaternion.Euler(localRotation);
                m_OriginalZrotation = RewardsWheel.transform.rotation;
            }

            // The multiplier labels start blank and are only filled once a spin result picks which
            // set of labels to show.
            for(int i = 0; i < m_MultiplierValuesText.Length;i++)
            {
                m_MultiplierValuesText[i].text = string.Empty;
            }
		}
        /// <summary>
        /// Coroutine, to be run through StartCoroutine. Result types other than WIN and BONUS only
        /// spin the rewards wheel and then return.
        /// </summary>
        public IEnumerator SpinWheel(FortuneFrenzyWheelResultData wheelData)
        {
           
            // Waits for the full spin plus its pause before the second wheel is touched.
            yield return StartCoroutine(spinWheelObject(RewardsWheel, 16, wheelData.BigWheelPrize.RewardIndex, 6f, 1));

            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.WIN)
            {
                yield return StartCoroutine(changeMultiplierValuesAnimation());
                int indexOfMultiplier = -1;
                // Finds the first slot holding the awarded multiplier; that slot is the stop index
                // on the five-slice wheel, so m_MultiplierValues must be in the same order as the
                // text slots. With no match the index stays -1.
                for (int i = 0; i < m_MultiplierValues.Length; i++)
                {
                    if (wheelData.MultiplierReward == m_MultiplierValues[i])
                    {
                        indexOfMultiplier = i;
                        break;
                    }
                }
                int smallWheelStopIndex = indexOfMultiplier;
                yield return new WaitForSeconds(0.5f);
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, smallWheelStopIndex, 6f, 1));
                if(m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }
            }

            if (wheelData.BigWheelPrize.Type == FortuneFrenzyBonusScoreGenerator.eFortuneFrenzyRewardType.BONUS)
            {
                yield return StartCoroutine(changeMultiplierValuesToPickValuesAnimation(wheelData));
                int indexOfPickes = -1;
                // Same lookup as the WIN branch, but the stop slot is the position of the awarded
                // pick count in PicksArray, the same order the pick labels are written in.
                for (int i = 0; i < wheelData.PicksArray.Length; i++)
                {
                    if (wheelData.PicksArray[i] == wheelData.Picks)
                    {
                        indexOfPickes = i;
                        break;
                    }
                }
                yield return new WaitForSeconds(0.5f);
                yield return StartCoroutine(spinWheelObject(MultiplierWheel, 5, indexOfPickes, 6f, 1));
                if (m_WheelSpinTickSound != null)
                {
                    SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
                }

                // On this path the bonus callback receives the full result data and m_OnComplete
                // is not called.
                SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
                m_OnBonusDisplay(wheelData);
            }
        }
        
        /// <summary>
        /// Turns objectToSpin about z for numOfSpins full turns so that slot indexToStop lands
        /// where slot 0 sits at rotation zero.
        /// </summary>
        IEnumerator spinWheelObject(GameObject objectToSpin,int numberOfSlices, int indexToStop, float duration, int numOfSpins)
        {
            float angle = 360f / numberOfSlices;
            // With 16 slices, index 3 and one spin: 360 - 3 * 22.5 = 292.5 plus the last term.
            // The last term cancels the wheel's current z angle in degrees.
            float finalZPos = 360 * numOfSpins - (indexToStop * angle) + (360 - objectToSpin.transform.localRotation.eulerAngles.z);
            m_WheelSpinTickSound = SoundManager.sharedManager().PlayEffectLooped(m_WheelSound);
            // Passing true makes the end value an offset from the current rotation in Go, which is
            // why finalZPos cancels the current angle: the wheel ends at an absolute z of minus
            // indexToStop times angle, e.g. -67.5 degrees for index 3 of 16, whatever its start.
            GoTween rotationTween = objectToSpin.transform.localRotationTo(duration, new Vector3(0, 0, finalZPos), true);
            rotationTween.easeType = GoEaseType.QuadOut;
            rotationTween.setOnCompleteHandler((t)=>
            {
                SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
            });
            Go.addTween(rotationTween);
            
            // A fixed wait rather than a wait on the tween: the extra 1.5 s is the pause after the
            // wheel settles before the caller continues.
            yield return new WaitForSeconds(duration + 1.5f);
           
        }

        /// <summary>
        /// Scales the wheel up to 1.01 over 0.2 s, swaps the labels at that peak, then eases it
        /// back to 1 over 0.3 s. Needs at least as many text slots as PicksArray has entries.
        /// </summary>
        IEnumerator changeMultiplierValuesToPickValuesAnimation(FortuneFrenzyWheelResultData wheelData)
        {
            GoTween scaleDownTween = MultiplierWheel.transform.scaleTo(0.2f, Vector3.one * 1.01f);
            scaleDownTween.easeType = GoEaseType.BackIn;
            scaleDownTween.play();

            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < wheelData.PicksArray.Length; i++)
            {
                // e.g. a pick count of 5 shows "5 Picks".
                m_MultiplierValuesText[i].text = wheelData.PicksArray[i] + " Picks";
            }

            GoTween scaleUpTween = MultiplierWheel.transform.scaleTo(0.3f, Vector3.one);
            scaleUpTween.easeType = GoEaseType.BackOut;
            scaleUpTween.play();
            yield return new WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Same scale pulse as the pick version but writes the multiplier labels; needs one text
        /// slot per multiplier value.
        /// </summary>
        IEnumerator changeMultiplierValuesAnimation()
        {
            GoTween scaleDownTween = MultiplierWheel.transform.scaleTo(0.2f, Vector3.one * 1.01f);
            scaleDownTween.easeType = GoEaseType.BackIn;
            scaleDownTween.play();

            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < m_MultiplierValues.Length; i++)
            {
                // A zero multiplier is labelled RESPIN; any other value shows with an X prefix,
                // e.g. X3 for 3.
                if (m_MultiplierValues[i] != 0)
                {
                    m_MultiplierValuesText[i].text = "X" + m_MultiplierValues[i];
                }
                else
                {
                    m_MultiplierValuesText[i].text = "RESPIN";
                }
            }

            GoTween scaleUpTween = MultiplierWheel.transform.scaleTo(0.3f, Vector3.one);
            scaleUpTween.easeType = GoEaseType.BackOut;
            scaleUpTween.play();
            yield return new WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Fades the secondary music at once, then runs the count-up; m_OnComplete fires about 4 s
        /// later.
        /// </summary>
        public void EndExperience(int score)
        {
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            StartCoroutine(endExperienceCoroutine(score));
        }
        IEnumerator endExperienceCoroutine(int score)
        {
            if (m_WheelSpinTickSound != null)
            {
                SoundManager.sharedManager().StopEffectLooped(m_WheelSpinTickSound);
            }
            
            // The container starts at zero scale and the score at zero, so the 1 s grow to double
            // size and the 2 s count-up both start from nothing.
            m_WinTextContainter.SetActive(true);
            m_WinTextContainter.transform.localScale = Vector3.zero;
            ScoreProp = 0;
            GoTween scaleTween = m_WinTextContainter.transform.scaleTo(1f, Vector3.one * 2f);
            GoTweenConfig configuration = new GoTweenConfig();
            // Tweens ScoreProp on this component from its current value, 0, to score; each step
            // goes through the setter and reformats m_WinText.
            IntTweenProperty tweenProp = new IntTweenProperty("ScoreProp", score);
            configuration.addTweenProperty(tweenProp);
            GoTween tween = new GoTween(this, 2f, configuration, (tweenRef) =>
            {
            });
            Go.addTween(tween);
            Go.addTween(scaleTween);
            
            // The fixed 4 s wait covers the 2 s count-up plus a hold on the final number before
            // completion.
            yield return new WaitForSeconds(4f);
            m_OnComplete();
        }
        private void addScore(int scoreToAdd)
        {
            
            GoTweenConfig configuration = new GoTweenConfig();
            // The true flag makes this relative, adding scoreToAdd to the current ScoreProp over 1
            // s instead of tweening to an end value.
            IntTweenProperty tweenProp = new IntTweenProperty("ScoreProp", scoreToAdd, true);
            configuration.addTweenProperty(tweenProp);
            GoTween tween = new GoTween(this, 1f, configuration, (tweenRef) =>
            {
            });
            Go.addTween(tween);
            
        }
    }

    /// <summary>
    /// Result holder read by SpinWheel: BigWheelPrize picks the branch, and MultiplierReward or
    /// Picks picks the stop slot on the second wheel.
    /// </summary>
    public class FortuneFrenzyWheelResultData
    {
        public FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult BigWheelPrize { get; set; }
        public int MultiplierReward { get; set; }
        public int Reward { get; set; }
        public int Picks { get; set; }
        /// <summary>
        /// Created here so addBonusPickResult can append without setup; duplicates are kept in
        /// insertion order.
        /// </summary>
        public System.Collections.Generic.List<int> PickResults = new System.Collections.Generic.List<int>();
        public int[] PicksArray { get; set; }

        public void addBonusPickResult(int pickResult)
        {
            PickResults.Add(pickResult);
        }
    }
}
