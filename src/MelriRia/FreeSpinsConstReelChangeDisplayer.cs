/*
 * Unity component that plays the wild-reel animation for scatter-change-reel side-experience wins
 * and reports the win amount once the animation finishes. Create adds it to a parent object.
 * Construct then loads the machine-tagged animation prefab, parents it under this object and
 * passes it the machine settings, so the controller is ready as soon as Create returns.
 * DisplaySideExperience casts the win, takes its symbol data and hands it to the controller with a
 * callback that forwards the amount to onWinEnd. The other interface members are empty or return
 * fixed values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
internal class FreeSpinsConstReelChangeDisplayer : MonoBehaviour, ISideExperienceDisplayer
{

    /// <summary>
    /// Found through its interface on the instantiated prefab and set by setup during Construct.
    /// </summary>
    private IConstReelsChangedSideExperienceAnimationController m_constReelAnimationController;

    private MachineSettings m_machineSettings;

    #region implement ISideExperienceDisplayer

    public FreeSpinsConstReelChangeDisplayer(string machineTag)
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

    public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
    {
    }

    #endregion



    #region FreeSpinsConstReelChangeDisplayer Implementation

    public static ISideExperienceDisplayer Create(GameObject parent, MachineSettings machineSettings)
    {
        FreeSpinsConstReelChangeDisplayer displayer = parent.AddComponent<FreeSpinsConstReelChangeDisplayer>();
        displayer.Construct(machineSettings);
        return displayer;
    }

    private void Construct(MachineSettings machineSettings)
    {
        m_machineSettings = machineSettings;

        // Runs inside Construct, right after AddComponent, so the animation controller exists
        // before any display call.
        setup();
    }

    public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate) {}

    private void setup()
    {

        GameObject animationControllerPrefab = ResourceManager.sharedManager.LoadPrefab("FreeSpinsConstReelSideExprience",  m_machineSettings.MACHINE_TAG);


        GameObject animationControllerObjectInstance = UnityEngine.Object.Instantiate(animationControllerPrefab);

        // Assigning transform.parent keeps the instance's world position.
        animationControllerObjectInstance.transform.parent = this.gameObject.transform;

        m_constReelAnimationController = animationControllerObjectInstance.GetComponent<IConstReelsChangedSideExperienceAnimationController>();

        m_constReelAnimationController.SetMachineSettings(m_machineSettings); 
    }

    #endregion

    #region DisplaySideExperience helpers

    public void SetOnDisplayWinGain(Action<long> onWinGain)
    {
        
    }

    /// <summary>
    /// Only side-experience wins of type SCATTER_CHANGE_REEL_WIN are animated. Other side types do
    /// nothing and log nothing; a win that is not a side experience logs an error.
    /// </summary>
    public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
    {
        if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

            if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN)
            {
                ConstReelsChangedDuringFreeSpinsSideExperienceWin constReelWin = (ConstReelsChangedDuringFreeSpinsSideExperienceWin)win;

                List<ConstReelsChangedDuringFreeSpinsSymbolData> data = constReelWin.getSymbolsSideExperienceData();

                // The amount is read when the animation calls back, and onWinEnd is not called
                // before then.
                Action sideExperienceEndCallback = delegate ()
                {
                    onWinEnd(constReelWin.getWinAmount());
                };

                m_constReelAnimationController.RunWildAnimation(data, sideExperienceEndCallback);
            }
        }
        else
        {
            LogManager.sharedManager.LogError("Wrong win passed to side experience!");
        }
    }
    #endregion

    #region ISideExperienceDisplayer method stubs
    public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {}

    public void DisplaySideExperienceOnSpinEnd() {}

    public void DisplayInitialState(ResultSet spinResult) {}

    public IStageData getStageDataByContext(MachineStageDataContext context)
    {
        return null;
    }

    /// <summary>
    /// Applies the same two checks that DisplaySideExperience uses before it casts.
    /// </summary>
    public bool hasSideExperienceToDisplay(IWin win)
    {
        if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
        {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

            if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN)
            {
                return true;
            }
        }

        return false;
    }

    public bool shouldPromptProgressLossOnExit() {
        return false;
    }

    public void OnMachineExit() {}

    public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult){}
    #endregion
}
}
