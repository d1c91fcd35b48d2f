/*
 * Displays the wild line-win multiplier side experience without any animation. It is a plain class
 * rather than a component, and when it gets a matching win it reports the amount through onWinEnd
 * straight away. hasSideExperienceToDisplay and DisplaySideExperience accept only side-experience
 * wins of type WILD_LINE_WIN_MULTIPLIER. The other members are empty, return fixed values or are
 * plain properties.
 */
namespace MelriRia
{
	public class WildLineWinMultiplierSideExperienceDisplayer : ISideExperienceDisplayer
	{
		#region ISideExperienceDisplayer methods

		public void SetOnFreeSpinsUpdate (System.Action onFreeSpinsUpdate)
		{
			
		}

		public void SetOnDisplayWinGain (System.Action<long> onWinGain)
		{
			
		}

		public void DisplaySideExperience (IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd)
		{
			if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE)
			{
				ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType () == SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER)
				{
					WildeWinLineMultiplierSideExperienceWin multiplierWin = (WildeWinLineMultiplierSideExperienceWin)win;

					// This is called synchronously, so the caller's end-of-win handling runs
					// before DisplaySideExperience returns.
					onWinEnd (multiplierWin.getWinAmount ());
				}
			}
		}

		public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
		{
		}

		public void DisplaySideExperienceOnSpinEnd ()
		{
			
		}

		public void DisplayInitialState (ResultSet spinResult)
		{
			
		}

		public bool hasSideExperienceToDisplay (IWin win)
		{
			// The && short-circuits, so the as-cast is made only after the win is known to be a
			// side experience.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && (win as ISideExperienceWin).getSideWinType()
				== SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER)
				return true;

			return false;
		}

		public bool shouldPromptProgressLossOnExit ()
		{
			return false;
		}

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

		#endregion

		#region ISideExperience methods

		public void OnMachineExit ()
		{

		}

		public void onBetUpPressed ()
		{
		}

		public void onBetDownPressed ()
		{
		}

		public void onMaxBetPressed ()
		{
		}

		public System.Action<UnityEngine.GameObject, System.Action<Screen>> addScreenToScreenLaunchingQueue {
			get;
			set;
		}

		/// <summary>
		/// This property has only a getter and always returns false, so this experience never
		/// blocks quick spin or stop spin.
		/// </summary>
		public bool shouldDisableQuickSpin {
			get {
				return false;
			}
		}

		public bool shouldDisableStopSpin {
			get {
				return false;
			}
		}

		public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
		{
		}

		#endregion
	}
}
