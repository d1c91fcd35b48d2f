/*
 * Unity component that plays the symbols-reward free spins side experience through an animator
 * loaded from a prefab. Attach adds the component, instantiates the machine's prefab under the
 * same object and takes the animator from it; the display methods all call into that animator.
 * DisplaySideExperience runs the animator's scatter routine as a coroutine and then reports a zero
 * win. Spin start and follow-up spins both just forward OnSpinStart.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
  public class SymbolsRewardFreeSpinsSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
  {
    public const string ANIMATION_CONTROLLER_TAG = "SymbolsRewardFreeSpinsAnimator";
    private ISymbolsRewardFreeSpinsAnimator m_Aimator;
    public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) { }

    public static SymbolsRewardFreeSpinsSideExperienceDisplayer Attach(GameObject context, MachineSettings settings) {
      SymbolsRewardFreeSpinsSideExperienceDisplayer displayer = context.AddComponent<SymbolsRewardFreeSpinsSideExperienceDisplayer>();

      GameObject prefab = ResourceManager.sharedManager.LoadPrefab(ANIMATION_CONTROLLER_TAG, settings.MACHINE_TAG);
      GameObject instantiatedPrefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
      // Passing true keeps the prefab instance's world position while moving it under the context
      // object.
      instantiatedPrefab.transform.SetParent(context.transform, true);

      displayer.m_Aimator = instantiatedPrefab.GetComponent<ISymbolsRewardFreeSpinsAnimator>();

      return displayer;
    }

    public void SetOnDisplayWinGain(Action<long> onWinGain) { }
    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd) {
      // A win of another class becomes null through the as cast and is passed on as null.
      StartCoroutine(onBeforeScatterDisplayEvent(win as SymbolsRewardFreeSpinsWin, isStopSpinPressed, onWinEnd));
    }

    private IEnumerator onBeforeScatterDisplayEvent(SymbolsRewardFreeSpinsWin win, bool isStopSpinPressed, Action<long> onWinEnd) {
      yield return StartCoroutine(m_Aimator.OnBeforeScatterDisplayEvent(win));
      // Reached only after the animator's coroutine has finished, so the caller waits for the
      // whole animation; the amount reported is always 0.
      onWinEnd(0);
    }

    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
      m_Aimator.OnSpinStart();
    }

    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {
      m_Aimator.OnSpinStart();
    }

    public void DisplaySideExperienceOnSpinEnd() { }
    public void DisplayInitialState(ResultSet spinResult) { }
    public bool hasSideExperienceToDisplay(IWin win) {
      // True only for a side-experience win whose side type is SYMBOLS_REWARD_FREE_SPINS_WIN; the
      // cast runs only after the win type check passes.
      if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.SYMBOLS_REWARD_FREE_SPINS_WIN) {
        return true;
      }
      return false;
    }

    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
    public bool shouldDisableQuickSpin { get; set; }
    public bool shouldDisableStopSpin { get; set; }
    public bool shouldPromptProgressLossOnExit() { return false; }
    public void OnMachineExit() { }
    public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
    public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }

		public void onBetUpPressed()
		{
		}

		public void onBetDownPressed()
		{
		}

		public void onMaxBetPressed()
		{
		}
	}
}
