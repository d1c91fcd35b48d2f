/*
 * Lobby GUI that binds the scene's widgets to the balance, premium balance and level displays and
 * turns widget presses into the base class's callbacks. `Awake` builds the text components and
 * groups machine buttons by `machineName`, so several buttons can share one stage. `Start` wires
 * the listeners and restores the machine strip's scroll position from a persistent object found by
 * name; `OnDestroy` writes the position back. Stage lock and download events from the lobby are
 * fanned out to every button of that stage. `stageDownloadInfoDict` tracks a stage from
 * `onStageDownloadStarted` until `onStageDownloadCompleted`.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia
{
  public class CleopatraSlotsLobbyGUI : AbstractLobbyGUI
  {
    public tk2dUIItem coinsStoreButton;

    public GameObject balanceTextObject;
    private ITextComponent balanceText;
    GUI.GUIBalanceComponent guiBalanceComponent;

    public GameObject premiumBalanceTextObject;
    private ITextComponent premiumBalanceText;
    GUI.GUIBalanceComponent guiPremiumBalanceComponent;

    public tk2dUIProgressBar levelProgress;
    public GameObject levelLabelObject;
    ITextComponent levelLabel;
    ITextComponent levelProgressLabel;
    GUI.GUILevelComponent guiLevelComponent;

    public CleopatraSlotsLobbyCollectButton collectButton;

    public tk2dUIItem settingsButton;
    public tk2dUIItem moreGamesButton;

    public GameObject CleopatraSlotsLobbyMachineButtonsHost;

    /// <summary>
    /// Every machine button under the host, including unnamed ones, which appear only here and not
    /// in the dictionary.
    /// </summary>
    CleopatraSlotsLobbyMachineButton[] machineButtons;
    /// <summary>
    /// Machine name to all buttons bearing it; every stage update is applied to each button in the
    /// list.
    /// </summary>
    Dictionary<string, List<CleopatraSlotsLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<CleopatraSlotsLobbyMachineButton>>();
    /// <summary>
    /// Holds an entry only while that stage is downloading; `setStageLockState` uses its absence to
    /// decide whether a download indicator may be added.
    /// </summary>
    Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();


    public CleopatraFBGuiComponent m_FacecookConnectComponent;
    public tk2dSpriteAnimator m_CoinShineAnimator;

    public GameObject downloadIndicationPrefab;

    [SerializeField] tk2dUIItem m_VideoPromotionBtn;
    [SerializeField] GameObject m_MachineButtonsContainer;

    public Action OnVideoAdBtnClicked;

    CleopatraSlotsLobbyPersistentData m_PersistentData;

    void Awake()
    {
      // Looked up by `Type` because `ITextComponent` is an interface implemented by whatever text
      // component the object carries.
      balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
      levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
      premiumBalanceText = (ITextComponent)premiumBalanceTextObject.GetComponent(typeof(ITextComponent));

      guiBalanceComponent = GUI.GUIBalanceComponent.Create(balanceText, gameObject);
      guiLevelComponent = new GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
      guiPremiumBalanceComponent = GUI.GUIBalanceComponent.Create(premiumBalanceText, gameObject);

      machineButtons = CleopatraSlotsLobbyMachineButtonsHost.GetComponentsInChildren<CleopatraSlotsLobbyMachineButton>();
      foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
      {
        string key = machineButton.machineName;

        // A button with an empty name is disabled here and never enters the dictionary, so lock,
        // download and `SetUIStatus` updates skip it. `setStagesButtonEnabledStatus` still reaches
        // it through `machineButtons`.
        if (key != string.Empty)
        {
          if (!machineButtonsDictionary.ContainsKey(key))
          {
            machineButtonsDictionary.Add(key, new List<CleopatraSlotsLobbyMachineButton>());
          }
          machineButtonsDictionary[key].Add(machineButton);
        }
        else
        {
          machineButton.setButtonStatus(false);
        }
      }

      m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;
    }

    void Start()
    {
      // Found by name so that a later lobby instance reuses the object created by the first one,
      // while it exists, and reads the scroll value saved in `OnDestroy`.
      GameObject persistantLobbyData = GameObject.Find("CleopatraSlotsLobbyPersistentData");
      if (persistantLobbyData == null)
      {
        m_PersistentData = new GameObject("CleopatraSlotsLobbyPersistentData").AddComponent<CleopatraSlotsLobbyPersistentData>();
      }
      else
      {
        m_PersistentData = persistantLobbyData.GetComponent<CleopatraSlotsLobbyPersistentData>();
      }
      // Only the x offset is restored; y and z are reset to 0.
      m_MachineButtonsContainer.transform.localPosition = new Vector3(m_PersistentData.scrollPos, 0f, 0f);
      coinsStoreButton.OnClick += onOpenStorePress;
      collectButton.OnCollectPress += onCollectPress;
      settingsButton.OnClick += onSettingsPress;
      moreGamesButton.OnClick += onMoreGamesPress;

      if (m_FacecookConnectComponent != null)
      {
        m_FacecookConnectComponent.Create(onFbConnectButtonPress);
      }

      //Add machine press listeners
      foreach (List<CleopatraSlotsLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonList)
        {
          // The foreach variable is a fresh variable on each pass, so each lambda keeps its own
          // button; the name argument is ignored and the button's own name is used.
          machineButton.onMachinePress = (name) =>
          {
            onMachineButtonPress(machineButton);
          };
        }
      }
    }

    public void UpdateFacebookConnectState(bool connected, Player player)
    {
      if (m_FacecookConnectComponent != null)
      {
        m_FacecookConnectComponent.UpdateState(connected, player);
      }
    }

    public override void SetActiveFacebookConnectIncenative(bool isActive)
    {
    }

    void onFbConnectButtonPress()
    {
      // This and the next three handlers call the base class delegates without null checks, so the
      // lobby must subscribe before the buttons can be pressed.
      OnFacebookPress();
    }

    void onCollectPress()
    {
      OnCollectPress();
    }

    void onSettingsPress()
    {
      OnSettingsPress();
    }

    void onMoreGamesPress()
    {
      OnMoreGamesPress();
    }

    public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
    {
      //go over machine buttons, and for each one find the matching item in the list
      foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
      {
        string stageName = machineButton.machineName;
        // `List.Find` returns the first requirement with that stage name, or null when none
        // matches.
        StageRequirements requirementsData = listOfRequirements.Find((StageRequirements requirements) =>
        {
          return requirements.stageName == stageName;
        });

        //null data means no button with that name found so no action required
        if (requirementsData != null)
        {
          // The locked text is stored on the button before any `setStageLockState` call, because
          // `updateLockState` shows whatever text was passed to `init`.
          string lockedString = this.getLockedString(requirementsData.requiredLevel, requirementsData.requiredBalance);
          machineButton.RequirementsForStage = requirementsData;
          machineButton.init(lockedString);
        }
      }
    }

    public override void setStagesButtonEnabledStatus(bool isEnabled)
    {
      foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
      {
        machineButton.setButtonStatus(isEnabled);
      }
    }

    public override void setLevelProgress(int level, long progress)
    {
      guiLevelComponent.setScore(progress, level);
    }

    public override void setLevel(int level)
    {
      guiLevelComponent.setLevel(level);
    }

    /// <summary>
    /// Unknown stage names are ignored. A download indicator is considered only when this stage is
    /// not currently downloading.
    /// </summary>
    public override void setStageLockState(string stageName, bool isLocked)
    {
      if (machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.updateLockState(isLocked);
          if (!stageDownloadInfoDict.ContainsKey(machineButton.machineName))
          {
            this.setDownloadIndicationForButton(machineButton);
          }
        }
      }
    }

    public override void setCollectState(bool canCollect, string collectTimeString)
    {
      collectButton.Display(canCollect, collectTimeString);
      // The button is also disabled while collecting is not possible, so presses during the
      // countdown do nothing.
      collectButton.setEnabled(canCollect);
    }

    public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
    {
    }

    public override void disableCoinStoreCollectIndication()
    {
    }

    public override void setBalance(long balance)
    {
      guiBalanceComponent.setBalance(balance);
    }

    public override void setBalanceImmediate(long balance)
    {
      guiBalanceComponent.setImmediate(balance);
    }

    public override void setBalance(long balance, float duration)
    {
      guiBalanceComponent.setBalance(balance, duration);
    }

    public override void setPremiumBalance(long balance)
    {
      guiPremiumBalanceComponent.setBalance(balance);
    }

    public override void setPremiumBalanceImmediate(long balance)
    {
      guiPremiumBalanceComponent.setImmediate(balance);
    }

    public override void setPremiumBalance(long balance, float duration)
    {
      guiPremiumBalanceComponent.setBalance(balance, duration);
    }

    public override void shootCoinsAnimation()
    {
      // Without the prefab no coins are shot and nothing else happens.
      GameObject coinToShootPrefab = ResourceManager.sharedManager.LoadPrefab("coinToShoot", LobbyTag);

      if (coinToShootPrefab != null)
      {
        // Worked numbers: 30 coins, each flying 1/30 ≈ 0.033 s. `shootingInterval` is 0.9 s and
        // the gap between coins is 0.2 × 0.9 / 30 = 0.006 s. Because a chain plays its tweens one
        // after another, the whole burst lasts about 30 × (0.033 + 0.006) ≈ 1.18 s.
        int coinsToShoot = 30;
        float lobbyShootingDuration = 1.000f;
        float shootingInterval = 0.900f * lobbyShootingDuration;
        float singleCoinShootingDuration = lobbyShootingDuration / coinsToShoot;
        float timeBetweenEachCoinTween = 0.20f * (shootingInterval / coinsToShoot);

        GoTweenChain tweenChain = new GoTweenChain();

        // Coins fly to the shine animator when one is assigned, otherwise to the balance text.
        Vector3 targetPos = m_CoinShineAnimator != null ? m_CoinShineAnimator.transform.position : balanceText.transform.position;
        for (int i = 0; i < coinsToShoot; i++)
        {
          // All 30 coins are instantiated now, inactive at the start point; each becomes visible
          // only when its own tween begins.
          GoTween shootingCoinTween = getShootingCoinTween(collectButton.shootCoinsStartPos.position, targetPos, singleCoinShootingDuration, coinToShootPrefab);
          tweenChain.append(shootingCoinTween);
          tweenChain.appendDelay(timeBetweenEachCoinTween);
        }

        tweenChain.play();
      }
    }

    public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
    {
      // Premium coins are skipped entirely when no premium text component was found.
      if (premiumBalanceText != null)
      {
        // The start is moved 1 unit lower on z, and the target reuses that z so the flight stays
        // in one plane.
        Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1.0f);
        Vector3 toPosition = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, fromPosition.z);
        Tools.ShootPremiumCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
      }
    }

    public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
    {
      Vector3 fromPosition = shootingSourcePosition - new Vector3(0, 0, 1.0f);
      Vector3 toPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, fromPosition.z);
      Tools.ShootCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
    }

    private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
    {
      // `Instantiate` returns `Object`, hence the cast.
      GameObject coin = GameObject.Instantiate(prefab) as GameObject;
      coin.SetActive(false);

      coin.transform.position = fromPosition;
      GoTween tween = coin.transform.positionTo(duration, toPosition);
      tween.setOnBeginHandler((t) =>
      {
        coin.SetActive(true);
      });

      tween.setOnCompleteHandler((t) =>
      {
        if (m_CoinShineAnimator != null)
        {
          m_CoinShineAnimator.Play();
        }
        SoundManager.sharedManager().playEffectAndBlockForInterval("Sounds/coin_hit_balance_tune", LobbyTag, 0.25f);
        // The coin is destroyed as soon as it lands, after the shine animation and the hit sound
        // are triggered.
        UnityEngine.Object.DestroyImmediate(coin.gameObject);
      });

      return tween;
    }

    public override void setStageDownloadProgress(string stageName, float progress)
    {
      // Progress is recorded only for tracked downloads but is forwarded to the stage's buttons
      // either way.
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        stageDownloadInfoDict[stageName].downloadProgress = progress;
      }

      if (machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.setStageDownloadProgress(progress);
        }
      }
    }

    public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
    {
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        // Tracking is removed before the outcome is handled, so the stage counts as not
        // downloading from here on.
        stageDownloadInfoDict.Remove(stageName);
      }

      if (downloadSucceeded == false)
      {
        // On failure the buttons learn of completion only after the user closes the popup, so
        // their download layer stays until then; on success they are told at once.
        this.ShowDownloadFailedPopup(() =>
        {
          if (machineButtonsDictionary.ContainsKey(stageName))
          {
            foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
            {
              machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
            }
          }
        });
      }
      else if (machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
        }
      }
    }

    public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
    {
      if (downloadSucceeded == false)
      {
        // The UI is re-enabled before the popup, since a chapter download leaves it disabled.
        this.SetUIStatus(true);
        this.ShowDownloadFailedPopup(null);
      }
    }

    private void ShowDownloadFailedPopup(System.Action onClose)
    {
      GameObject prefab = ResourceManager.sharedManager.LoadPrefab("DownloadFailedPopup", LobbyTag);
      GameObject popupObject = GameObject.Instantiate(prefab) as GameObject;
      // Parented to the GUI so it shares its lifetime; its world position is then pushed 10 units
      // lower on z.
      popupObject.transform.parent = this.transform;
      Vector3 popupPosition = popupObject.transform.position;
      popupPosition.z -= 10; //move popup closer to camera, to be above GUI
      popupObject.transform.position = popupPosition;

      IDownloadFailedPopup popup = (IDownloadFailedPopup)popupObject.GetComponent(typeof(IDownloadFailedPopup));
      popup.Show(
        onPopupClose: () =>
                {
                  // `onClose` may be null, as passed from `HandleChapterDownloadCompletion`.
                  if (onClose != null)
                  {
                    onClose();
                  }
                });
    }

    public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
    {
      // No launch animation in this lobby; completion is reported immediately.
      onComplete();
    }

    public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
    {
    }

    public override void onStageDownloadStarted(string stageName)
    {
      StageDownloadInformation downloadInfo = new StageDownloadInformation();
      downloadInfo.downloadProgress = 0f;
      downloadInfo.isDownloading = true;
      // `Dictionary.Add` throws on a duplicate key, so a stage must not be started again before
      // `onStageDownloadCompleted` removes it.
      stageDownloadInfoDict.Add(stageName, downloadInfo);
      if (machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.onStageDownloadStarted();
        }
      }
    }

    public override void SetUIStatus(bool enabled)
    {
      // Covers only buttons in the dictionary; unnamed machine buttons keep their current state.
      coinsStoreButton.enabled = enabled;
      collectButton.setEnabled(enabled);
      settingsButton.enabled = enabled;
      moreGamesButton.enabled = enabled;

      foreach (List<CleopatraSlotsLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonList)
        {
          machineButton.setButtonStatus(enabled);
        }
      }
    }

    public override void setStageDownloadStatus(string stageName, bool isDownloading)
    {
      if (machineButtonsDictionary.ContainsKey(stageName))
      {
        foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
        {
          machineButton.setStageDownloadStatus(isDownloading);
        }
      }
    }

    public override bool ShouldEnterStageAfterDownload(string stageName)
    {
      // Linear scan of all buttons; true as soon as any button carries the stage name.
      foreach (CleopatraSlotsLobbyMachineButton machineButton in machineButtons)
      {
        if (machineButton.machineName == stageName)
        {
          return true;
        }
      }
      return false;
    }
    #region private methods

    void onMachineButtonPress(CleopatraSlotsLobbyMachineButton machineButton)
    {
      OnMachinePress(machineButton.machineName);
    }

    void onOpenStorePress()
    {
      OnOpenStore();
    }

    /// <summary>
    /// Worked example: level 10 and balance 0 gives just the formatted level; both positive gives
    /// formatted level + " AND " + formatted balance; both zero or negative gives an empty string.
    /// </summary>
    protected override string getLockedString(int requiredLevel, long requiredBalance)
    {
      string levelString = string.Empty;
      string coinTimes = string.Empty;
      string betweenAndString = string.Empty;

      if (requiredLevel > 0)
      {
        levelString = requiredLevel.getNumericFormatString();
      }

      if (requiredBalance > 0)
      {
        coinTimes = requiredBalance.getNumericFormatString();
      }

      if (requiredLevel > 0 && requiredBalance > 0)
      {
        betweenAndString = " AND ";
      }

      return string.Format("{0}{1}{2}", levelString, betweenAndString, coinTimes);
    }

    void setDownloadIndicationForButton(CleopatraSlotsLobbyMachineButton machineButton)
    {
      string machineName = machineButton.machineName;
      // Requirements come from the global config, not from `RequirementsForStage`; the indicator
      // is created at most once per button, while `downloadIndication` is null.
      StageRequirements req = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
      if (req != null && machineButton.downloadIndication == null)
      {
        //already have logic to check if this chapter should even be downloaded, no need to do so again here.
        bool needToDownloadStage = AssetBundleManager.instance.needToDownloadStage(req);
        // Locked machines get no indicator even if their stage still needs downloading.
        if (needToDownloadStage == true && machineButton.isMachineLocked() == false)
        {
          GameObject indication = GameObject.Instantiate(downloadIndicationPrefab) as GameObject;
          // Placed 7 units above the button and 1.1 lower on z, then parented so it moves with the
          // button.
          indication.transform.position = machineButton.transform.position + new Vector3(0f, 7f, -1.1f);
          indication.transform.parent = machineButton.transform;
          machineButton.downloadIndication = indication;
        }
      }
    }

    public void showVideoPromotion()
    {
      m_VideoPromotionBtn.gameObject.SetActive(true);
    }

    public void hideVideoPromotion()
    {
      m_VideoPromotionBtn.gameObject.SetActive(false);
    }

    void onVideoAdBtnClicked()
    {
      // `OnVideoAdBtnClicked` is assigned only after a video offer arrives, so presses before that
      // are ignored.
      if (OnVideoAdBtnClicked != null)
      {
        OnVideoAdBtnClicked();
      }
    }

    public Vector3 getVideoButtonPosition()
    {
      return m_VideoPromotionBtn.gameObject.transform.position;
    }

    #endregion

    void OnDestroy()
    {
      if (m_PersistentData != null)
      {
        // Saves the current scroll x so the next lobby instance restores it in `Start`.
        m_PersistentData.scrollPos = m_MachineButtonsContainer.transform.localPosition.x;
      }

      coinsStoreButton.OnClick -= onOpenStorePress;
      collectButton.OnCollectPress -= onCollectPress;
      settingsButton.OnClick -= onSettingsPress;
      moreGamesButton.OnClick -= onMoreGamesPress;
      m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;
    }
  }
}
