/*
 * Shows the expanded-wilds side experience for a machine. Create attaches the component to a
 * parent object and stores the machine settings. Unity's Start then loads the
 * "ExpandedWildsExperience" prefab for the machine tag, instantiates it under this object and
 * keeps its animation controller. hasSideExperienceToDisplay accepts only side-experience wins of
 * type EXPANDED_WILDS_WIN. DisplaySideExperience hands such a win's symbol list to the controller
 * and reports the win amount through onWinEnd once the animation finishes. Most other interface
 * members are empty or return null or false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class WildExpandedSideExperienceDisplayer : MonoBehaviour , ISideExperienceDisplayer {
		private MachineSettings _machineSettings;

		public  bool shouldDisableQuickSpin {get;set;}
		public  bool shouldDisableStopSpin {get;set;}

		public void onBetUpPressed ()
		{

		}

		public void onBetDownPressed ()
		{

		}

		public void onMaxBetPressed ()
		{

		}

		public System.Action<GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void SetOnFreeSpinsUpdate (System.Action onFreeSpinsUpdate)
		{
		}

		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{

		}

		public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
		{
		}

		public void SetOnDisplayWinGain (System.Action<long> onWinGain)
		{
		}

		public void OnMachineExit ()
		{
		
		}

		public bool shouldPromptProgressLossOnExit ()
		{
			return false;
		}

		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
		{
			WildExpandedSideExperienceDisplayer comp = parent.AddComponent<WildExpandedSideExperienceDisplayer>();
			// Construct runs synchronously here, so _machineSettings is set before Unity calls
			// Start on the new component; SetupExpandedWild needs it for the prefab lookup.
			comp.Construct(machineSettings);
			return comp;
		}


		private void Construct(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}

		/**
		 * MonoBehavior Methods
		 **/
		void Start()
		{
			SetupExpandedWild();
		}

		/**
		 * Private Instance methods
		 **/

		private void SetupExpandedWild()
		{
			// Load Prefab
			GameObject m_ExpandedWildsAnimationsPrefab = ResourceManager.sharedManager.LoadPrefab("ExpandedWildsExperience", _machineSettings.MACHINE_TAG);

			GameObject expandedWild = GameObject.Instantiate(m_ExpandedWildsAnimationsPrefab) as GameObject;

			// The clone is parented to this object, so it moves with the displayer's GameObject
			// and is destroyed along with it.
			expandedWild.transform.parent = this.gameObject.transform;

			// Get the animation controller
			m_wildExpandedAnimationController = expandedWild.GetComponent<WildExpandedAnimationControllerBase>();
			m_wildExpandedAnimationController.SetMachineSettings(_machineSettings);
		}


		/// <summary>
		/// Assigned only in SetupExpandedWild, so DisplaySideExperience depends on Start having run
		/// first.
		/// </summary>
		private WildExpandedAnimationControllerBase m_wildExpandedAnimationController;

		private GameObject _background;
		private GameObject _symbolsCollection;

		public bool hasSideExperienceToDisplay(IWin win)
		{

			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.EXPANDED_WILDS_WIN)
				{
					return true;
				}
			}

			return false;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.EXPANDED_WILDS_WIN)
				{
					// This cast assumes that every win of type EXPANDED_WILDS_WIN is a
					// WildExpandedSideExperienceWin.
					WildExpandedSideExperienceWin expandedSideWin = (WildExpandedSideExperienceWin)win;


					List<WildExpandedSideExperienceSymbolData> symbolsList = expandedSideWin.getSymbolsSideExperienceData();

					// The amount is read inside the callback, when the controller signals
					// completion, not when the animation starts.
					System.Action onCompletion = () => 
					{ 
						onWinEnd(expandedSideWin.getWinAmount());
					};

					m_wildExpandedAnimationController.RunExpandedWildsAnimation(symbolsList, onCompletion);
				}
			}
			else
			{
				// This is logged only when the outer type check fails; a side-experience win of
				// another side type matches neither branch.
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) { }
		public void DisplaySideExperienceOnSpinEnd() { }

		public void DisplayInitialState(ResultSet spinResult){}

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
    }
}
