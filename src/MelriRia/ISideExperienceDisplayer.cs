/*
 * Displays side experiences on a machine: at spin start, on follow-up spins, at spin end and for a
 * given win. It also shows the initial state from a result set, reports stage data and prompts
 * shown on exit, and is told about bet and auto-spin changes.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public interface ISideExperienceDisplayer
	{
		/// <summary>
		/// A settable delegate through which the displayer queues a screen object together with a
		/// callback that receives the Screen.
		/// </summary>
		Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate);
		void SetOnDisplayWinGain(Action<long> onWinGain);
		void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd);
		void DisplaySideExperienceOnSpinStart(ISpinResult spinResult);
		void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult);
		void DisplaySideExperienceOnSpinEnd();
		void DisplayInitialState(ResultSet spinResult);
		bool hasSideExperienceToDisplay(IWin win);
		bool shouldPromptProgressLossOnExit();
		IStageData getStageDataByContext(MachineStageDataContext context);
		void OnMachineExit();
		bool shouldDisableQuickSpin { get; }
		bool shouldDisableStopSpin { get; }
		void onBetUpPressed();
		void onBetDownPressed();
		void onMaxBetPressed();
		void OnAutoSpinStatusChanged(bool isAutoSpinOn);
	}
}
