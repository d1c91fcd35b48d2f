/*
 * Runs a 3D money-catch mini-game. SetupBonus must supply the animator, the catch count and the
 * ordered results before the play button is clicked. Play spawns a fixed number of bills that
 * Update pushes around with random forces. Each valid tap removes a bill, awards the next queued
 * result through a score tween and respawns bills to keep the count full. When catches reach zero,
 * a coroutine stops the fan, fades everything out, closes the screen and reports the final score.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
    public class MoneyCatch3DController : MonoBehaviour
    {
        [SerializeField] private TextMeshPro m_RemainingCatchesText;
        [SerializeField] private TextMeshPro m_ScoreText;
        [SerializeField] private tk2dUIItem m_BillPrefab;
        [SerializeField] private GameObject m_Particles;
        [SerializeField] private PointsTween m_Points;
        [SerializeField] private GameObject InstructionsScreen;
        [SerializeField] private GameObject EndScreen;
        [SerializeField] private tk2dUIItem m_PlayButton;
        [SerializeField] private AudioClip m_MoneyPickEffect;
        [SerializeField] private AudioClip BackgroundSoundEffect;

        /// <summary>
        /// Number of bills kept on screen. Every catch is refilled back to this count.
        /// </summary>
        [SerializeField] private int MAX_NUM_OF_BILLS = 20;
        [SerializeField] private float Force = 50;
        [SerializeField] private float ForceVectorMagnitude = 100;

        /// <summary>
        /// Base depth for bills. Update offsets each bill from it by its scale.
        /// </summary>
        private float BillZOrder = -3;
        
        private AudioSource BackgroundSoundLooped;


        /// <summary>
        /// The setter updates the label, and the score tween drives this property through its name
        /// string, so renaming it breaks the tween.
        /// </summary>
        public int ScoreProp
        {
            get { return m_Score; }
            set
            {
                m_Score = value;
                m_ScoreText.text = m_Score.ToString();
            }
        }
        private int m_Score = 0;

        private int NumberOfCatches
        {
            get { return m_NumberOfCatches; }
            set
            {
                m_NumberOfCatches = value;
                m_RemainingCatchesText.text = m_NumberOfCatches.ToString();
            }
        }

        private int m_NumberOfCatches = 0;
        /// <summary>
        /// Counts live bills. It rises before spawning and drops on each catch, and it drives the
        /// refill.
        /// </summary>
        private int m_NumberOfCurrentBills = 0;

    
        
        private Screen m_Screen;

        //externally sent
        private System.Action<int> m_OnBonusEnded;
        private List<int> m_Results;

        //internal
        private Dictionary<tk2dUIItem, Rigidbody> m_ButtonToRigidBodyDict;
        private List<tk2dSprite> m_BillSprites;

        private bool bonusEnded;
        private GoTween m_ScoreTween;

        private void Awake()
        {
            EndScreen.SetActive(false);
            InstructionsScreen.SetActive(true);
            m_Screen = GetComponent<Screen>();
            m_BillSprites = new List<tk2dSprite>();
            m_ButtonToRigidBodyDict = new Dictionary<tk2dUIItem, Rigidbody>();
            ScoreProp = 0;
            NumberOfCatches = 0;
            BackgroundSoundLooped = SoundManager.sharedManager().PlayEffectLooped(BackgroundSoundEffect);
            m_PlayButton.OnClick += onPlayButtonClicked;
        }

        private void Update()
        {
            foreach (var button in m_ButtonToRigidBodyDict.Keys)
            {
                // Bigger bills sit nearer the camera: scale 1 gives z -4 and scale 0.5 gives z
                // -3.5.
                button.transform.position = new Vector3(button.transform.position.x, button.transform.position.y, BillZOrder - button.transform.localScale.x);
                // Each axis is random in ±ForceVectorMagnitude and then scaled by Force, so the
                // defaults push up to 5000 per axis. The z component is 0.
                Vector3 forceVector = new Vector3(Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude), Random.Range(-ForceVectorMagnitude, ForceVectorMagnitude));
                forceVector *= this.Force;
                m_ButtonToRigidBodyDict[button].AddForce(forceVector);
            }
            // Caught bills stay in the sprite list once destroyed; the Unity null check skips
            // them. Tinting stops at the end so the fade tweens can own the color.
            if (!bonusEnded && m_BillSprites != null)
            {
                for (int i = 0; i < m_BillSprites.Count; i++)
                {
                    if (m_BillSprites[i])
                    {
                        m_BillSprites[i].color = new Color(m_BillSprites[i].transform.localScale.x, m_BillSprites[i].transform.localScale.x, m_BillSprites[i].transform.localScale.x);
                    }
                }
            }
        }

        private void onPlayButtonClicked()
        {
            m_PlayButton.enabled = false;
            Destroy(InstructionsScreen);
            // Resetting first clears any trigger that was left pending. m_Animator comes from
            // SetupBonus.
            m_Animator.ResetTrigger("FanAnimation");
            m_Animator.SetTrigger("FanAnimation");
            instantiateBills(MAX_NUM_OF_BILLS);
        }

        private Animator m_Animator;
        public void SetupBonus(int numberOfCatches, List<int> results, System.Action<int> onBonusEnded , Animator animator)
        {
            m_Animator = animator;
            m_Results = results;
            NumberOfCatches = numberOfCatches;
            m_OnBonusEnded = onBonusEnded;
        }

        private void instantiateBills(int numOfBills)
        {
            // Bills spawn at x in -400 to 399 (the int overload excludes the max) and y 300.
            // Tapping them calls onCatchBill.
            m_NumberOfCurrentBills += numOfBills;
            for (var i = 0; i < numOfBills; i++)
            {
                tk2dUIItem bill = Object.Instantiate<GameObject>(m_BillPrefab.gameObject).GetComponent<tk2dUIItem>();
                m_BillSprites.Add(bill.GetComponent<tk2dSprite>());
                bill.transform.SetParent(transform, false);
                bill.transform.localPosition = new Vector3(Random.Range(-400, 400), 300, BillZOrder);
                bill.OnDownUIItem += onCatchBill;
                m_ButtonToRigidBodyDict.Add(bill, bill.GetComponent<Rigidbody>());
            }
            // Catching is allowed only after bills exist.
            m_CanCatch = true;
        }

        private bool m_CanCatch = false;

        private void onCatchBill(tk2dUIItem bill)
        {
            if (!m_CanCatch)
            {
                return;
            }
            // The bill is disabled even when nothing is awarded. If no catches or results remain,
            // it then stays in play inert.
            bill.enabled = false;
            if (NumberOfCatches > 0 && m_Results.Count > 0)
            {
                // Further taps are blocked until CheckIfBonusEnded reopens catching.
                m_CanCatch = false;
                SoundManager.sharedManager().playEffect(m_MoneyPickEffect, null);
                PointsTween points = Instantiate<PointsTween>(m_Points).GetComponent<PointsTween>();
                points.transform.position = bill.transform.position;
                Instantiate(m_Particles, bill.transform.position, Quaternion.identity);
                // Results are used front first: with [40, 10], the first catch shows +40.
                var result = m_Results[0];
                m_ButtonToRigidBodyDict.Remove(bill);
                Destroy(bill.gameObject);
                NumberOfCatches--;
                m_NumberOfCurrentBills--;
                points.m_Points.text = "+" + result;
                addScore(result);
                m_Results.RemoveAt(0);
            }

            // For example, with 19 bills left one bill is spawned, bringing the count back to 20.
            checkIfNeedInstantiateMoreBills();
            CheckIfBonusEnded();
        }

        private void addScore(int scoreToAdd)
        {
            // Completing any running tween jumps the score to that tween's end value, so additions
            // never overlap.
            if (m_ScoreTween != null)
            {
                m_ScoreTween.complete();
            }
            GoTweenConfig tweenConfig = new GoTweenConfig();
            IntTweenProperty prop = new IntTweenProperty("ScoreProp", scoreToAdd, true);
            tweenConfig.addTweenProperty(prop);
            m_ScoreTween = new GoTween(this, 1, tweenConfig, (tweenRef) =>
            {
            });
            Go.addTween(m_ScoreTween);
        }

        private void checkIfNeedInstantiateMoreBills()
        {
            if (m_NumberOfCurrentBills < MAX_NUM_OF_BILLS)
            {
                instantiateBills(MAX_NUM_OF_BILLS - m_NumberOfCurrentBills);
            }
        }

        private void CheckIfBonusEnded()
        {
            // At zero catches, catching stays closed and the end sequence starts. Otherwise taps
            // are allowed again.
            if (NumberOfCatches == 0) //bonus ended let them catch their last bill
            {
                m_CanCatch = false;
                StartCoroutine(endExperienceCoroutine());
            }
            else
            {
                m_CanCatch = true;
            }
        }


        IEnumerator endExperienceCoroutine()
        {
            // Forces the score to its final value before the end screen and the report.
            if (m_ScoreTween != null)
            {
                m_ScoreTween.complete();
            }
            
            m_Animator.SetTrigger("FanStopAnimation");
            bonusEnded = true;
            // A zero force makes Update's pushes do nothing, so the bills stop being driven while
            // they fade over 3 seconds.
            Force = 0;
            foreach (var button in m_ButtonToRigidBodyDict.Keys)
            {
                var spriteColorTween = button.gameObject.GetComponent<tk2dSprite>().Fade(3, 0);
                Go.addTween(spriteColorTween);
            }
            EndScreen.SetActive(true);
            // The end screen shows for 5 seconds, then its sprites fade over 3 seconds.
            yield return new WaitForSeconds(5);

            SpriteRenderer[] endScreenSprites = EndScreen.GetComponentsInChildren<SpriteRenderer>();

            for (int i = 0; i < endScreenSprites.Length; i++)
            {
                var endScreenSprite = endScreenSprites[i];
                Go.addTween(endScreenSprite.Fade(3, 0));
            }
            yield return new WaitForSeconds(3);
            m_Animator.ResetTrigger("FanStopAnimation");
            // The music stops and the score is reported only once the screen has finished closing.
            m_Screen.Close(() => {
                SoundManager.sharedManager().StopEffectLooped(BackgroundSoundLooped);
                m_OnBonusEnded(m_Score);
            });
        }
    }
}
