/*
 * A Unity component that plays sticky-symbol wins through an IStickySymbolAnimator. Create adds
 * the component to a parent and runs Construct, which stores the settings and looks for an
 * animator among the parent's children. Start then loads and instantiates the
 * "StickySymbolsExperience" prefab under this object if no animator was found, and passes the
 * settings to the animator. DisplaySideExperience routes a win by its position. Spin end and
 * follow-up spins tell the animator OnSpinEnd.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class StickySymbolsSideExperienceDisplayer: MonoBehaviour, ISideExperienceDisplayer
	{
		private MachineSettings _machineSettings;

		/// <summary>
		/// Set by Construct or by Start. The display methods call it directly, so they need it set;
		/// called on null, they throw NullReferenceException.
		/// </summary>
		private IStickySymbolAnimator m_stickySymbolsAnimationController;

		public bool shouldDisableQuickSpin {get;set;}
		public bool shouldDisableStopSpin {get;set;}

		private GameObject m_Machine;
		private GameObject _symbolsCollection;

		public void onBetUpPressed () {
		}
		public void onBetDownPressed () {
		}
		public void onMaxBetPressed () {
		}

		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
			// Not Used Here
		}
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{
			// Not Used Here
		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
			this.m_stickySymbolsAnimationController.OnSpinEnd();
		}

		public void	SetOnDisplayWinGain (Action<long> onWinGain)
		{
		}
	

		public void OnMachineExit() {}
		public bool shouldPromptProgressLossOnExit()
		{
			return false;
		}
		/// <summary>
		/// AddComponent comes before Construct, and Unity runs Start only later, so the settings
		/// and any child animator are in place when Start reads them.
		/// </summary>
		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
		{
			StickySymbolsSideExperienceDisplayer scat = parent.AddComponent<StickySymbolsSideExperienceDisplayer>();
			scat.Construct(machineSettings, parent);
			return scat;
		}

		private void Construct(MachineSettings machineSettings, GameObject parent)
		{
			_machineSettings = machineSettings;

			// Returns null when no child has the animator; Start handles that case by
			// instantiating the prefab.
			m_stickySymbolsAnimationController = parent.GetComponentInChildren<IStickySymbolAnimator> ();
		}

		void Start ()
		{
			this.SetupStickySymbolsExperience ();
		}

		void SetupStickySymbolsExperience ()
		{
			if (m_stickySymbolsAnimationController == null) {
				// The prefab is looked up by name together with the machine tag, so each machine
				// can supply its own version.
				var stickySymbolExperience = ResourceManager.sharedManager.LoadPrefab ("StickySymbolsExperience", _machineSettings.MACHINE_TAG);
				var stickySymbolAnimator = GameObject.Instantiate (stickySymbolExperience);
				// Parenting the instance under this object keeps it in the machine's hierarchy.
				stickySymbolAnimator.transform.parent = gameObject.transform;
				m_stickySymbolsAnimationController = (IStickySymbolAnimator)stickySymbolAnimator.GetComponent (typeof(IStickySymbolAnimator));
			}

			m_stickySymbolsAnimationController.SetMachineSettings (_machineSettings);

		}

		/// <summary>
		/// True only for side-experience wins whose side type is sticky symbols; any other win
		/// gives false.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType () == SIDE_WIN_TYPE.STICKY_SYMBOLS_WIN) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Waits for the animator's after-lines coroutine to finish before reporting completion.
		/// </summary>
		IEnumerator onAfterLinesDisplay(StickySymbolsSideExperienceWin win, Action onComplete) {
			yield return StartCoroutine (m_stickySymbolsAnimationController.OnAfterLinesDisplay(win));
			onComplete ();
		}

		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE) {
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType () == SIDE_WIN_TYPE.STICKY_SYMBOLS_WIN) {
					StickySymbolsSideExperienceWin stickySymbolsExperienceWin = (StickySymbolsSideExperienceWin)win;
					List<StickySymbolsSideExperienceSymbolData> symbolsSideExperienceData = stickySymbolsExperienceWin.getSymbolsSideExperienceData ();
					// Completion always reports a win amount of 0 to onWinEnd.
					Action m_OnSideExperienceComplete = delegate() {
						onWinEnd (0);
					};
					// A position other than these two starts no animation and never calls
					// onWinEnd.
					switch (stickySymbolsExperienceWin.position) {
					case SideExperienceWinPosition.BEFORE_LINE_DISPLAY:
						// Gives the animator the reel system carried by the win before the
						// animation is run.
						m_stickySymbolsAnimationController.setReelSystemForAnimation(((StickySymbolsSideExperienceWin)sideExperienceWin).reelSystem);
						m_stickySymbolsAnimationController.RunStickySymbolsAnimation (symbolsSideExperienceData, m_OnSideExperienceComplete);
						break;
					case SideExperienceWinPosition.AFTER_LINE_DISPLAY:
						StartCoroutine (onAfterLinesDisplay (stickySymbolsExperienceWin, m_OnSideExperienceComplete));
						break;
					}
				}
			} else {
				// Only wins that are not side experiences are logged; a side-experience win of
				// another side type is passed over without a message.
				LogManager.sharedManager.LogError ("Wrong win passed to side experience!");
			}
		}

		public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult) { }
		public void DisplaySideExperienceOnSpinEnd () {
			m_stickySymbolsAnimationController.OnSpinEnd();
		}
		public void DisplayInitialState(ResultSet spinResult) {

		}
		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}
	}
}
