using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Displayer should be used to present the on reels wild side experience (GunSlinger)
	/// </summary>
	public class OnReelsWildDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		MachineSettings m_machineSettings;

		/// <summary>
		/// Gets a value indicating whether this <see cref="OnReelsWildDisplayer"/> should disable quick spin.
		/// </summary>
		/// <value><c>true</c> if should disable quick spin; otherwise, <c>false</c>.</value>
		public bool shouldDisableQuickSpin { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="OnReelsWildDisplayer"/> should disable stop spin.
		/// </summary>
		/// <value><c>true</c> if should disable stop spin; otherwise, <c>false</c>.</value>
		public bool shouldDisableStopSpin { get; set; }

		OnReelsWildAnimationController m_OnReelWildAnimationController;

		/// <summary>
		/// Raises the bet up pressed event.
		/// </summary>
		public void onBetUpPressed()
		{
			
		}

		/// <summary>
		/// Raises the bet down pressed event.
		/// </summary>
		public void onBetDownPressed()
		{

		}

		/// <summary>
		/// Raises the max bet pressed event.
		/// </summary>
		public void onMaxBetPressed()
		{
			
		}

		/// <summary>
		/// Gets or sets the add screen to screen launching queue.
		/// </summary>
		/// <value>The add screen to screen launching queue.</value>
		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {
			get;
			set;
		}



		/// <summary>
		/// Sets the on free spins update.
		/// </summary>
		/// <param name="onFreeSpinsUpdate">On free spins update.</param>
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{

		}

		/// <summary>
		/// Create the specified parent and machineSettings.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="machineSettings">Machine settings.</param>
		public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
		{
			OnReelsWildDisplayer createdObject = parent.AddComponent<OnReelsWildDisplayer>();

			createdObject.Construct(machineSettings);

			return createdObject;
		}

		private void Construct(MachineSettings machineSettings)
		{
			 this.m_machineSettings = machineSettings;
		}

		/// <summary>
		/// Ons the free spins do nothing.
		/// </summary>
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
			
		}

		/// <summary>
		/// Sets on win debt update.
		/// </summary>
		/// <param name="onWinGain">On win gain.</param>
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
			
		}

		/// <summary>
		/// Display the SideExperience.
		/// </summary>
		/// <param name="win">Win.</param>
		/// <param name="isStopSpinPressed">If set to <c>true</c> is stop spin pressed.</param>
		/// <param name="onWinEnd">Wins end action.</param>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{	 
			// The name says coroutine, but this is a plain method. The coroutine itself is started
			// inside it.
			DisplaySideExperienceCoroutine(win, onWinEnd);
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {

		}

		public void DisplaySideExperienceOnSpinEnd()
		{
			
		}

		/// <summary>
		/// Displaies the Initial State of machine - usually when free spins is triggered!
		/// </summary>
		public void DisplayInitialState(ResultSet spinResult)
		{

		}

		/// <summary>
		/// Hases the side experience to display.
		/// </summary>
		/// <returns><c>true</c>, if side experience to display was hased, <c>false</c> otherwise.</returns>
		/// <param name="win">Win.</param>
		public bool hasSideExperienceToDisplay(IWin win)
		{

			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{

				ISideExperienceWin sideWin = (ISideExperienceWin)win;

				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.ON_REELS_WILD)
				{
					return true;
				}

			}

			return false;
		}

		public bool shouldPromptProgressLossOnExit () {
			return false;
		}

		public void OnMachineExit()
		{
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{

		}

		/// <summary>
		/// Displaies the side experience coroutine.
		/// </summary>
		/// <returns>The side experience coroutine.</returns>
		/// <param name="win">Win.</param>
		/// <param name="onWinEnd">Wins end action.</param>
		private void DisplaySideExperienceCoroutine(IWin win, Action<long> onWinEnd)
		{

			// hasSideExperienceToDisplay should filter wins first. A side win of a different type
			// falls through silently without calling onWinEnd.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;

				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.ON_REELS_WILD)
				{
					OnReelsWildWin wildOnReelsWin = (OnReelsWildWin)win;
					List<OnReelsWildSymbolData> sideExperienceData = wildOnReelsWin.getSymbolsSideExperienceData();

					// Gather the callback for when the animation is over
					Action onCoroutineEnd = new Action(() =>
						{
						// Call the calling code that the animation and side experience is over
						onWinEnd(wildOnReelsWin.getWinAmount());

						}
					);

					// Run the animation, this will trigger the callback when the animation ends
					StartCoroutine(m_OnReelWildAnimationController.RunAnimation(sideExperienceData, onCoroutineEnd));
				}
			}
			else
			{
				// onWinEnd is not called on this path, so the caller's flow is left waiting.
				LogManager.sharedManager.LogError("Wrong win passed to side experience!");
			}
		}

		private void Start()
		{
			// Gets the animation controller object from resources and initializes its values
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("OnReelsWildSideExperience", m_machineSettings.MACHINE_TAG);
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			obj.transform.parent = this.gameObject.transform;

			m_OnReelWildAnimationController = (OnReelsWildAnimationController)obj.GetComponent(typeof(OnReelsWildAnimationController));
			m_OnReelWildAnimationController.Setup(m_machineSettings);
		}
	}

}
