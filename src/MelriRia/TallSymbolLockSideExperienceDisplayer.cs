/*
 * Shows the tall-symbol-lock win by handing its symbol entries to an animation controller taken
 * from a machine-specific prefab. The constructor instantiates the prefab under the given parent
 * and fetches the controller component. DisplaySideExperience acts only on TALL_SYMBOL_LOCK_WIN
 * side-experience wins and reports the win amount, which is 0, once the controller calls back.
 * This class is not a MonoBehaviour and starts no coroutines itself.
 */
using System;
using UnityEngine;

namespace MelriRia
{
  public class TallSymbolLockSideExperienceDisplayer : ISideExperienceDisplayer
  {
    private ITallSymbolLockAnimationController animationController;
    private string m_machineTag;

    public TallSymbolLockSideExperienceDisplayer(string machineTag, GameObject parent) {
      m_machineTag = machineTag;
      
      GameObject prefab = ResourceManager.sharedManager.LoadPrefab("TallSymbolLockSideExperience", machineTag);
      GameObject nudgeAnimationHandler = UnityEngine.Object.Instantiate(prefab);
      // Assigning parent directly keeps the instance's world position.
      nudgeAnimationHandler.transform.parent = parent.transform;

      // The non-generic GetComponent is used with the interface type and its result is cast to the
      // controller interface.
      animationController = (ITallSymbolLockAnimationController) nudgeAnimationHandler.GetComponent(typeof(ITallSymbolLockAnimationController));
    }

    public IStageData getStageDataByContext(MachineStageDataContext context) {
      return null;
    }

    public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) { }

    public void SetOnDisplayWinGain(Action<long> onWinGain) { }

    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd) {
      if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) {
        ISideExperienceWin sideWin = (ISideExperienceWin) win;
        if (sideWin.getSideWinType() == SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN) {
          TallSymbolLockSideExperienceWin tallSymbolLockSideExperienceWin = (TallSymbolLockSideExperienceWin) win;
          // onWinEnd is deferred into this callback so the caller is told only after the nudge
          // finishes; the amount passed is getWinAmount, which is always 0.
          Action onCompleteAnimation = () => { onWinEnd(((TallSymbolLockSideExperienceWin) win).getWinAmount()); };
          animationController.playAnimation(tallSymbolLockSideExperienceWin.symbolsSideExperienceData, onCompleteAnimation, m_machineTag);
        }
      }
    }

    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) { }
    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult) { }
    public void DisplaySideExperienceOnSpinEnd() { }
    public void DisplayInitialState(ResultSet spinResult) { }

    public bool hasSideExperienceToDisplay(IWin win) {
      // A win that is not a side-experience win returns
      // false.
      ISideExperienceWin sideWin = win as ISideExperienceWin;
      // Only the side type is checked here, not getWinType.
      if (sideWin != null && sideWin.getSideWinType() == SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN) {
        return true;
      }
      return false;
    }

    public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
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

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) { }
  }
}
