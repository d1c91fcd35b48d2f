/*
 * Drives a slot-machine lobby screen: it builds a scrolling grid of machine buttons for the
 * selected tab and keeps the balances, level bar, collect button, store indicators, race
 * (competition) markers and stage downloads shown on it up to date. The tab provider supplies the
 * button prefabs for each tab, and populateMachines clones them into machineButtonsContainer. It
 * then files the clones in machineButtonsDictionary by machine name, which most later calls (lock
 * state, downloads, competition markers, enable status) use to find the buttons for a stage. A
 * shared PandaSlotsLobbyPersistentData object keeps each tab's scroll position and the last tab,
 * so the next Awake reopens where the player left. The tab provider must be given through
 * initializeTabGui before any tab switch or repopulation, because populateMachines reads from it.
 */
namespace MelriRia
{
	using MelriRia.GUI;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class PandaSlotsLobbyGUI : AbstractLobbyGUI, IRaceLobbyGUI
	{
		private const float distanceBetweenButtons = 30f;
		public GameObject bottomBarObject;
		public tk2dUIItem openStoreButton;
		public tk2dUIItem openPremiumStoreButton;
		[SerializeField]
		private tk2dUIItem m_VideoPromotionBtn;
		public GameObject balanceTextObject;
		private ITextComponent balanceText;
		private GUIBalanceComponent guiBalanceComponent;
		public GameObject premiumBalanceTextObject;
		private ITextComponent premiumBalanceText;
		private GUIBalanceComponent guiPremiumBalanceComponent;
		public tk2dUIProgressBar levelProgress;
		public GameObject levelLabelObject;
		private ITextComponent levelLabel;
		public GameObject levelProgressLabelObject;
		private ITextComponent levelProgressLabel;
		private GUILevelComponent guiLevelComponent;
		public PandaSlotsLobbyCollectButton collectButton;
		public tk2dUIItem settingsButton;
		private tk2dUIItem moreGamesButton;
		public GameObject _downloadFailedPopupPrefab;
		public GameObject coinToShootPrefab;
		private tk2dSpriteCollectionData themeCollection;
		public PandaFBGuiComponent m_FacecookConnectComponent;
		public GameObject coinStoreCollectIndication;
		public GameObject downloadIndicationPrefab;
		private ILobbyInOutAnimationController _inOutAnimationController;
		private PandaSlotsLobbyPersistentData _persistentData;
		private bool m_isAnimated;
		private GameObject storeButtonGraphic;
		private GoTween m_currentTween;
		public GoEaseType m_SwipeEypeType;
		public float SWIPE_ANIMATION_DURATION;
		public GameObject competitionInfoButtonObject;
		private SwipeAnimationComponent m_PandaRaceMachineContainer;
		[SerializeField]
		private GameObject m_pandaRaceNotActivePrefab;
		[SerializeField]
		private GameObject m_pandaRaceNoInternetConnection;
		private tk2dUIItem competitionInfoButton;
		private ITextComponent competitionTimeLeftText;
		private GameObject m_BonusCollectIndicationObject;
		private GameObject m_FavoriteInstructions;
		public Action onPageLoad;
		private ITabProvider tabProvider;
		[SerializeField]
		private tk2dUIItem popularTabButton;
		[SerializeField]
		private tk2dUIItem allTabButton;
		[SerializeField]
		private tk2dUIItem recentTabButton;
		[SerializeField]
		private tk2dUIItem raceTabButton;
		[SerializeField]
		private tk2dUIItem favoritesTabButton;
		[SerializeField]
		private GameObject raceTabDisableLayer;
		[SerializeField]
		private tk2dUIItem homeAllButton;

		/// <summary>
		/// Maps a machine name to every button clone built for it in the current tab;
		/// populateMachines clears and refills it, so it only ever holds buttons of the tab on
		/// screen.
		/// </summary>
		private Dictionary<string, List<PandaSlotsLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<PandaSlotsLobbyMachineButton>>();
		/// <summary>
		/// Holds one entry per stage whose download has started and not yet completed; the entry is
		/// added in onStageDownloadStarted and removed in onStageDownloadCompleted. Rebuilt buttons
		/// use it to resume their progress display.
		/// </summary>
		private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();
		private tk2dUIItem activeTabButton;
		/// <summary>
		/// Race markers made by SetupCompetitionMachines. They become children of machine buttons,
		/// so rebuilding a tab destroys them while this list still holds their references; that is
		/// why setCompetitionActive checks each one for null.
		/// </summary>
		private List<GameObject> m_ActiveRaceIndiciations = new List<GameObject>();
		public GameObject raceLeaderboard { get; set; }
		public tk2dUIScrollableArea scrollArea;
		/// <summary>
		/// Holds the isLocked flag last passed to setStageLockState for each stage, so true means
		/// locked despite the field's name. Keeping it here lets UpdateLockStates reapply it after
		/// every rebuild.
		/// </summary>
		private Dictionary<string, bool> stageUnlockState = new Dictionary<string, bool>();
		public GameObject machineInstantiationPoint;
		/// <summary>
		/// Start point of the layout, captured in Awake; every populateMachines resets the moving
		/// instantiation point to it before laying out a new tab.
		/// </summary>
		private Vector3 machineInstantiationOriginalPoint;
		public GameObject machineButtonsContainer;
		/// <summary>
		/// Last value given to setCompetitionActive; race markers made later start hidden while it
		/// is false.
		/// </summary>
		private bool currentCompetitionState;
		private GoTween homeAllButtonTween;
		/// <summary>
		/// Tracks whether the home/all button is faded in, so scroll events only start a fade when
		/// the state actually flips.
		/// </summary>
		private bool isHomeAllButtonVisible;
		private List<string> m_FavoriteMachines;
		private string[] competitionMachines;
		public Action OnVideoAdBtnClicked;
		/// <summary>
		/// Kept so that populateMachines can reapply the locked-requirement text to the new buttons
		/// after every tab rebuild.
		/// </summary>
		private List<StageRequirements> listOfRequirements;

		public PandaSlotsLobbyGUI()
		{
		}

		/// <summary>
		/// Runs before Start, so every text component and helper that later calls use is looked up
		/// and created here.
		/// </summary>
		private void Awake()
		{
			// The animation controller is looked up as an interface and assumed to sit on this
			// same GameObject.
			_inOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
			_inOutAnimationController.Init(new List<PandaSlotsLobbyMachineButton>());	// none is built yet: populateMachines hands on those it shows
			this.scrollArea.OnScroll += new Action<tk2dUIScrollableArea>(this.onScrollingAreaScroll);
			// POPULAR is only a default; it is overwritten from the persisted tab a few lines
			// below.
			base.CurrentTabType = eTabType.POPULAR;
			this.machineInstantiationOriginalPoint = this.machineInstantiationPoint.transform.position;
			this.balanceText = (ITextComponent) this.balanceTextObject.GetComponent(typeof(ITextComponent));
			this.premiumBalanceText = (ITextComponent) this.premiumBalanceTextObject.GetComponent(typeof(ITextComponent));
			this.levelProgressLabel = (ITextComponent) this.levelProgressLabelObject.GetComponent(typeof(ITextComponent));
			this.levelLabel = (ITextComponent) this.levelLabelObject.GetComponent(typeof(ITextComponent));
			this.competitionTimeLeftText = this.competitionInfoButtonObject.GetComponentInChildren<ITextComponent>();
			this.competitionInfoButton = this.competitionInfoButtonObject.GetComponentInChildren<tk2dUIItem>();
			this.guiBalanceComponent = GUIBalanceComponent.Create(this.balanceText, base.gameObject);
			this.guiPremiumBalanceComponent = GUIBalanceComponent.Create(this.premiumBalanceText, base.gameObject);
			this.guiLevelComponent = new GUILevelComponent(this.levelProgress, this.levelLabel, this.levelProgressLabel);
			// The persistent object is found by name, so every lobby instance that finds it shares
			// the same tab and scroll memory; it is created, with its component, only when none
			// exists yet.
			GameObject source = GameObject.Find("LobbyPersistentData");
			if (source == null)
			{
				source = new GameObject("LobbyPersistentData");
				source.AddComponent<PandaSlotsLobbyPersistentData>();
			}
			this._persistentData = source.GetComponent<PandaSlotsLobbyPersistentData>();
			m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;
			// Restores the tab last saved by onMachineButtonPress, and setActiveTab then lights up
			// that tab's button.
			this.CurrentTabType = this._persistentData.m_currentTabType;
			setActiveTab();
		}

		/// <summary>
		/// Maps the current tab type to its button and turns on the button's marker sprite. A tab
		/// type outside these five cases leaves activeTabButton unchanged.
		/// </summary>
		private void setActiveTab()
		{
			switch(CurrentTabType)
			{
				case eTabType.ALL:
					activeTabButton = allTabButton;
					break;
				case eTabType.FAVORITES:
					activeTabButton = favoritesTabButton;
					break;
				case eTabType.RECENT:
					activeTabButton = recentTabButton;
					break;
				case eTabType.RACE:
					activeTabButton = raceTabButton;
					break;
				case eTabType.POPULAR:
					activeTabButton = popularTabButton;
					break;
			}

			// The first tk2dSprite found under the tab button, inactive ones included, serves as
			// the selected-tab marker; onTabClick turns the same sprite off on the old tab.
			activeTabButton.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(true);
		}

		/// <summary>
		/// Stores the tab provider and hands it the race machines only when the race is enabled,
		/// connected and has at least one machine. It then builds the current tab.
		/// </summary>
		public override void initializeTabGui(ITabProvider tabProvider, RaceManager raceManager)
		{
			this.tabProvider = tabProvider;
			// When the saved tab is RACE but the race can't be shown, the lobby falls back to
			// POPULAR. onTabClick already rebuilds the grid, so the early return avoids building
			// it twice.
			if (CurrentTabType.Equals(eTabType.RACE) && raceManager != null)
			{
				if (!raceManager.isRaceEnabled
				||   raceManager.raceMachines == null
				||   raceManager.raceMachines.Count <= 0
				||  !raceManager.isRaceConnected)
				{
					onTabClick(popularTabButton);
					return;
				}
				else
				{
					tabProvider.setCompetitionMachinesManually(raceManager.raceMachines);
				}
			}
			else if (raceManager != null && raceManager.isRaceEnabled && raceManager.raceMachines != null
				 &&  raceManager.raceMachines.Count > 0 && raceManager.isRaceConnected)
			{
				// Outside the race tab the competition machines are still handed over, so race
				// markers can appear on machines in other tabs.
				tabProvider.setCompetitionMachinesManually(raceManager.raceMachines);
			}
			
			// Reached when the race tab is usable or another tab is current; this builds the first
			// grid.
			populateMachines();
		}

		/// <summary>
		/// Only the POPULAR tab is rebuilt when fetched tab data arrives; other tabs keep their
		/// current buttons until the next switch.
		/// </summary>
		public override void onTabFetchingRequestComplete()
		{
			if(tabProvider != null && CurrentTabType == eTabType.POPULAR)
			{
				populateMachines();
			}
		}

		/// <summary>
		/// Clicking the tab that is already open does nothing. On a switch, the old tab's scroll
		/// offset is saved before the grid is rebuilt, and populateMachines restores the new tab's
		/// saved offset.
		/// </summary>
		public void onTabClick(tk2dUIItem sender)
		{
			eTabType newTabType = resolveTabClick(sender);
			if (newTabType != CurrentTabType)
			{
				// Store the current tab's position in the GUI
				_persistentData.tabTypeToContainerPositionDict[CurrentTabType] = machineButtonsContainer.transform.localPosition;

				// Hide the old tab's sprite and enable the new tab sprite
				activeTabButton.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(false);
				sender.gameObject.GetComponentsInChildren<tk2dSprite>(true)[0].gameObject.SetActive(true);

				activeTabButton = sender;
				CurrentTabType = newTabType;
				
				// Build the new tab's GUI, find the correct position in _persistentData
				populateMachines();
			}
		}

		/// <summary>
		/// On the ALL tab the button acts as "home": it scrolls the container back to x = 0 over
		/// one second with input blocked until the tween ends, and fades itself out. On any other
		/// tab it switches to ALL.
		/// </summary>
		public void onHomeAllButtonClick() 
		{
			if (CurrentTabType == eTabType.ALL)
			{
				ScreenManager.sharedManager().blockInput();
				// Input is re-enabled only in this tween's completion handler, so the scroll back
				// can't be interrupted by taps.
				GoTween tween = GoKitTweenExtensions.localPositionTo(machineButtonsContainer.transform, 1f, Vector3.zero, false);
				tween.setOnCompleteHandler(t => {ScreenManager.sharedManager().enableInput();});
				isHomeAllButtonVisible = false;
				// Any running fade is forced to its end first, so its completion handler can't
				// enable the button after this fade hides it.
				if (homeAllButtonTween != null)
				{
					homeAllButtonTween.complete();
				}
				// Fades the first sprite to alpha 0 over 0.3 s. Only when the fade ends are the
				// tk2dUIItem and the collider disabled, so the button stops taking taps once it is
				// invisible.
				homeAllButtonTween = GoKitExtensions.Fade(homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0], .3f, 0);
				homeAllButtonTween.setOnCompleteHandler(t2 => 
					{
						homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled =false;
						homeAllButton.gameObject.GetComponent<Collider>().enabled = false; 
						
					}); // Hide the button after scrolling animation has completed
				Go.addTween(homeAllButtonTween);
				Go.addTween(tween);
			} else {
				// User pressed favorites home button, go to all tab
				this.onTabClick(this.allTabButton);  // go to all tab
			}
		}
		/// <summary>
		/// Shows the favorites instructions when the favorites list is empty. The prefab is loaded
		/// and instantiated only once; later empty visits reactivate the same object, and
		/// populateMachines hides it on every rebuild.
		/// </summary>
		private void onFavoriteSelected()
		{
			int numOfFav = tabProvider.getMachinesListForTab(eTabType.FAVORITES).Count;
			if (numOfFav == 0)
			{
				if (m_FavoriteInstructions != null)
				{
					m_FavoriteInstructions.SetActive(true);
				}	
				else
				{
					// The prefab is requested under the lobby's resource tag.
					var resource = ResourceManager.sharedManager.LoadPrefab("FavoritesInstructions", this.LobbyTag);
					m_FavoriteInstructions = Instantiate(resource) as GameObject;
					m_FavoriteInstructions.transform.SetParent(transform);
				}
			}
		}
		/// <summary>
		/// Any sender other than the five tab buttons resolves to POPULAR.
		/// </summary>
		private eTabType resolveTabClick(tk2dUIItem sender)
		{
			if (sender == this.popularTabButton)
			{
				return eTabType.POPULAR;
			}
			else if (sender == this.allTabButton)
			{
				return eTabType.ALL;
			}
			else if (sender == this.recentTabButton)
			{
				return eTabType.RECENT;
			}
			else if (sender == this.raceTabButton)
			{
				return eTabType.RACE;
			}
			else if (sender == this.favoritesTabButton)
			{
				return eTabType.FAVORITES;
			}
			// Fallback for an unknown sender.
			return eTabType.POPULAR;
		}

		/// <summary>
		/// Fades the home/all button in when the scroll nears the end of the content and out
		/// otherwise, only when its visibility actually changes. The collider and tk2dUIItem follow
		/// the fade's completion.
		/// </summary>
		private void onScrollingAreaScroll(tk2dUIScrollableArea scrollArea)
		{
			// The container moves left as the player scrolls, so localPosition.x is negative.
			// Example: visible 1000, content 1650, x = -600 gives 1000 - 1650 + 600 = -50, which
			// is at least -100, so the button shows. Content no more than 100 longer than the
			// visible area always shows it.
			if ((scrollArea.VisibleAreaLength - scrollArea.ContentLength - machineButtonsContainer.transform.localPosition.x >= -100) || (scrollArea.ContentLength - scrollArea.VisibleAreaLength <= 100))
			{
				if (!isHomeAllButtonVisible)
				{
					isHomeAllButtonVisible = true;
					if (homeAllButtonTween != null)
					{
						homeAllButtonTween.complete();
					}
					homeAllButtonTween = GoKitExtensions.Fade(homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0], .3f, 1);
					homeAllButtonTween.setOnCompleteHandler(tween => 
						{
							homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled =true;
							homeAllButton.gameObject.GetComponent<Collider>().enabled = true;
						});
					Go.addTween(homeAllButtonTween);
				}
			}
			else
			{
				if (isHomeAllButtonVisible)
				{
					isHomeAllButtonVisible = false;
					if (homeAllButtonTween != null)
					{
						homeAllButtonTween.complete();
					}
					homeAllButtonTween = GoKitExtensions.Fade(homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0], .3f, 0);
					homeAllButtonTween.setOnCompleteHandler(tween => 
						{
							homeAllButton.gameObject.GetComponent<tk2dUIItem>().enabled =false;
							homeAllButton.gameObject.GetComponent<Collider>().enabled = false;
						});
					Go.addTween(homeAllButtonTween);
				}
			}

		}

		/// <summary>
		/// Rebuilds the tab from scratch. It destroys the old clones, clones each prefab the tab
		/// provider gives, lays them out in columns, and files them by name. It then reapplies
		/// download progress, favorites, requirements, lock states and race markers, and restores
		/// the tab's saved scroll offset. The steps must stay in this order: the dictionary has to
		/// be filled before the lock, requirement and competition passes can find buttons.
		/// </summary>
		private void populateMachines()
		{
            if(m_FavoriteInstructions != null)
            {
                m_FavoriteInstructions.SetActive(false);
            }
            if(CurrentTabType == eTabType.FAVORITES)
            {
                onFavoriteSelected();
            }
            // The home/all button is reset to hidden and not clickable on every rebuild; the
            // onScrollingAreaScroll call at the end decides whether to show it.
            tk2dSprite hpmeAllButtonSprite = homeAllButton.GetComponentsInChildren<tk2dSprite>(true)[0];
			if (homeAllButtonTween != null)
			{
				homeAllButtonTween.complete();
			}
			hpmeAllButtonSprite.color = new Color(1, 1, 1, 0);  // Hide the home all button
			isHomeAllButtonVisible = false;
			homeAllButton.GetComponentsInChildren<tk2dUIItem>(true)[0].enabled = false;
			homeAllButton.GetComponentsInChildren<Collider>(true)[0].enabled = false;
			if (CurrentTabType == eTabType.ALL)
			{
				hpmeAllButtonSprite.SetSprite("home_btn");
			}
			else
			{
				hpmeAllButtonSprite.SetSprite("all_btn");			
			}
			// Small buttons (blockSize 1) and big ones are counted first to size the scroll
			// content.
			List<GameObject> machineButtons = tabProvider.getMachinesForTab(CurrentTabType);
			
			int numberOfSmallButtons = 0;
			int numberOfBigButtons = 0;
			foreach (GameObject button in machineButtons)
			{
				if (button.GetComponentsInChildren<BlockSize>(true)[0].blockSize == 1)
				{
					numberOfSmallButtons++;
				}
				else
				{
					numberOfBigButtons++;
				}
			}

			// Remove Old buttons
			machineButtonsDictionary.Clear();

			// Update button instantiation point
			machineInstantiationPoint.transform.position = machineInstantiationOriginalPoint;

			// Remove old buttons
			Transform[] machines = this.machineButtonsContainer.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes the container's own Transform, so it is skipped to
			// avoid destroying the container itself.
			foreach (Transform machine in machines)
			{
				if (machine.gameObject != machineButtonsContainer)
				{
					Destroy(machine.gameObject);
				}
			}

			// Small buttons pair up two per column and big ones take a column each; the base
			// length of 1000 already covers 3 columns. Example: 5 small and 2 big give 2 + 1 + 2 -
			// 3 = 2, so ContentLength = 1000 + 2 * 250 + 150 = 1650.
			int numberOfButtons = (numberOfSmallButtons / 2) + (numberOfSmallButtons % 2) + (numberOfBigButtons) - 3;
			scrollArea.ContentLength = 1000 + (numberOfButtons * 250);
			scrollArea.ContentLength += 150;
			
			// The array takes only clones that carry a PandaSlotsLobbyMachineButton. On the ALL
			// tab its size is cut by one, plus the provider's coming-soon count.
			int numberOfMachines = machineButtons.Count;
			if (CurrentTabType == eTabType.ALL)
			{
				numberOfMachines--;
				numberOfMachines -= tabProvider.getNumOfComingSoonMachinesForAllTab();	// Decides the size of the list
			}

			PandaSlotsLobbyMachineButton[] instances = new PandaSlotsLobbyMachineButton[numberOfMachines];
			int instancesIndex = 0;

			// True when the next button starts a new column. A small button placed on top keeps
			// the column open for the next button, which goes below it.
			bool topButton = true;

			// The container is put back at zero during layout, so world positions computed from
			// the instantiation point line up with the container's origin.
			machineButtonsContainer.transform.localPosition = Vector3.zero;
			foreach (GameObject machine in machineButtons)
			{
				GameObject instance = UnityEngine.Object.Instantiate(machine) as GameObject;
				// Matched by instance name: a clone whose name contains "moregames" gets the
				// more-games click handler.
				if (instance.name.Contains("moregames"))
				{
					UpdateMoreGamesButton(instance);
				}

				// Set options/ progressive jackpots 
				var slotsLobbyButton = instance.GetComponent<PandaSlotsLobbyMachineButton>();
				// Progressive jackpot setup goes through the PandaLobby component on this object's
				// parent, so the parent must carry one whenever such a machine appears.
				if(slotsLobbyButton != null && slotsLobbyButton.hasProgressiveJackpots)
				{
					transform.parent.GetComponent<PandaLobby>().setProgressiveJackpotForMachineButton(instance.GetComponent<PandaSlotsLobbyMachineButton>());
				}

				// Set button's position
				instance.transform.position = machineInstantiationPoint.transform.position;
				// A big button in a top slot stays centred at the point's height and advances the
				// point one 250-unit column. A small one sits 110 up and leaves the column open.
				if (topButton)
				{
					// Big buttons are placed above
					if (instance.GetComponent<BlockSize>().blockSize == 1)
					{
						instance.transform.position += new Vector3(0, 110, 0);
						topButton = false;
					}
					else
					{
						this.machineInstantiationPoint.transform.position += new Vector3(250, 0, 0);
					}
				}
				else
				{
					// Whatever its size, the button after an open top slot goes 110 down and
					// closes the column, advancing the point 250.
					instance.transform.position -= new Vector3(0, 110, 0);
					topButton = true;
					this.machineInstantiationPoint.transform.position += new Vector3(250, 0, 0);
				}

				// Attach the instances to the container
				instance.transform.parent = this.machineButtonsContainer.transform;

				if (slotsLobbyButton != null)
				{
					instances[instancesIndex] = slotsLobbyButton;
					instancesIndex++;
				}
			}

			// Buttons for stages still downloading get their status and last known progress back,
			// since the new clones start without them.
			foreach (PandaSlotsLobbyMachineButton machine in instances){
				var stageName = machine.machineName;
				if( stageDownloadInfoDict.ContainsKey(stageName) ) {
					machine.setStageDownloadStatus(true);
					machine.setStageDownloadProgress(stageDownloadInfoDict[stageName].downloadProgress);
				}
			}
			this.SetupMachineButtons(instances);
			this._inOutAnimationController.Init(new List<PandaSlotsLobbyMachineButton>(instances));
			this.setupMachinesUsingRequirements(listOfRequirements);
			this.UpdateLockStates();
			this.SetupCompetitionMachines(tabProvider.getCompetitionMachines());

			// Update scroll area by doing the different of the scrollarea's starting position and the desired position (saved earlier)
			machineButtonsContainer.transform.localPosition = _persistentData.tabTypeToContainerPositionDict[CurrentTabType];
			// Called directly so the home/all button's visibility matches the restored scroll
			// offset without waiting for a scroll event.
			onScrollingAreaScroll(scrollArea);

			if (this.onPageLoad != null)
			{
				this.onPageLoad.Invoke();
			}
		}

		private void UpdateMoreGamesButton(GameObject buttonObject)
		{
			this.moreGamesButton = buttonObject.GetComponent<tk2dUIItem>();
			this.moreGamesButton.OnClick += onMoreGamesPress;
		}

		/// <summary>
		/// Groups the clones by machine name, since one name can map to several buttons. It then
		/// wires each button's callbacks, its request tag and favorite flag from the provider's
		/// current favorites list.
		/// </summary>
		private void SetupMachineButtons(PandaSlotsLobbyMachineButton[] machineButtons)
		{
			foreach (PandaSlotsLobbyMachineButton instance in machineButtons)
			{
				var instanceName = instance.machineName;
				if (!this.machineButtonsDictionary.ContainsKey(instanceName))
				{
					this.machineButtonsDictionary.Add(instanceName, new List<PandaSlotsLobbyMachineButton>());
				}
				this.machineButtonsDictionary[instanceName].Add(instance);
			}

			// The favorites list is copied once, so each Contains check below reads the same
			// snapshot.
			var favoriteMachines = new List<string>(this.tabProvider.getMachinesListForTab(eTabType.FAVORITES));
			foreach (List<PandaSlotsLobbyMachineButton> buttonsList in this.machineButtonsDictionary.Values)
			{
				foreach (PandaSlotsLobbyMachineButton machineButton in buttonsList)
				{
					machineButton.RequestTag = LobbyTag;
					// Each lambda captures its own loop variable (per-iteration in C# 5 and
					// later), so a press reports the button it belongs to.
					machineButton.onMachinePress = (name) => this.onMachineButtonPress(machineButton);
					machineButton.onMachineFavoritePress = (name, action) => this.onMachineFavoritePress(machineButton, action);
					machineButton.IsFavoriteMachine = favoriteMachines.Contains(machineButton.machineName);
				}
			}

			// Stages that are downloading already have progress shown, so only the others get a
			// "needs download" indication.
			foreach (PandaSlotsLobbyMachineButton instance in machineButtons)
			{
				if (!this.stageDownloadInfoDict.ContainsKey(instance.machineName))
				{
					this.setDownloadIndicationForButton(instance);
				}
			}

		}
		/// <summary>
		/// Puts an ActiveCompetitionIndication clone on every button of each named machine in the
		/// current tab; names with no button are skipped, and a null array does nothing. Markers
		/// start hidden when the competition is inactive.
		/// </summary>
		private void SetupCompetitionMachines(string[] machines)
		{
			if (machines == null) return;
			GameObject competitionMachineIndicator = ResourceManager.sharedManager.LoadPrefab("ActiveCompetitionIndication");

			foreach (string machineName in machines)
			{
				if (machineButtonsDictionary.ContainsKey(machineName))
				{
					List<PandaSlotsLobbyMachineButton> machineButtons = machineButtonsDictionary[machineName];
					foreach (PandaSlotsLobbyMachineButton machineButton in machineButtons)
					{
						Transform transform = machineButton.transform;
						GameObject instance = Instantiate(competitionMachineIndicator) as GameObject;
						instance.transform.SetParent(transform, false);
						// Keeps new markers in line with the last setCompetitionActive call.
						if (!currentCompetitionState)
						{
							instance.SetActive(false);
						}
						m_ActiveRaceIndiciations.Add(instance);
					}
				}
			}
		}

		/// <summary>
		/// Click handlers are wired here rather than in Awake. The race tab button is left out;
		/// setCompetitionActive is what hooks and unhooks it.
		/// </summary>
		void Start()
		{
			storeButtonGraphic = openStoreButton.GetComponentInChildren<tk2dSprite>().gameObject;
			this.openStoreButton.OnClick += new System.Action(this.onOpenStorePress);
			this.openPremiumStoreButton.OnClick += new System.Action(this.OnOpenPremiumStorePress);
			this.collectButton.OnCollectPress += new System.Action(this.onCollectPress);
			this.settingsButton.OnClick += new System.Action(this.onSettingsPress);
			this.competitionInfoButton.OnClick += new Action(this.onCompetitionInfoPress);
			this.homeAllButton.OnClick += new Action(this.onHomeAllButtonClick);
			popularTabButton.OnClickUIItem 		+= onTabClick;
			allTabButton.OnClickUIItem 			+= onTabClick;
			recentTabButton.OnClickUIItem 		+= onTabClick;
			favoritesTabButton.OnClickUIItem 	+= onTabClick;
			// The Facebook connect component is optional; when it is present, its button press is
			// routed to OnFacebookPress.
			if (this.m_FacecookConnectComponent != null)
				this.m_FacecookConnectComponent.Create(this.onFbConnectButtonPress);
		}

		private void onCompetitionInfoPress()
		{
			this.OnCompetitionInfoPress();
		}

		public override void showBonusCollectIndiciation(string requestTag)
		{
			var resource = ResourceManager.sharedManager.LoadPrefab("BonusCollectIndication", requestTag);
			var bonusCollectIndication = Instantiate(resource) as GameObject;
			bonusCollectIndication.transform.SetParent(bottomBarObject.transform, false);
			m_BonusCollectIndicationObject = bonusCollectIndication;
		}

		/// <summary>
		/// Fades the indication's first SpriteRenderer to 0 over 0.5 s and destroys the object when
		/// the fade ends. The handler reads the field when it runs, not when it is set up.
		/// </summary>
		public override void destroyBonusCollectIndiciation()
		{
			if (m_BonusCollectIndicationObject != null)
			{
				var renderer = m_BonusCollectIndicationObject.GetComponentInChildren<SpriteRenderer>();
				var fadeOut = GoKitExtensions.Fade(renderer, .5f, 0);
				fadeOut.setOnCompleteHandler((t) => { Destroy(m_BonusCollectIndicationObject); });
				Go.addTween(fadeOut);
			}
		}

		public override void setCompetitionMachinesByName(string[] machines)
		{
			this.competitionMachines = machines;
			this.SetupCompetitionMachines(machines);
		}

		/// <summary>
		/// Looks up the stage's requirements in GameConfig. Only when the AssetBundleManager
		/// reports that the stage still needs downloading does it add a download indication,
		/// parented to the button and stored on it.
		/// </summary>
		private void setDownloadIndicationForButton(PandaSlotsLobbyMachineButton machineButton)
        {
            var stageName = machineButton.machineName;
            var requirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(stageName));
            if(requirements != null && AssetBundleManager.instance.needToDownloadStage(requirements))
            {
                var downloadIndication = Instantiate(downloadIndicationPrefab);
                // Puts the indication 7 units above the button and 1.1 units lower on z than the
                // button.
                downloadIndication.transform.position = machineButton.transform.position + new Vector3(0,7,-1.1f);
                downloadIndication.transform.parent = machineButton.transform;
                machineButton.downloadIndication = downloadIndication;
            }
        }

		/// <summary>
		/// Destroys every tracked race marker and empties the list, so later set-active calls only
		/// touch new markers.
		/// </summary>
		public override void clearCompetitionIndications()
		{
			foreach (GameObject indication in m_ActiveRaceIndiciations)
			{
				Destroy(indication);
			}
			m_ActiveRaceIndiciations.Clear();
		}
		public override void setCompetitionTimeLeft(string formattedTime)
		{
			competitionTimeLeftText.text = formattedTime;
		}

		/// <summary>
		/// Turns the race tab on or off and shows or hides every race marker still alive.
		/// </summary>
		public override void setCompetitionActive(bool active)
		{
			if (active)
			{
				// Removing before adding keeps at most one subscription, however many times the
				// competition is activated.
				raceTabButton.OnClickUIItem -= onTabClick;
				raceTabButton.OnClickUIItem += onTabClick;
				raceTabDisableLayer.SetActive(false);
			}
			else
			{
				raceTabButton.OnClickUIItem -= onTabClick;
				raceTabDisableLayer.SetActive(true);
			}

			foreach (GameObject indication in m_ActiveRaceIndiciations)
			{
				if (indication != null)
				{
					indication.SetActive(active);
				}
			}
			currentCompetitionState = active;
		}

		/// <summary>
		/// Leaves the race tab first (onTabClick saves its scroll offset and rebuilds POPULAR)
		/// before showing the popup, then disables the race tab and markers.
		/// </summary>
		public override void setCompetitionNoConnectionState()
		{
			if (CurrentTabType.Equals(eTabType.RACE))
			{
				// If race tab is displayed, go to a different tab
				onTabClick(popularTabButton);
				showRaceNoConnection();
			}
			setCompetitionActive(false);
		}

		public override void setCompetitionOverState()
		{
			if (CurrentTabType.Equals(eTabType.RACE))
			{
				// If race tab is displayed, go to a different tab
				onTabClick(popularTabButton);
				showRaceNotActive();
			}
			setCompetitionActive(false);
		}

		public override void SetActiveFacebookConnectIncenative(bool isActive)
		{

		}

		public void UpdateFacebookConnectState(bool isActive, Player player)
		{
			if (this.m_FacecookConnectComponent != null)
				this.m_FacecookConnectComponent.UpdateState(isActive, player);
		}

		private void onFbConnectButtonPress()
		{
			this.OnFacebookPress();
		}

		private void onCollectPress()
		{
			this.OnCollectPress();
		}

		private void onSettingsPress()
		{
			this.OnSettingsPress();
		}

		private void onMoreGamesPress()
		{
			this.OnMoreGamesPress();
		}

		/// <summary>
		/// Keeps the list for later rebuilds and applies it to the buttons on screen now.
		/// </summary>
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{
			this.listOfRequirements = listOfRequirements;
			this.setupMachinesUsingRequirements(listOfRequirements);
		}

		/// <summary>
		/// Iterate on all machines and set their requirement string
		/// which will be displayed upon lock animation
		/// </summary>
		private void setupMachinesUsingRequirements(List<StageRequirements> listOfRequirements)
		{
			if (listOfRequirements == null)
			{
				return;
			}
			
			foreach (string machineName in machineButtonsDictionary.Keys)
			{
				foreach(PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[machineName])
				{
					var stageName = machineButton.machineName;
					// Matched on stage name; buttons with no entry keep their current requirement
					// text.
					var requirements = listOfRequirements.Find(requirements => {return requirements.stageName == stageName;});
					if(requirements != null)
					{
						var displayRequirement = getLockedString(requirements.requiredLevel, requirements.requiredBalance);
						machineButton.init(displayRequirement);
					}
				}
			}
		}

		public override void setStagesButtonEnabledStatus(bool isEnabled)
		{
			foreach (string machineName in machineButtonsDictionary.Keys)
			{
				foreach (PandaSlotsLobbyMachineButton machineButton in machineButtonsDictionary[machineName])
				{
					machineButton.setButtonStatus(isEnabled);
				}
			}
		}

		#region AnimationSequence
		public override void runStageEnterAnimationSequence(Action onCompletion)
		{
			this._inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
		}

		public override void runStageExitAnimationSequence(Action onCompletion)
		{
			this._inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
		}

		#endregion

		public override void setLevelProgress(int level, long progress)
		{
			this.guiLevelComponent.setScore(progress, level);
		}

		public override void setLevel(int level)
		{
			this.guiLevelComponent.setLevel(level);
		}

		/// <summary>
		/// Stores the flag and reapplies every known lock state to the current buttons.
		/// </summary>
		public override void setStageLockState(string stageName, bool isLocked)
		{
			this.stageUnlockState[stageName] = isLocked;
			this.UpdateLockStates();
		}

		/// <summary>
		/// Only buttons whose machine name has a stored flag are touched; others keep whatever lock
		/// state they already show.
		/// </summary>
		private void UpdateLockStates()
		{
			foreach (string machineName in this.machineButtonsDictionary.Keys)
			{
				foreach (PandaSlotsLobbyMachineButton machineButton in this.machineButtonsDictionary[machineName])
				{
					if (this.stageUnlockState.ContainsKey(machineName))
					{
						machineButton.updateLockState(this.stageUnlockState[machineName]);
					}
				}
			}
		}

		/// <summary>
		/// A stage never passed to setStageLockState counts as locked.
		/// </summary>
		public bool isStageLocked(string stageName)
		{
			if (this.stageUnlockState.ContainsKey(stageName))
			{
				return this.stageUnlockState[stageName];
			}
			return true;
		}

		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			this.collectButton.Display(canCollect, collectTimeString);
			this.collectButton.setEnabled(canCollect);
		}

		/// <summary>
		/// Shows the collect indication in place of the store graphic only when the store can be
		/// displayed and collecting is possible.
		/// </summary>
		public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakenCoinStoreBonusBefore)
		{		
			if (CoinStoreManager.instance.canStoreBeDsiplayed && canCollect)
			{
				// The start animation runs only when the indication was inactive, so repeated
				// calls while it is shown don't restart it.
				if (!coinStoreCollectIndication.activeSelf)
				{
					coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation>().runStartAnimation(hasTakenCoinStoreBonusBefore);
					coinStoreCollectIndication.SetActive(true);
				}
				storeButtonGraphic.SetActive(false);
			}
			else
			{
				coinStoreCollectIndication.SetActive(false);
				storeButtonGraphic.SetActive(true);
			}
		}

		public override void disableCoinStoreCollectIndication()
		{
			coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation>().disableIndication();
		}

		public override void setBalance(long balance)
		{
			this.guiBalanceComponent.setBalance(balance, 1f);
		}

		public override void setBalanceImmediate(long balance)
		{
			this.guiBalanceComponent.setImmediate(balance);
		}

		public override void setBalance(long balance, float duration)
		{
			this.guiBalanceComponent.setBalance(balance, duration);
		}

		public override void setPremiumBalance(long balance)
		{
			this.guiPremiumBalanceComponent.setBalance(balance, 1f);
		}

		public override void setPremiumBalanceImmediate(long balance)
		{
			this.guiPremiumBalanceComponent.setImmediate(balance);
		}

		public override void setPremiumBalance(long balance, float duration)
		{
			this.guiPremiumBalanceComponent.setBalance(balance, duration);
		}

		/// <summary>
		/// Plays 15 coins, one after another, from the collect button to the balance text.
		/// </summary>
		public override void shootCoinsAnimation()
		{
			var coinsAmount = 15;
			var totalAnimationDuration = 1.5f;
			var flyingDurationPercentage = 0.9f;
			var flyingDuration = totalAnimationDuration * flyingDurationPercentage;
			var oneCoinStartingDuration = totalAnimationDuration / coinsAmount;
			// With these numbers flyingDuration is 1.35 s, each coin flies 0.1 s, and the gap is
			// 0.5 * 1.35 / 15 = 0.045 s. So the chain runs about 15 * 0.145 = 2.175 s.
			var delayBetweenEachCoin = 0.5f * (flyingDuration / coinsAmount);

			// The chain runs its tweens in order, so each coin starts only after the previous coin
			// has arrived and the gap has passed.
			var tweenChain = new GoTweenChain();
			for (var i = 0; i < coinsAmount; i++)
			{
				tweenChain.append(this.getShootingCoinTween(this.collectButton.transform.position, this.balanceText.transform.position, oneCoinStartingDuration, this.coinToShootPrefab));
				tweenChain.appendDelay(delayBetweenEachCoin);
			}

			tweenChain.play();
		}

		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			if (this.balanceText != null)
			{
				// The source is moved 1 unit down on z, and the target takes the balance text's x
				// and y with that same z, so the coins fly at one depth.
				var adjustedSourcePosition = shootingSourcePosition - new Vector3(0, 0, 1);
				var destinationPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, adjustedSourcePosition.z);
				Tools.ShootCoinsAt(adjustedSourcePosition, destinationPosition, 1.0f, 7, this);
			}
		}

		public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			if (this.premiumBalanceText != null)
			{
				var adjustedSourcePosition = shootingSourcePosition - new Vector3(0, 0, 1);
				var destinationPosition = new Vector3(premiumBalanceText.transform.position.x, premiumBalanceText.transform.position.y, adjustedSourcePosition.z);
				Tools.ShootPremiumCoinsAt(adjustedSourcePosition, destinationPosition, 1.0f, 7, this);
			}
		}

		/// <summary>
		/// The coin is created right away but kept inactive, and shown only when its tween begins.
		/// This way coins queued in a chain don't all appear at the start. On arrival it plays the
		/// balance sound and is destroyed.
		/// </summary>
		private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{
			var coin = UnityEngine.Object.Instantiate(prefab) as GameObject;
			coin.SetActive(false);
			coin.transform.position = fromPosition;

			var coinTween = GoKitTweenExtensions.positionTo(coin.transform, duration, toPosition, false);
			coinTween.setOnBeginHandler((t) => { coin.SetActive(true); }); 
			coinTween.setOnCompleteHandler((t) => { SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune"); GameObject.DestroyImmediate(coin.gameObject); });
			return coinTween;
		}

		/// <summary>
		/// Updates the stored progress for a stage being downloaded, raises
		/// OnDownloadProgressChange, and passes the value to every button of that stage in the
		/// current tab.
		/// </summary>
		public override void setStageDownloadProgress(string stageName, float progress)
		{
			if(stageDownloadInfoDict.ContainsKey(stageName)) {
				stageDownloadInfoDict[stageName].downloadProgress = progress;
			}
			if(OnDownloadProgressChange != null) {
				OnDownloadProgressChange(stageName, progress);
			}
			if( machineButtonsDictionary.ContainsKey(stageName) ) {
				foreach(var machineButton in machineButtonsDictionary[stageName]) {
					// A button rebuilt or created after the download began gets its started state
					// on the first positive progress value.
					if(!machineButton.isDownloading && progress > 0.0f) {
						machineButton.onStageDownloadStarted();
					}
					machineButton.setStageDownloadProgress(progress);
				}
			}
		}

		public event Action<string, float> OnDownloadProgressChange;
		public event Action<string, bool> OnDownloadComplete;

		/// <summary>
		/// Forgets the download and raises OnDownloadComplete. On success the stage's buttons are
		/// told at once; on failure they are told only after the failure popup is closed.
		/// </summary>
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			if(stageDownloadInfoDict.ContainsKey(stageName)) {
				stageDownloadInfoDict.Remove(stageName);
			}
			if(OnDownloadComplete != null) {
				OnDownloadComplete(stageName, downloadSucceeded);
			}
			if( !downloadSucceeded ) {
				ShowDownloadFailedPopup(() => {
						if(machineButtonsDictionary.ContainsKey(stageName)) {
							foreach(var machineButton in machineButtonsDictionary[stageName]) {
								machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
							}
						}
						});
			} else if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach(var machineButton in machineButtonsDictionary[stageName]) {
					machineButton.onStageDownloadCompleted(downloadSucceeded, resultString);
				}
			}
		}

		/// <summary>
		/// Only failure is handled: the lobby UI is re-enabled and the failure popup is shown with
		/// no close action. Success changes nothing here.
		/// </summary>
		public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
		{
			if (!downloadSucceeded)
			{
				SetUIStatus(true);
				this.ShowDownloadFailedPopup(null);
			}
		}

		/// <summary>
		/// The popup is parented to the lobby and moved 10 units lower on z than where it was
		/// instantiated. Its close callback is run only when it isn't null.
		/// </summary>
		private void ShowDownloadFailedPopup(Action onClose)
		{
			var downloadFailedPopup = (GameObject) Instantiate(this._downloadFailedPopupPrefab);
			downloadFailedPopup.transform.parent = this.transform;
			Vector3 newPosition = downloadFailedPopup.transform.position;
			newPosition.z -= 10;
			downloadFailedPopup.transform.position = newPosition;

			IDownloadFailedPopup downloadFailedPopupComponent = (IDownloadFailedPopup) downloadFailedPopup.GetComponent(typeof(IDownloadFailedPopup));
			downloadFailedPopupComponent.Show(() => { if (onClose != null) onClose(); });
		}

		public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
		{
			onComplete();
		}

		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{
		}
		/// <summary>
		/// Starts tracking a download at progress 0. Dictionary.Add throws for a stage that is
		/// already tracked, so this must not be called twice before onStageDownloadCompleted.
		/// </summary>
		public override void onStageDownloadStarted(string stageName)
		{
			var info = new StageDownloadInformation();
			info.downloadProgress = 0.0f;
			info.isDownloading = true;
			stageDownloadInfoDict.Add(stageName, info);

			if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach(var machineButton in machineButtonsDictionary[stageName]) {
					machineButton.onStageDownloadStarted();
				}
			}
		}

		/// <summary>
		/// Enables or disables the bottom-bar buttons and every machine button in the current tab
		/// together. The more-games button is touched only once a tab has created it.
		/// </summary>
		public override void SetUIStatus(bool enabled)
		{
			openStoreButton.enabled = enabled;
			this.collectButton.setEnabled(enabled);
			this.settingsButton.enabled = enabled;
			if (this.moreGamesButton != null) this.moreGamesButton.enabled = enabled;
			competitionInfoButton.enabled = enabled;
			foreach (List<PandaSlotsLobbyMachineButton> buttonsList in this.machineButtonsDictionary.Values)
			{
				foreach (PandaSlotsLobbyMachineButton machineButton in buttonsList)
				{
					machineButton.setButtonStatus(enabled);
				}
			}
		}

		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{
			if( machineButtonsDictionary.ContainsKey(stageName) ) {
				foreach(var machineButton in machineButtonsDictionary[stageName]) {
					machineButton.setStageDownloadStatus(isDownloading);
				}
			}
		}

		/// <summary>
		/// Returns true only when the stage has a button in the tab on screen.
		/// </summary>
		public override bool ShouldEnterStageAfterDownload(string stageName)
		{
			if (machineButtonsDictionary.ContainsKey(stageName))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Ends any running tween so its completion runs before leaving the lobby.
		/// </summary>
		private void onMachineButtonPress(PandaSlotsLobbyMachineButton machineButton)
		{
			if (m_currentTween != null)
			{
				m_currentTween.complete();
			}
			// Saves the current scroll offset and tab so that the next Awake that finds the shared
			// persistent object reopens here.
			_persistentData.tabTypeToContainerPositionDict[CurrentTabType] = machineButtonsContainer.transform.localPosition;
			_persistentData.m_currentTabType = CurrentTabType;
			OnMachinePress(machineButton.machineName);
		}

		/// <summary>
		/// Forwards the press only when it changes the favorites list: adding a machine that isn't
		/// there yet or removing one that is. The FAVORITES tab is then rebuilt so it shows the new
		/// list.
		/// </summary>
		private void onMachineFavoritePress(PandaSlotsLobbyMachineButton machineButton, Lobby.eFavoriteMachineAction action)
		{
			List<string> favoriteMachines = tabProvider.getMachinesListForTab(eTabType.FAVORITES);
			bool shouldInvokeOnMachinePress = action == Lobby.eFavoriteMachineAction.AddedMachineToFavorites && !favoriteMachines.Contains(machineButton.machineName);
			bool shouldRemoveFromFavorites = action == Lobby.eFavoriteMachineAction.RemovedMachineFromFavorites && favoriteMachines.Contains(machineButton.machineName);

			if (shouldInvokeOnMachinePress || shouldRemoveFromFavorites)
			{
				OnMachineFavoritePress(machineButton.machineName);
				if (CurrentTabType == eTabType.FAVORITES)
				{
					populateMachines();
				}
			}
		}
		
		private void onOpenStorePress()
		{
			this.OnOpenStore();
		}

		private void OnOpenPremiumStorePress()
		{
			this.OnOpenPremiumStore();
		}

		/// <summary>
		/// Level takes precedence over balance. Example: level 10 with balance 5000 gives "10";
		/// level 0 with balance 5000 gives the formatted balance; both 0 give an empty string.
		/// </summary>
		protected override string getLockedString(int requiredLevel, long requiredBalance)
		{
			if (requiredLevel > 0)
			{
				return requiredLevel.ToString();
			}
			else if (requiredBalance > 0)
			{
				return Tools.getNumericFormatString(requiredBalance);
			}
			return string.Empty;
		}

		/// <summary>
		/// Unhooks the handlers wired in Awake and Start; a new delegate with the same target and
		/// method removes the earlier subscription.
		/// </summary>
		private void OnDestroy()
		{
			this.openStoreButton.OnClick -= new System.Action(this.onOpenStorePress);
			this.openPremiumStoreButton.OnClick -= new System.Action(this.OnOpenPremiumStorePress);
			this.collectButton.OnCollectPress -= new System.Action(this.onCollectPress);
			this.settingsButton.OnClick -= new System.Action(this.onSettingsPress);
			if (this.moreGamesButton != null) this.moreGamesButton.OnClick -= new System.Action(this.onMoreGamesPress);
			this.competitionInfoButton.OnClick -= new System.Action(this.onCompetitionInfoPress);
			this.scrollArea.OnScroll -= new System.Action<tk2dUIScrollableArea>(this.onScrollingAreaScroll);
			this.m_VideoPromotionBtn.OnClick -= onVideoAdBtnClicked;
			this.homeAllButton.OnClick -= new Action(this.onHomeAllButtonClick);
			
			popularTabButton.OnClickUIItem 		-= onTabClick;
			allTabButton.OnClickUIItem 			-= onTabClick;
			recentTabButton.OnClickUIItem 		-= onTabClick;
			favoritesTabButton.OnClickUIItem 	-= onTabClick;			
			balanceText = null;
			
		}

		public void showRaceNotActive()
		{
			Instantiate(m_pandaRaceNotActivePrefab);
		}

		public void showRaceNoConnection()
		{
			Instantiate(m_pandaRaceNoInternetConnection);
		}

		public void showVideoPromotion()
		{
			m_VideoPromotionBtn.gameObject.SetActive(true);
		}

		public void hideVideoPromotion()
		{
			m_VideoPromotionBtn.gameObject.SetActive(false);
		}

		private void onVideoAdBtnClicked()
		{
			if (OnVideoAdBtnClicked != null)
			{
				OnVideoAdBtnClicked();
			}
		}

		/// <summary>
		/// Walks every button in the current tab, so only machines that have a button in the tab on
		/// screen are returned.
		/// </summary>
		public List<PandaSlotsLobbyMachineButton> getMachineSettingsForProgressiveJackpotMachines()
		{
			List<PandaSlotsLobbyMachineButton> listOfMachines = new List<PandaSlotsLobbyMachineButton>();
            foreach (string machineName in this.machineButtonsDictionary.Keys)
			{
				foreach (PandaSlotsLobbyMachineButton machineButton in this.machineButtonsDictionary[machineName])
				{
					if(machineButton.hasProgressiveJackpots)
					{
						listOfMachines.Add(machineButton);
					}
				}
			}
			return listOfMachines;
		}

		public override void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBconnectDone, Action<long> onDailyBonusWin)
		{

		}

		public Vector3 getVideoButtonPosition()
		{
			return this.m_VideoPromotionBtn.gameObject.transform.position;
		}
	}
}
