/*
 * Displays the wild multiplier side experience by driving an animation controller loaded from a
 * prefab. Create adds the component to a parent and stores the machine settings. Start then loads
 * the "WildMultiplierExperience" prefab for the machine tag, instantiates it under this object and
 * keeps the controller it carries. DisplaySideExperience passes a MULTIPLIER_WILDS_WIN to the
 * controller's OnSpinEndEvent and reports the win amount through onWinEnd when it completes. Spin
 * start and follow-up spin both forward to OnSpinStartEvent.
 */
using UnityEngine;

namespace MelriRia
{
	public class WildMultiplierSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer 
	{
		private MachineSettings _machineSettings;

		public bool shouldDisableQuickSpin {get;set;}
		public bool shouldDisableStopSpin {get;set;}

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
			WildMultiplierSideExperienceDisplayer comp = parent.AddComponent<WildMultiplierSideExperienceDisplayer>();
			// Construct runs before Unity calls Start on the new component, so the settings are in
			// place for the prefab lookup.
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
			SetupMultiplierWild();
		}

		/**
		 * Private Instance methods
		 **/

		private void SetupMultiplierWild()
		{
			// Load Prefab
			GameObject m_WildMultiplierAnimationsPrefab = ResourceManager.sharedManager.LoadPrefab("WildMultiplierExperience", _machineSettings.MACHINE_TAG);

			GameObject multiplierWild = GameObject.Instantiate(m_WildMultiplierAnimationsPrefab) as GameObject;

			multiplierWild.transform.parent = this.gameObject.transform;

			// Get the animation controller
			m_WildMultiplierAnimationController = multiplierWild.GetComponent<IWildMultiplierSideExperienceAnimationController>();
			m_WildMultiplierAnimationController.SetMachineSettings(_machineSettings);
		}

		/// <summary>
		/// Assigned only in SetupMultiplierWild; every display and spin hook below dereferences it,
		/// so they all depend on Start having run.
		/// </summary>
		private IWildMultiplierSideExperienceAnimationController m_WildMultiplierAnimationController;

		private GameObject _background;
		private GameObject _symbolsCollection;

		public bool hasSideExperienceToDisplay(IWin win)
		{

			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN) {
					return true;
				}
			}

			return false;
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin) win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.MULTIPLIER_WILDS_WIN) {

					WildMultiplierSideExperienceWin multiplierWin = (WildMultiplierSideExperienceWin)win;

					System.Action onCompletion = () => 
					{ 
						// The amount is read when the controller signals completion. With the
						// classic retro controller, that happens synchronously inside
						// OnSpinEndEvent.
						onWinEnd(multiplierWin.getWinAmount());
					};

					m_WildMultiplierAnimationController.OnSpinEndEvent(multiplierWin, onCompletion);
				}
			} 
			else
			{
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
		{
			m_WildMultiplierAnimationController.OnSpinStartEvent();
		}

		public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
		{
			m_WildMultiplierAnimationController.OnSpinStartEvent();
		}
		public void DisplaySideExperienceOnSpinEnd() { }

		public void DisplayInitialState(ResultSet spinResult){}

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }
    }
}
