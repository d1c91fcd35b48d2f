/*
 * Unity component that plays the genie side experience for GenieSideExperienceWin results. Create
 * adds it to a parent object and stores the machine settings. Unity's Start then loads the
 * machine's GenieSideExperience prefab, parents an instance under this object and sets up its
 * animation controller. DisplaySideExperience takes the symbols to change and all genie symbols
 * from the win, runs the genie animation, and reports the win amount through onWinEnd when the
 * animation finishes. Most other displayer hooks are empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class GenieSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Set by Construct; Start reads MACHINE_TAG from it, so the component has to be built
		/// through Create for Start to load its prefab.
		/// </summary>
		private MachineSettings m_machineSettings;
        /// <summary>
        /// Assigned only in Start, so DisplaySideExperience depends on Start having run first.
        /// </summary>
        private IGenieAnimationController m_genieAnimationController;

		public GenieSideExperienceDisplayer()
		{
			
		}

        public bool shouldDisableQuickSpin { get; set; }
        public bool shouldDisableStopSpin { get; set; }

        public void onBetUpPressed()
        {
        }

        public void onBetDownPressed()
        {
        }

        public void onMaxBetPressed()
        {
        }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            return;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }
        
        /// <summary>
        /// AddComponent defers Start to a later frame, so Construct has stored the settings by the
        /// time Start loads the prefab.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
        {
            GenieSideExperienceDisplayer genieSideExperienceDisplayer = 
                parent.AddComponent<GenieSideExperienceDisplayer>();
			genieSideExperienceDisplayer.Construct(machineSettings);
			return genieSideExperienceDisplayer;
		}

		private void Construct(MachineSettings machineSettings)
		{
            m_machineSettings = machineSettings;
		}

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
            return;
        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
            return ;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // The helper runs synchronously despite its name; the waiting happens in the animation
            // controller, which calls back when done.
            DisplaySideExperienceCoroutine(win, isStopSpinPressed, onWinEnd);
        }

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            return ;
		}

		public void DisplaySideExperienceOnSpinEnd()
        {
            return ;
		}

        public void DisplayInitialState(ResultSet spinResult)
        {
            return;
        }

        /// <summary>
        /// Both the side-experience win type and the genie side type must match.
        /// </summary>
        public bool hasSideExperienceToDisplay(IWin win)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.GENIE_WIN)
                    return true;
            }
            return false;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public void OnMachineExit()
        {
            return;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        private void DisplaySideExperienceCoroutine(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
                if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.GENIE_WIN)
                {
                    // The side type is checked first, so this cast relies on GENIE_WIN being
                    // reported by GenieSideExperienceWin.
                    GenieSideExperienceWin genieSideExperienceWin = (GenieSideExperienceWin)win;
                    List<GenieSideExperienceSymbolData> symbolsSideExperienceData = genieSideExperienceWin.getSymbolsSideExperienceData();
                    List<Symbol> symbolsInvolved = new List<Symbol>();
                    List<Symbol> allSymbolsInvolved = new List<Symbol>();
                    foreach (GenieSideExperienceSymbolData symbolsSideExperienceDatum in symbolsSideExperienceData)
                    {
                        symbolsInvolved.Add(symbolsSideExperienceDatum.Symbol);
                    }
                    foreach (GenieSideExperienceSymbolData symbolsSideExperienceDatum in
                        genieSideExperienceWin.getAllSymbolsSideExperienceData())
                    {
                        allSymbolsInvolved.Add(symbolsSideExperienceDatum.Symbol);
                    }
                    // onWinEnd is deferred to the animation's end callback, so the spin flow waits
                    // for the genie animation; the amount is the side-experience total the
                    // director put in the win.
                    Action onGenieAnimationEnd = () =>
                    {
                        onWinEnd.Invoke(genieSideExperienceWin.getWinAmount());
                    };
                    m_genieAnimationController.RunGenieAnimation(symbolsInvolved, allSymbolsInvolved, onGenieAnimationEnd);
                }
            }
            else
            {
                // Only wins that are not side-experience wins reach this log; a side-experience
                // win of another side type falls through with no call to onWinEnd.
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }
        }

        private void Start()
        {
            // Loads the prefab for this machine's tag, instantiates it as a child, takes its
            // IGenieAnimationController component and hands it the settings.
            GameObject genieAnimationController =
                ResourceManager.sharedManager.LoadPrefab("GenieSideExperience", m_machineSettings.MACHINE_TAG);
            GameObject king = UnityEngine.Object.Instantiate(genieAnimationController) as GameObject;
            king.transform.parent = this.transform;
            m_genieAnimationController = (IGenieAnimationController)king.GetComponent(typeof(IGenieAnimationController));
            m_genieAnimationController.SetupGenie(m_machineSettings);
        }
    }
}
