/*
 * Unity component that shows the symbols-to-wild side experience through an animation controller
 * loaded from a prefab. Attach must run first: it adds the component, instantiates and parents the
 * prefab, keeps the settings and calls Setup on the controller. DisplaySideExperience stores
 * whether stop-spin was pressed. For a symbols-to-wild win it then runs the controller's spin-end
 * routine, clears the flag and reports a zero win. Spin start and follow-up spins both start the
 * controller's OnSpinStart coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
  public class SymbolsToWildSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
  {
    public const string ANIMATION_CONTROLLER_TAG = "SymbolsToWildSideExperienceAnimationController";

    private ISymbolsToWildSideExperienceAnimationController m_AnimationController;
    private MachineSettings m_MachineSettings;
    /// <summary>
    /// Holds the stop-spin state from the latest DisplaySideExperience call until the spin-end
    /// coroutine has passed it to the controller.
    /// </summary>
    private bool m_WasStopSpinPressed;

    public static SymbolsToWildSideExperienceDisplayer Attach(GameObject context, MachineSettings settings) {
      SymbolsToWildSideExperienceDisplayer displayer = context.AddComponent<SymbolsToWildSideExperienceDisplayer>();

      GameObject prefab = ResourceManager.sharedManager.LoadPrefab(ANIMATION_CONTROLLER_TAG, settings.MACHINE_TAG);
      GameObject instantiatedPrefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
      instantiatedPrefab.transform.SetParent(context.transform, true);

      displayer.m_AnimationController = instantiatedPrefab.GetComponent<ISymbolsToWildSideExperienceAnimationController>();
      displayer.m_MachineSettings = settings;
      displayer.m_AnimationController.Setup(settings);
      return displayer;
    }

    private IEnumerator onSpinEnd(SymbolsToWildSideExperienceWin win, Action<long> onWin) {
      yield return StartCoroutine(m_AnimationController.OnSpinEnd(win, m_WasStopSpinPressed));
      // Cleared once the animation has used it; the next DisplaySideExperience call sets it again
      // in any case.
      m_WasStopSpinPressed = false;
      onWin(0);
    }

    public void SetOnDisplayWinGain(Action<long> onWinGain) { }
    public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) { }
    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd) {
      // Stored even when the win is of another type; in that case no coroutine runs and onWinEnd
      // is not called from here.
      m_WasStopSpinPressed = isStopSpinPressed;
      if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.SYMBOLS_TO_WILD_WIN) {
        StartCoroutine(onSpinEnd((SymbolsToWildSideExperienceWin)win, onWinEnd));
      }
    }

    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
      StartCoroutine(m_AnimationController.OnSpinStart());
    }

    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) {
      StartCoroutine(m_AnimationController.OnSpinStart());
    }

    public void DisplaySideExperienceOnSpinEnd() { }
    public void DisplayInitialState(ResultSet spinResult) { }
    public bool hasSideExperienceToDisplay(IWin win) {
      // Returns true for any win; DisplaySideExperience does its own type check before acting.
      return true;
    }

    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {
      get; set;
    }

    public bool shouldDisableQuickSpin { get; set; }
    public bool shouldDisableStopSpin { get; set; }
    public bool shouldPromptProgressLossOnExit() { return false; }
    public void OnMachineExit() { }
    public void onBetUpPressed() {
    }

    public void onBetDownPressed() {
    }

    public void onMaxBetPressed() {
    }

		public IStageData getStageDataByContext(MachineStageDataContext context) { return null; }
    public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }
  }
}
