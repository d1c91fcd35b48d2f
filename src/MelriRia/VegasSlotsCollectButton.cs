/*
 * Drives a timed collect button and its progressive wheel bonus. Display is called with the
 * current availability; state changes trigger onStateChange, which either raises the coin or, when
 * the next collect is the last one needed, raises the bonus wheel. Display itself swaps the
 * particles and the timer text. A collect press advances the shared progression, lifts the coin,
 * invokes OnCollectPress, then flies the coin to the balance label and spawns a replacement.
 * Progression is read from and written to AppEnvironment, and the fill sprites mirror it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{

    public class VegasSlotsCollectButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public TMPro.TextMeshPro timeText;
        public GameObject collectSprite;
		public Action OnCollectPress;
        public GameObject timerObject;
        public GameObject collectTextSprite;
        private tk2dSprite collectTk2dSprite;
        public GameObject coinObject;
        public GameObject balanceLabel;
        public GameObject coinPrefab;
        public GameObject coinInstantiationPoint;
        public GameObject progressiveWheel;
        public GameObject[] progressFills;
        public GameObject collectButtonBlocker;
        public GameObject bigWheel;
        public GameObject wheelObject;
        public GameObject buttonObject;
        public tk2dUIItem wheelButton;
        public tk2dUIItem coinStoreOverideButton;

        public ParticleSystem[] collectParticleSystems;
        public ParticleSystem[] WheelParticles;

        /// <summary>
        /// previousState starts uninitialised; Display records the last state so one-time
        /// animations run only on transitions.
        /// </summary>
        private static readonly int UNINITIALIZED_STATE = 0;
        private static readonly int CAN_COLLECT_STATE = 1;
        private static readonly int TIMER_STATE = 2;
        private int previousState = UNINITIALIZED_STATE;

        private void Awake()
        {
			button.OnDown += onCollect;
            coinStoreOverideButton.gameObject.SetActive(false);
            wheelButton.OnClick += openWheelBonus;
			collectTk2dSprite = collectSprite.GetComponent<tk2dSprite>();
		}

        private void Start()
        {
            // Both wheel graphics spin endlessly from the first frame.
            runWheelSpinAnim(progressiveWheel.transform);
            runWheelSpinAnim(bigWheel.transform);
            setProgressionFills();
        }
        private void onCollect()
        {
            // Unsubscribed for the duration of the coin animation so repeated presses cannot
            // advance progression twice; it is re-subscribed in the completion handler.
            button.OnDown -= onCollect;
            setNewCollectProgression();
            GoTween coinUpTween = coinObject.transform.localPositionTo(0.75f, new Vector3(0, 35, 0), true);
            coinUpTween.setOnCompleteHandler(
                t =>
                {
                    // OnCollectPress is invoked without a null check, so it must be assigned
                    // before a collect.
                    OnCollectPress.Invoke();
                    StartCoroutine(shootCoinAfterDelay());
                    StartCoroutine(coinPeekRoutine());
                    button.OnDown += onCollect;
                });
            

            Go.addTween(coinUpTween);
        }
        public void Display(bool canCollect, string newTimeString)
		{
            // These transitions run onStateChange: can-collect to timer, and uninitialised or
            // timer to can-collect. Staying in a state, or starting in the timer state, runs
            // nothing.
            if ((previousState == CAN_COLLECT_STATE && !canCollect)
                 || (previousState == UNINITIALIZED_STATE && canCollect)
                 || (previousState == TIMER_STATE && canCollect)
                 )
            {
                onStateChange(canCollect);
            }

            if(canCollect)
            {
                previousState = CAN_COLLECT_STATE;
                collectTextSprite.SetActive(true);
                // One short of the required count means this collect completes the bonus, so wheel
                // particles replace the collect particles; e.g. with 5 required, progression 4.
                if (getCollectProgression() == GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS-1) 
                {
                    foreach (ParticleSystem p in collectParticleSystems)
                    {
                        p.Stop();
                    }
                    foreach (ParticleSystem p in WheelParticles)
                    {
                        if (!p.isPlaying)
                        {
                            p.Play();
                        }
                    }
                }
                else
                {
                    foreach (ParticleSystem p in collectParticleSystems)
                    {
                        p.Play();
                    }
                    foreach (ParticleSystem p in WheelParticles)
                    {
                        p.Stop();
                    }
                }
                timerObject.SetActive(false);
                gameObject.SetActive(true);
                collectSprite.SetActive(true);
                
            }
            else
            {
                previousState = TIMER_STATE;
                collectTextSprite.SetActive(false);
                foreach (ParticleSystem p in collectParticleSystems)
                {
                    p.Stop();
                }
                foreach (ParticleSystem p in WheelParticles)
                {
                    p.Stop();
                }
                timerObject.SetActive(true);
                timeText.text = newTimeString;
                
            }
        }

        /// <summary>
        /// Resets every fill to transparent, then fades in the first N over 0.4 s, where N is the
        /// progression. Nothing is shown once the progressive collect is completed, and
        /// progressFills needs at least N entries.
        /// </summary>
        private void setProgressionFills()
        {
            for (int i = 0; i < progressFills.Length; i++)
            {
                progressFills[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
            if (!AppEnvironment.instance.isProgressiveCollectCompleted())
            {
                for (int i = 0; i < getCollectProgression(); i++)
                {
                    Go.addTween(progressFills[i].GetComponent<SpriteRenderer>().Fade( 0.4f, 1));
                }
            }
        }
        /// <summary>
        /// Timing matters with coinPeekRoutine: this coin reaches the balance label after 2.1 s and
        /// is destroyed at about 2.11 s, before the replacement is assigned to coinObject at 2.2 s.
        /// </summary>
        private IEnumerator shootCoinAfterDelay()
        {
            yield return new WaitForSeconds(2);
            Go.addTween(coinObject.transform.positionTo(0.1f, balanceLabel.transform.position, false));
            yield return new WaitForSeconds(0.11f);
            
            Destroy(coinObject);
        }

        /// <summary>
        /// Disabling the button shows the coin-store override button in its place.
        /// </summary>
        public void setEnabled(bool isEnabled)
        {
            button.enabled = isEnabled;
            coinStoreOverideButton.gameObject.SetActive(!isEnabled);
        }

        private void onStateChange(bool canCollect)
		{
            if(canCollect)
            {
                // Same one-short-of-required check as Display: the bonus wheel comes up instead of
                // the coin.
                if(getCollectProgression()==GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS-1)
                {
                    runWheelFeature();
                }
                else
                {
                    runCollectAvailable();
                }
                
            }
            else
            {
                setProgressionFills();
            }
		}

        private int getCollectProgression()
        {
            return AppEnvironment.instance.getCollectProgression();
        }

        private void setNewCollectProgression()
        {
            AppEnvironment.instance.setNewCollectProgression();
        }

        IEnumerator coinPeekRoutine()
        {
            yield return new WaitForSeconds(2.2f);
            // Replaces the coin destroyed by shootCoinAfterDelay. Parenting it to this object
            // makes the following local 35-unit rise relative to the button.
            coinObject = Instantiate(coinPrefab, coinInstantiationPoint.gameObject.transform.position, Quaternion.identity) as GameObject;
            coinObject.transform.parent = transform;
            Go.addTween(coinObject.transform.localPositionTo(1, new Vector3(0, 35, 0), true));
        }
        private void runWheelSpinAnim(Transform target)
        {
            GoTweenConfig config = new GoTweenConfig();
            // One relative 360° z turn per 1.5 s, restarted forever.
            RotationTweenProperty prop =  new RotationTweenProperty(new Vector3( 0, 0, 360 ), true, true );
            config.loopType = GoLoopType.RestartFromBeginning;
            config.setIterations(-1);
            config.addTweenProperty(prop );
            GoTween tween = new GoTween( target, 1.5f, config, tween2 => {} );
            Go.addTween(tween);
        }

        private void runWheelFeature()
        {
            // Stays active until openWheelBonus turns it off.
            collectButtonBlocker.SetActive(true);
            GoTween wheelTween = wheelObject.transform.localPositionTo(1.5f, new Vector3(0, 200, 0), true);

            Go.addTween(wheelTween);
            Go.addTween(buttonObject.transform.localPositionTo(1.5f, new Vector3(0, 75, 0), true));
        }

        private void openWheelBonus()
        {
            // Lowers the wheel by 200 in world space and the button by 75 locally, then advances
            // the progression and invokes OnCollectPress as a normal collect does.
            GoTween wheelTween = wheelObject.transform.positionTo(1.5f, new Vector3(0, -200, 0), true);
            Go.addTween(buttonObject.transform.localPositionTo(1.5f, new Vector3(0, -75, 0), true));
            Go.addTween(wheelTween);
            setNewCollectProgression();
            OnCollectPress.Invoke();
            collectButtonBlocker.SetActive(false);
        }

        private void runCollectAvailable()
        {
            // Active only while the coin rises 35 units over 1 s; the completion handler turns it
            // off.
            collectButtonBlocker.SetActive(true);
            GoTween coinUpTween = coinObject.transform.localPositionTo(1, new Vector3(0, 35, 0), true);
            coinUpTween.setOnCompleteHandler(
                t =>
                {
                    collectButtonBlocker.SetActive(false);
                });
            Go.addTween(coinUpTween);
        }
    }
}
