/*
 * Unity component showing hot road progress as a needle gauge with a tooltip. Setup stores how
 * many bonuses complete the gauge and shows the tooltip. DisplayInitialState and
 * DisplaySideExperience both tween the needle's z rotation by 140 times the collected fraction of
 * that target. A win also plays the needle particles for two seconds and calls onWinEnd after half
 * a second. The other displayer hooks are empty.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class HotRoadExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
        [SerializeField]
        private GameObject needle;

        [SerializeField]
        private ParticleSystem needleParticle;

        [SerializeField]
        private tk2dUIItem m_ToolTipButton;

        [SerializeField]
        private SpriteRenderer m_ToolTip;

	    /// <summary>
	    /// Guards onToolTipClicked, so clicks during a running show-and-hide sequence start nothing
	    /// new.
	    /// </summary>
	    private bool isAnimated;

        /// <summary>
        /// Divisor of the gauge fraction; only Setup sets it.
        /// </summary>
        private int m_TargetToCollect;

        void Awake()
        {
            // Particles are stopped at wake-up so they only play during a win.
            needleParticle.Stop();
            m_ToolTipButton.OnClick +=onToolTipClicked;
        }

        public void Setup(int numberOfBonusesToCollect)
        {
            m_TargetToCollect = numberOfBonusesToCollect;
            // Shows the tooltip once at setup, the same as a click would.
            onToolTipClicked();
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.HOT_ROAD_WIN)
                {
                    needleParticle.Play();
                    // The two delays run side by side: the needle turn and onWinEnd come after 0.5
                    // seconds, while the particles keep playing until 2 seconds.
                    StartCoroutine(Tools.waitRoutine(2f,
                        () =>
                        {
                            needleParticle.Stop();
                        }));
                    StartCoroutine(Tools.waitRoutine(0.5f,
                    () =>
                    {
                        HotRoadExperienceWin hotRoadWin = (HotRoadExperienceWin)win;

                        float rotZ = needle.transform.localRotation.z;
                        int currentCollected = hotRoadWin.m_ResultData.CurrentCollected;
                        // With 3 collected of a target of 10 the fraction is 0.3, so 0.3 × 140 =
                        // 42 is subtracted and the needle is tweened over 0.5 seconds to that z
                        // value.
                        rotZ -= ((float)currentCollected / m_TargetToCollect) * 140f;

                        GoTween rotateTween = needle.transform.localRotationTo(0.5f, new Vector3(0, 0, rotZ));
                        Go.addTween(rotateTween);
                        // Called right after the tween is added, not when it finishes; the amount
                        // is always 0 for a hot road win.
                        onWinEnd(win.getWinAmount());
                    }));
                }
            }
        }

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            return;
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            return;
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            return;
		}

        public void DisplayInitialState(ResultSet spinResult)
        {
            // Takes the first HOT_ROAD_DATA entry whatever its win position; if none exists, or
            // the entry is another class, the as cast gives null and the needle is left alone.
            HotRoadExperienceResultData hotRoadExperienceResultData = spinResult.GetSideExperiencesResultData().Find(delegate(ISideExperienceResultData x)
            {
                return x.type == SideExperienceDataType.HOT_ROAD_DATA;

            }) as HotRoadExperienceResultData;
            if (hotRoadExperienceResultData != null)
            {
                float rotZ = needle.transform.localRotation.z;
                rotZ -= ((float)hotRoadExperienceResultData.CurrentCollected / (float)m_TargetToCollect) * 140f;

                // Same angle formula as a win, with a 0.1-second tween so the starting position is
                // set almost at once.
                GoTween rotateTween = needle.transform.localRotationTo(0.1f, new Vector3(0, 0, rotZ));
                Go.addTween(rotateTween);
            }

        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                return sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.HOT_ROAD_WIN;
            }

            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit()
        {
            return;
        }

        public void onBetUpPressed()
        {
            return;
        }

        public void onBetDownPressed()
        {
            return;
        }

        public void onMaxBetPressed()
        {
            return;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }

        /// <summary>
        /// Starts a fade on the tooltip, then after a 1-second wait nesting a 4-second one starts a
        /// second fade and only then clears isAnimated.
        /// </summary>
        private void onToolTipClicked()
        {
            if (!isAnimated)
            {
                isAnimated = true;
                Go.addTween(m_ToolTip.Fade(0.7f, 1f));
                StartCoroutine(Tools.waitRoutine(1f, () =>
                    {
                        StartCoroutine(Tools.waitRoutine(4f, () =>
                        {
                            Go.addTween(m_ToolTip.Fade(0.5f, 0f));
                            isAnimated = false;
                        }));
                    }));
            }
        }


        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get;
            set;
        }

        /// <summary>
        /// Hot road never blocks quick spin or stop spin, and these flags have no setters.
        /// </summary>
        public bool shouldDisableQuickSpin { get { return false; } }
        public bool shouldDisableStopSpin { get { return false; } }
    }
}
