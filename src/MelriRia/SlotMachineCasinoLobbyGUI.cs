/*
 * Runs the casino lobby screen. It wires the store, collect, settings, more-games and optional
 * Facebook buttons to the base class's events. It groups machine buttons by machine name, so each
 * stage call (lock state, download start, progress, completion) reaches every button for that
 * stage. Balance and level updates go to helper components built in Awake. Awake must run before
 * any stage call, because it fills the name-to-buttons dictionary and the text references those
 * calls use. Swipes page through m_Pages by tweening the m_AllPages container 1200 units, and coin
 * animations fly coins toward the balance text.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia.GUI;
using System;

namespace MelriRia {
public class SlotMachineCasinoLobbyGUI : AbstractLobbyGUI
{
	public tk2dUIItem coinsStoreButton;
	public GameObject balanceTextObject;
	ITextComponent balanceText;
	const float distanceBetweenButtons = 30;
	public tk2dUIItem saleStoreButton;
	public GameObject levelLabelObject;
	ITextComponent levelLabel;
	ITextComponent levelProgressLabel;
	SlotMachineCasinoLobbyPersistentData _persistentData;
	public tk2dUIProgressBar levelProgress;
	public SlotMachineCasinoLobbyCollectButton collectButton;
	public tk2dUIItem settingsButton;
	public tk2dUIItem moreGamesButton;
	public tk2dSprite moreGamesSprite;
	public GameObject SlotMachineCasinoLobbyMachineButtonsHost;
	SlotMachineCasinoLobbyMachineButton[] machineButtons;
	MelriRia.GUI.GUIBalanceComponent guiBalanceComponent;
	MelriRia.GUI.GUILevelComponent guiLevelComponent;

	/// <summary>
	/// Maps each machine name to every button showing that machine, since several buttons may share
	/// one name. Buttons with an empty name get no entry, so calls keyed by stage name never reach
	/// them.
	/// </summary>
	Dictionary<string, List<SlotMachineCasinoLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<SlotMachineCasinoLobbyMachineButton>>();

	public GameObject _downloadFailedPopupPrefab;

	public GameObject coinToShootPrefab;
	public tk2dSpriteCollectionData themeCollection;
	public GameObject[] m_Pages;
	public GameObject m_AllPages;
	public GameObject fbConnectButtonObject;

	/// <summary>
	/// Fetched in Awake. The stage enter and exit sequences are handed to it unchanged.
	/// </summary>
	private ILobbyInOutAnimationController _inOutAnimationController;

	/// <summary>
	/// Index into m_Pages of the page on screen. It stays within 0..m_numOfPages-1 and wraps at
	/// both ends.
	/// </summary>
	private int m_CurrnetPage;
	private int m_numOfPages;
	/// <summary>
	/// True while a page swipe tween is running. A swipe that arrives during it finishes
	/// m_currentTween before starting its own move.
	/// </summary>
	private bool m_isAnimated;
	private GoTween m_currentTween;
	public GoEaseType m_SwipeEypeType;
	/// <summary>
	/// Length of each page swipe tween, paired with the ease type m_SwipeEypeType in moveAnimation.
	/// </summary>
	public float SWIPE_ANIMATION_DURATION;

	void Awake()
	{
		// The interface is fetched with a typeof lookup and a cast, so the component on this
		// object must implement ILobbyInOutAnimationController.
		_inOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
		balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
		levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
		guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
		guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

		// Any scene object already named LobbyPersistentData is reused. Only when none exists is a
		// new one created and given the data component.
		GameObject lobbyPersistentData = GameObject.Find("LobbyPersistentData");

		if (lobbyPersistentData == null)
		{
			lobbyPersistentData = new GameObject("LobbyPersistentData");	
			lobbyPersistentData.AddComponent<SlotMachineCasinoLobbyPersistentData>();
		}

		_persistentData = lobbyPersistentData.GetComponent<SlotMachineCasinoLobbyPersistentData>();

		// The parameterless GetComponentsInChildren returns only active buttons under the host, so
		// inactive ones are never registered or wired.
		machineButtons = SlotMachineCasinoLobbyMachineButtonsHost.GetComponentsInChildren<SlotMachineCasinoLobbyMachineButton>();
		
		foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtons)
		{
			string machineName = machineButton.machineName;
			// A button with an empty name is disabled here and left out of the dictionary.
			// SetUIStatus later walks only the dictionary, so it never re-enables such a button.
			if(machineName != string.Empty)
			{
				if(!machineButtonsDictionary.ContainsKey(machineName))
				{
					machineButtonsDictionary.Add(machineName, new List<SlotMachineCasinoLobbyMachineButton>());
				}
				machineButtonsDictionary[machineName].Add(machineButton);
			}
			else
			{
				machineButton.setButtonStatus(false);
			}
		}

		foreach(List<SlotMachineCasinoLobbyMachineButton> list in machineButtonsDictionary.Values)
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in list)
			{
				// Each lambda captures its own button and ignores the name argument the button
				// passes. The press is reported with that captured button's machineName.
				SlotMachineCasinoLobbyMachineButton pressedButton = machineButton;
				machineButton.onMachinePress = (name) => onMachineButtonPress(pressedButton);
			}
		}
	}

	void Start()
	{
		SwipeDetection swipe = GetComponent <SwipeDetection>();
		foreach (GameObject page in m_Pages)
		{
		}
		// loadPage keeps m_CurrnetPage at its field default of 0, so the lobby opens on the first
		// page.
		m_numOfPages = m_Pages.Length;
		loadPage(m_CurrnetPage);

		// Swipe left goes to the previous page and swipe right to the next. Each handler picks the
		// matching move direction for the container.
		swipe.OnSwipeLeft += onPrevPagePressed;
		swipe.OnSwipeRight += onNextPagePressed;

		coinsStoreButton.OnClick += onOpenStorePress;
		collectButton.OnCollectPress += onCollectPress;
		settingsButton.OnClick += onSettingsPress;
		moreGamesButton.OnClick += onMoreGamesPress;

		// The Facebook button is optional. OnDestroy repeats the same null check before
		// unsubscribing.
		if(fbConnectButtonObject != null)
		{
			tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent <tk2dUIItem>();
			fbConnectButton.OnClick += onFbConnectButtonPress;
		}
    }

	/// <summary>
	/// Showing the incentive first resets the gift sprite to its idle image, then activates the
	/// object.
	/// </summary>
	public override void SetActiveFacebookConnectIncenative(bool isActive)
	{
		if(fbConnectButtonObject != null)
		{
			if (isActive == true)
			{
				fbConnectButtonObject.GetComponent<SlotMachineCasinoLobbyGiftScript>().onGiftCallbackFail();
			}
			fbConnectButtonObject.SetActive(isActive);
		}
	}

	void onFbConnectButtonPress()
	{
		// The clicked gift sprite is set before the base Facebook event is raised.
		fbConnectButtonObject.GetComponent<SlotMachineCasinoLobbyGiftScript>().onGiftPress();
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

	/// <summary>
	/// For each button, the first requirement whose stageName equals the button's machineName
	/// supplies its lock text and required level. Buttons with no match keep whatever init gave
	/// them before.
	/// </summary>
	public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
	{
		foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtons)
		{
			string stageName = machineButton.machineName;
			StageRequirements stageRequirements = listOfRequirements.Find((StageRequirements requirements) => requirements.stageName == stageName);
			if (stageRequirements != null)
			{
				string lockedString = getLockedString(stageRequirements.requiredLevel, stageRequirements.requiredBalance);
				machineButton.init(lockedString, stageRequirements.requiredLevel);
			}
		}
	}

	/// <summary>
	/// This walks the full button array, including empty-named buttons. setButtonStatus ignores
	/// locked buttons, so this call cannot re-enable a locked stage.
	/// </summary>
	public override void setStagesButtonEnabledStatus(bool isEnabled)
	{
		foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtons)
		{
			machineButton.setButtonStatus(isEnabled);
		}
	}

	public override void runStageEnterAnimationSequence(System.Action onCompletion)
	{
		_inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
	}

	public override void runStageExitAnimationSequence(System.Action onCompletion)
	{
		_inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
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
	/// Stage names with no buttons are ignored. Every button sharing the name gets the same lock
	/// state.
	/// </summary>
	public override void setStageLockState(string stageName, bool isLocked)
	{
		if(machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				machineButton.updateLockState(isLocked);
			}
		}
	}
	
	public override void setCollectState(bool canCollect, string collectTimeString)
	{
		// The collect button's look and its enabled state both follow canCollect.
		collectButton.Display (canCollect, collectTimeString);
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
		// Animates the balance with a fixed duration of 1; the two-argument overload lets callers
		// choose the duration.
		guiBalanceComponent.setBalance(balance, 1f);
	}
	
	public override void setBalanceImmediate(long balance)
	{
		guiBalanceComponent.setImmediate(balance);
	}

	public override void setBalance(long balance, float duration)
	{
		guiBalanceComponent.setBalance(balance, duration);
	}

	/// <summary>
	/// The whole animation is skipped when no coin prefab is set.
	/// </summary>
	public override void shootCoinsAnimation()
	{
		if(coinToShootPrefab != null)
		{
			// Worked values: maxOffset = 0.9 × 1.5 = 1.35, coinDuration = 1.5 / 15 = 0.1,
			// delayBetween = 0.5 × 1.35 / 15 = 0.045. The chain runs coins one after another,
			// about 15 × 0.145 = 2.175 in total.
			int count = 15;
			float animationDuration = 1.5f;
			float animationMaxOffset = 0.9f * animationDuration;
			float coinDuration = animationDuration / count;
			float delayBetween = 0.5f * (animationMaxOffset / count);

			GoTweenChain tweenChain = new GoTweenChain();
			for(int i = 0; i < count; i++)
			{
				// All 15 coins are instantiated now but stay hidden until their own tween begins.
				// Each one flies from the collect button to the balance text.
				tweenChain.append(getShootingCoinTween(collectButton.transform.position, balanceText.transform.position, coinDuration, coinToShootPrefab));
				tweenChain.appendDelay(delayBetween);
			}
			tweenChain.play();
		}
	}

	public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
	{
		// The start point is one unit lower in z. The target takes the balance text's x and y but
		// the start's z, so the coins move in a single depth plane.
		Vector3 coinFrom = shootingSourcePosition - new Vector3(0, 0, 1);
		Vector3 coinTo = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, coinFrom.z);
		Tools.ShootCoinsAt(coinFrom, coinTo, 1, 7, this);
	}

	/// <summary>
	/// The coin is created inactive at fromPosition and only shown when the tween begins, so coins
	/// waiting in a chain stay out of sight. On completion the tween plays the hit sound and
	/// destroys its own coin.
	/// </summary>
	GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
	{
		GameObject coin = GameObject.Instantiate(prefab) as GameObject;
		coin.SetActive(false);
		coin.transform.position = fromPosition;
		GoTween tween = Go.to(coin.transform, duration, new GoTweenConfig().position(toPosition));
		tween.setOnBeginHandler((t) =>
		                          {
			coin.SetActive(true);
		});
		tween.setOnCompleteHandler((t) => 
		                           {
			SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
			GameObject.DestroyImmediate(coin.gameObject);
		});
		return tween;
	}

	public override void setStageDownloadProgress(string stageName, float progress)
	{
		if(machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				machineButton.setStageDownloadProgress(progress);
			}
		}
	}

	/// <summary>
	/// On failure the buttons are told only after the failure popup closes. On success they are
	/// told at once. Both paths re-enable the buttons and play their download exit animation.
	/// </summary>
	public override void onStageDownloadCompleted(string stageName,bool downloadSucceeded, string resultString)
	{
		if(downloadSucceeded == false)
		{
			ShowDownloadFailedPopup(
			                        () =>
			{
				if(machineButtonsDictionary.ContainsKey(stageName))
				{
					foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
					{
						machineButton.onStageDownloadCompleted(downloadSucceeded,resultString);
					}
				}
			}
			);
		}
		else
		{
			if(machineButtonsDictionary.ContainsKey(stageName))
			{
				foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
				{
					machineButton.onStageDownloadCompleted(downloadSucceeded,resultString);
				}
			}
		}
	}

	/// <summary>
	/// Acts only on failure: it re-enables the whole UI and shows the failure popup with no close
	/// callback.
	/// </summary>
	public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
	{
		if(downloadSucceeded == false)
		{
			SetUIStatus(true);
			ShowDownloadFailedPopup(null);
		}
	}

	/// <summary>
	/// The popup is parented under the lobby and moved 10 units lower in z from where it spawned.
	/// The onClose argument may be null.
	/// </summary>
	void ShowDownloadFailedPopup(System.Action onClose)
	{
		GameObject popupObject = GameObject.Instantiate(_downloadFailedPopupPrefab) as GameObject;
		popupObject.transform.parent = this.transform;

		Vector3 popupPosition = popupObject.transform.position;
		popupPosition.z -= 10;
		popupObject.transform.position = popupPosition;

		IDownloadFailedPopup popup = (IDownloadFailedPopup)popupObject.GetComponent(typeof(IDownloadFailedPopup));

		popup.Show(() =>
		           {
			if(onClose != null)
			{
				onClose();
			}
		});
	}

	public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete)
	{
		// Completes synchronously, so onComplete runs before this method returns.
		onComplete();
	}

	public override void runStageLockedAnimationSequence(string stageName, System.Action onComplete)
	{
	}

	public override void onStageDownloadStarted(string stageName)
	{
		if(machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				machineButton.onStageDownloadStarted();
			}
		}
	}
	
	/// <summary>
	/// The store, settings and more-games buttons toggle their component enabled flag, and the
	/// collect button uses its own setEnabled. Machine buttons are reached through the dictionary,
	/// and locked ones are left unchanged.
	/// </summary>
	public override void SetUIStatus(bool enabled)
	{
		Debug.Log("set ui status");

		coinsStoreButton.enabled = enabled;
		collectButton.setEnabled(enabled);
		settingsButton.enabled = enabled;
	    moreGamesButton.enabled = enabled;

		foreach(List<SlotMachineCasinoLobbyMachineButton> list in machineButtonsDictionary.Values)
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in list)
			{
				machineButton.setButtonStatus(enabled);
			}
		}
	}

	/// <summary>
	/// Per button, only true starts the download sequence. False has no effect here, and finishing
	/// goes through onStageDownloadCompleted.
	/// </summary>
	public override void setStageDownloadStatus(string stageName, bool isDownloading)
	{
		if(machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				machineButton.setStageDownloadStatus(isDownloading);
			}
		}
	}

	/// <summary>
	/// Returns true as soon as any button carries this machine name. The scan also covers
	/// empty-named buttons, so an empty stageName matches when such a button exists.
	/// </summary>
	public override bool ShouldEnterStageAfterDownload(string stageName)
	{
		foreach(SlotMachineCasinoLobbyMachineButton machineButton in machineButtons)
		{
			if(machineButton.machineName == stageName)
			{
				return true;
			}
		}

		return false;
	}

	void onMachineButtonPress(SlotMachineCasinoLobbyMachineButton machineButton)
	{
		OnMachinePress(machineButton.machineName);
	}

	void onOpenStorePress()
	{
		OnOpenStore();
	}
	/// <summary>
	/// The next index wraps to 0 after the last page; with 3 pages at index 2 the target is 0. The
	/// target page is shown, placed 1200 to the right of the current page, and the container slides
	/// 1200 left.
	/// </summary>
	private void onNextPagePressed()
	{
		if (!m_isAnimated)
		{
			int temp;
			if (m_CurrnetPage < m_numOfPages - 1)
			{
				temp = m_CurrnetPage + 1;
			}
			else
			{
				temp = 0;
			}
			m_isAnimated = true;

			m_Pages[temp].SetActive(true);
			m_Pages[temp].transform.localPosition = new Vector3(m_Pages[m_CurrnetPage].transform.localPosition.x + 1200, 0, m_AllPages.transform.localPosition.z);
			moveAnimation (SwipeDirection.Left, () =>
			               {
				m_Pages[m_CurrnetPage].SetActive(false);
				if (m_CurrnetPage < m_numOfPages - 1)
				{
					m_CurrnetPage++;
				}
				else
				{
					m_CurrnetPage = 0;
				}
				m_isAnimated = false;
			});
		}
		else
		{
			// A swipe during a running slide jumps that tween to its end, clears the flag and
			// retries, so the new swipe is not dropped.
			m_currentTween.complete();
			m_isAnimated = false;
			onNextPagePressed();
		}
	}
	
	/// <summary>
	/// Mirrors onNextPagePressed. The target wraps from 0 to the last page, is placed 1200 to the
	/// left, and the container slides 1200 right.
	/// </summary>
	private void onPrevPagePressed()
	{
		if (!m_isAnimated)
		{
			int temp;
			if (m_CurrnetPage > 0)
			{
				temp = m_CurrnetPage - 1;
			}
			else
			{
				temp = m_numOfPages - 1;
			}
			m_isAnimated = true;

			m_Pages[temp].SetActive(true);
			m_Pages[temp].transform.localPosition = new Vector3(m_Pages[m_CurrnetPage].transform.localPosition.x - 1200, 0, m_AllPages.transform.localPosition.z);
			moveAnimation (SwipeDirection.Right, () =>
			               {
				m_Pages[m_CurrnetPage].SetActive(false);
				if (m_CurrnetPage > 0)
				{
					m_CurrnetPage--;
				}
				else
				{
					m_CurrnetPage = m_numOfPages - 1;
				}
				m_isAnimated = false;
			});
		}
		else
		{
			m_currentTween.complete();
			m_isAnimated = false;
			onPrevPagePressed();
		}
	}

	/// <summary>
	/// Right adds 1200 to the container's current local x and Left subtracts 1200. Offsets add up
	/// across swipes, which is why new pages are placed relative to the current page rather than to
	/// a fixed slot.
	/// </summary>
	private void moveAnimation(SwipeDirection swipeDirection, Action onCompleteOut)
	{
		int dirMultiplier;
		if (swipeDirection == SwipeDirection.Right)
		{
			dirMultiplier = 1;
		}
		else
		{
			dirMultiplier = -1;
		}
		Vector3 destinationPosition = new Vector3 (m_AllPages.transform.localPosition.x + (dirMultiplier * 1200), m_AllPages.transform.localPosition.y, m_AllPages.transform.localPosition.z);
		GoTween tween = Go.to(m_AllPages.transform, SWIPE_ANIMATION_DURATION, new GoTweenConfig().localPosition(destinationPosition));
		tween.easeType = m_SwipeEypeType;
		// The tween is stored so a swipe arriving mid-slide can complete it.
		m_currentTween = tween;
		tween.play();
		tween.setOnCompleteHandler((t) => onCompleteOut());
	}

	void loadPage(int pageNumber)
	{
		// Only sets the index; page visibility is not changed here.
		m_CurrnetPage = pageNumber;
	}

	/// <summary>
	/// Joins a level part and a formatted balance part, with " AND " between them only when both
	/// requirements are positive. Example: level 0 and balance 5000 give just the formatted
	/// balance.
	/// </summary>
	protected override string getLockedString(int requiredLevel, long requiredBalance)
	{
		string levelText = string.Empty;
		string balanceText = string.Empty;
		string seperatorText = string.Empty;
		
		if(requiredLevel > 0.0f)
		{
			// The localized phrase is formatted with an empty argument, so the level number itself
			// is not in this text. The level reaches the button separately through init.
			levelText = string.Format(LocalizationManager.sharedManager.GetTextValue("AT LEVEL {0}"), string.Empty);
		}
		if(requiredBalance > 0.0f)
		{
			balanceText = Tools.getNumericFormatString(requiredBalance);
		}
		
		if(requiredLevel > 0.0f && requiredBalance > 0.0f)
		{
			seperatorText = " AND ";
		}

		string msg = string.Format("{0}{1}{2}", levelText, seperatorText, balanceText);
		
		return msg;
	}

	void Update()
	{
	}

	void OnDestroy()
	{
		// Removes the same handlers Start attached to the buttons, so destroyed lobbies don't
		// receive their clicks.
		coinsStoreButton.OnClick -= onOpenStorePress;
		collectButton.OnCollectPress -= onCollectPress;
		settingsButton.OnClick -= onSettingsPress;
		moreGamesButton.OnClick -= onMoreGamesPress;

		if(fbConnectButtonObject != null)
		{
			tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent <tk2dUIItem>();
			fbConnectButton.OnClick -= onFbConnectButtonPress;
		}
	}
}
}
