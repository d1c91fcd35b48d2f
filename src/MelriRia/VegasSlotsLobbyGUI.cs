/*
 * Drives a paged slot-machine lobby screen: it shows balance, level, collect, store, inbox and
 * page-indicator widgets, and keeps a sliding window of up to five instantiated pages around the
 * current page. Awake finds or creates the shared "LobbyPersistentData" object, restores the saved
 * page and calls loadPages. Each page load registers that page's machine buttons in
 * machineButtonsDictionary by machine name, and pages leaving the window are unregistered and
 * destroyed. Calls from the lobby controller (lock state, requirements, download progress and
 * completion, enable status) reach every live button for a stage through that dictionary.
 * Next/previous presses and swipes tween the button host, then update m_CurrentPage and call
 * loadPages again to recentre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia;
using MelriRia.GUI;



namespace MelriRia {
public class VegasSlotsLobbyGUI : AbstractLobbyGUI
{
	private const string DISABLED_INDICATOR_SPRITE = "indicator_off";
	private const string ENABLED_INDICATOR_SPRITE = "indicator_on";

	public GameObject bottomBarObject;

	public tk2dUIItem openStoreButton;

	// Balance:
	public GameObject balanceTextObject; //balance text
	/// <summary>
	/// Resolved from balanceTextObject in Awake; besides showing the balance, its position is where
	/// the coin animations end. OnDestroy sets it to null, after which
	/// shootCoinsAnimationFromPosition does nothing.
	/// </summary>
	private ITextComponent balanceText;
	private GUIBalanceComponent guiBalanceComponent;

	// Level:
	public tk2dUIProgressBar levelProgress;//level progress
	public GameObject levelLabelObject;  //level
	private ITextComponent levelLabel;
	public GameObject levelProgressLabelObject; //level progress
	private ITextComponent levelProgressLabel;
	private GUILevelComponent guiLevelComponent;

	// Collect button:
	public VegasSlotsCollectButton collectButton;
	
	// Settings button:
	public tk2dUIItem settingsButton;

	/// <summary>
	/// Taken from the "More Games" child of whichever loaded page last had one; stays null until
	/// such a page is loaded.
	/// </summary>
	private tk2dUIItem moreGamesButton;

	//Slots buttons:
	public GameObject VegasSlotsMachineButtonsHost;
	/// <summary>
	/// Horizontal spacing between neighbouring page slots and the step loadPages moves the host and
	/// wrapper by when recentring; the slide and snap tweens round to multiples of it.
	/// </summary>
	private const int PAGE_LENGTH = 880;
	/// <summary>
	/// Added to a page instance's world x before measuring its distance to centerOfScreenPoint,
	/// both when picking the current page during a drag and when fading banners.
	/// </summary>
	private const int HALF_SCREEN_IN_UNITS = 512;
	private const float distanceBetweenButtons = 30f;

	public GameObject _downloadFailedPopupPrefab;
	public GameObject coinToShootPrefab;

	public tk2dUIItem _nextPageButton;
	public tk2dUIItem _prevPageButton;
	private GameObject m_FeaturedMachine;
	private tk2dSpriteCollectionData themeCollection;

	//Settings drop down menu
	public VegasSlotsSettingsDropDownMenu dropDownMenu;

	//Load More Slots Button:
	public tk2dUIItem moreSlots;
	/// <summary>
	/// Indicator dots, indexed by the current page modulo their count, so pages outnumbering dots
	/// reuse them from the first.
	/// </summary>
	public GameObject[] m_PageIndicator;
	/// <summary>
	/// Page prefabs; m_PageInstances is a parallel array whose entry is set while that page is
	/// instantiated.
	/// </summary>
	public GameObject[] m_Pages;

	/// <summary>
	/// Replaced in Awake by a new array as long as m_Pages, so any value set in the inspector is
	/// discarded.
	/// </summary>
	public GameObject[] m_PageInstances;
	public GameObject m_AllPages;
	/// <summary>
	/// Index into m_Pages; read from the persistent data in Awake and written back in
	/// onMachineButtonPress, so the lobby reopens on the page it was left on.
	/// </summary>
	private int m_CurrentPage = 0;
	/// <summary>
	/// Set in Start from m_PageInstances.Length, which equals m_Pages.Length; used to wrap from
	/// last to first page and back.
	/// </summary>
	private int m_numOfPages;
	/// <summary>
	/// Set when a next/previous slide starts; a press while it is set completes m_currentTween,
	/// clears the flag and re-enters the same method to start a new slide.
	/// </summary>
	private bool m_isAnimated = false;

	//the facebook connect incentive button
	public GameObject fbConnectButtonObject;
	public VegasSlotsFacebookGUIComponent m_FacebookConnectComponent;
	public GameObject coinStoreCollectIndication;
	private GameObject storeButtonGraphic;

	//competition push to competition logic: gameObject containing a tk2d sprite animation holding the anim for "tap here for more bonus" and a trigger animation for the
	//competition push
	public GameObject competitionInfoButtonObject;
	public GameObject downloadIndicationPrefab;
	public string m_defaultFeaturedMachine;

	private ILobbyInOutAnimationController _inOutAnimationController;

	/// <summary>
	/// Component on the GameObject named "LobbyPersistentData", found by name or created in Awake;
	/// it carries the current page and the featured/default featured machine names beyond this
	/// component.
	/// </summary>
	private PandaSlotsLobbyPersistentData _persistentData;

	public GoEaseType m_SwipeEypeType;
	public float SWIPE_ANIMATION_DURATION;

	private SwipeAnimationComponent m_PandaRaceMachineContainer;
	/// <summary>
	/// Race markers shown or hidden with setCompetitionActive and destroyed by
	/// clearCompetitionIndications.
	/// </summary>
	private List<GameObject> m_ActiveRaceIndiciations = new List<GameObject>();
	public GameObject raceLeaderboard { get; set; }
	private string[] competitionMachines;

	private tk2dSprite m_featuredSprite;
	private VegasSlotsMachineButton m_featuredMachineButton;
	/// <summary>
	/// Set only by setFeaturedMachineByName; UpdateFeaturedMachine does nothing until both this and
	/// m_featuredSprite are set, so whichever of that call and the load of the page holding
	/// "Featured" comes second applies the featured machine.
	/// </summary>
	private string currentFeaturedMachine;

	private GameObject m_BonusCollectIndicationObject;

	/// <summary>
	/// Invoked once for each page newly instantiated by loadPages, after its buttons are set up.
	/// </summary>
	public Action onPageLoad = null;
	public GameObject centerOfScreenPoint;
	public tk2dUIScrollableArea scrollArea;
	/// <summary>
	/// Compared with the difference of Input positions, which Unity reports in screen pixels.
	/// </summary>
	public float unityUnitsToCountAsSwipe = 5f;
	/// <summary>
	/// Machine name to every live button showing that machine, which may be several: page buttons,
	/// the featured button and free-spins screen buttons. Per-stage updates go through it, so a
	/// button not in it receives no lock, requirement or download updates. Keys are never removed;
	/// lists are only emptied.
	/// </summary>
	private Dictionary<string, List<VegasSlotsMachineButton>> machineButtonsDictionary = new Dictionary< string, List<VegasSlotsMachineButton> >();
	/// <summary>
	/// Stages with a download in progress and their last reported progress; loadPages reads it to
	/// give buttons on newly created pages the current progress. Filled by onStageDownloadStarted
	/// and cleared by onStageDownloadCompleted.
	/// </summary>
	private Dictionary< string, StageDownloadInformation > stageDownloadInfoDict = new Dictionary< string, StageDownloadInformation >();
	/// <summary>
	/// Null until setStagesRequirements is called; setupMachinesUsingRequirements returns at once
	/// while it is null, so pages loaded before then get their locked text only when it arrives.
	/// </summary>
	private List<StageRequirements> listOfRequirements;
	/// <summary>
	/// Host x captured in Awake before any page move; loadPages compares the host's x with it to
	/// decide which way to shift back by one page.
	/// </summary>
	public float initialXValueOfContainer;

	public GameObject buttonsWrapper;

	//Inbox Message Count:
	public GameObject inboxMessageCountText;
	private ITextComponent inboxTextComponent;
	public GameObject inboxButton;
	public GameObject inboxMessageCountHolder;

	[SerializeField] private AudioClip m_SwipeSoundEffect;
	[SerializeField] private AudioClip m_StageEnterSoundEffect;

	public event Action<InboxServiceUser.INBOX_OPEN_CONTEXT> onInboxClick;
	public tk2dUIItem giftsButton;
	public Action onGiftsClick;

	/// <summary>
	/// Values are the isLocked flag passed to setStageLockState, so true means locked; stages never
	/// reported are skipped by UpdateLockStates.
	/// </summary>
	private Dictionary<string, bool> stageUnlockState = new Dictionary<string, bool>();

	private Vector3 startPos;
	private Vector3 endPos;
	/// <summary>
	/// True between the start and end of a scroll-area swipe; Update adds frame time to swipeTime
	/// while it is set.
	/// </summary>
	private bool registerSwipeTime = false;
	private float swipeTime = 0f;
	private int startSwipePage;
	/// <summary>
	/// True while a next/previous slide runs, so Update refreshes banner alpha every frame; the
	/// slide's complete handler clears it before loadPages sets fixed values.
	/// </summary>
	private bool shouldUpdateButtonsAlpha = false;

	/// <summary>
	/// Order matters here: initialXValueOfContainer is read before loadPages moves the host,
	/// m_PageInstances is sized before loadPages indexes it, and _persistentData must exist before
	/// m_CurrentPage is restored from it.
	/// </summary>
	void Awake ()
	{
		FacebookManager.instance.onDidConnectFacebookRequestAnswer += onDidConnectToFacebookRequestAnswer;
		_inOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
		initialXValueOfContainer = VegasSlotsMachineButtonsHost.transform.localPosition.x;
		scrollArea.OnScroll += onScrollingAreaScroll;
		scrollArea.OnSwipeScrollEnd += onScrollingAreaStopScroll;
		scrollArea.OnSwipeScrollStart += onScrollingAreaStartScroll;

		m_PageInstances = new GameObject[m_Pages.Length];
		balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
		levelProgressLabel = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
		levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
		guiBalanceComponent = GUIBalanceComponent.Create(balanceText, this.gameObject);
		guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
		
		GameObject persistentData = GameObject.Find("LobbyPersistentData");
		if (persistentData == null)
		{
			persistentData = new GameObject("LobbyPersistentData");
			persistentData.AddComponent<PandaSlotsLobbyPersistentData>();
		}
		_persistentData = persistentData.GetComponent<PandaSlotsLobbyPersistentData>();
		_persistentData.defaultFeaturedMachine = m_defaultFeaturedMachine;

		m_CurrentPage = _persistentData.m_currentPage;
		m_PageIndicator[m_CurrentPage % m_PageIndicator.Length].GetComponent<tk2dSprite>().SetSprite(ENABLED_INDICATOR_SPRITE);

		inboxTextComponent = (ITextComponent)inboxMessageCountText.GetComponent (typeof(ITextComponent));
		tk2dUIItem inboxButtonComponent = inboxButton.GetComponent<tk2dUIItem> ();
		inboxButtonComponent.OnClick += InboxButtonComponent_OnClick;

		// listOfRequirements is still null at this point, so the first pages get their locked text
		// only once setStagesRequirements runs.
		loadPages(m_CurrentPage);
		
		giftsButton.OnClick += onGiftsClicked;
	}

	private void onGiftsClicked()
	{
		if (onGiftsClick != null)
		{
			onGiftsClick.Invoke();
		}
	}

	void InboxButtonComponent_OnClick ()
	{
		if (onInboxClick != null) {
			onInboxClick( InboxServiceUser.INBOX_OPEN_CONTEXT.LOBBY );
		}
	}

	/// <summary>
	/// Recentres the host and wrapper and keeps pages currentPage-2 to currentPage+2 (wrapped)
	/// instantiated. Example: host moved from an initial x of 0 to -880 by a next slide; the host
	/// goes back to 0 and the wrapper moves 880 the other way.
	/// </summary>
	private void loadPages(int currentPage)
	{
		List<int> pagesToLoad = new List<int>();
		
		Vector3 newContainerPosition;
		Vector3 newButtonsWrapperPosition;
		
		// Only one PAGE_LENGTH is corrected per call, so the host is expected to be one page or
		// less from its start when this runs.
		if (VegasSlotsMachineButtonsHost.transform.localPosition.x > initialXValueOfContainer)
		{
			newContainerPosition = new Vector3(VegasSlotsMachineButtonsHost.transform.localPosition.x - PAGE_LENGTH, 0, 0);
			newButtonsWrapperPosition = new Vector3(buttonsWrapper.transform.localPosition.x + PAGE_LENGTH, buttonsWrapper.transform.localPosition.y, buttonsWrapper.transform.localPosition.z);
		}
		else if (VegasSlotsMachineButtonsHost.transform.localPosition.x < initialXValueOfContainer)
		{
			newContainerPosition = new Vector3(VegasSlotsMachineButtonsHost.transform.localPosition.x + PAGE_LENGTH, 0, 0);
			newButtonsWrapperPosition = new Vector3(buttonsWrapper.transform.localPosition.x - PAGE_LENGTH, buttonsWrapper.transform.localPosition.y, buttonsWrapper.transform.localPosition.z);
		}
		else
		{
			newContainerPosition = new Vector3(initialXValueOfContainer, 0, 0);
			newButtonsWrapperPosition = buttonsWrapper.transform.localPosition;
		}
		
		for (int i = 0; i < 5; i++)
		{
			// Slot i holds page currentPage+i-2, so slot 2 is the current page. Wrapping adds or
			// subtracts one array length only, so m_Pages needs at least two entries or the index
			// stays negative. Example with 4 pages and page 0 current: -2,-1,0,1,2 become
			// 2,3,0,1,2; the second 2 is already instantiated and skipped.
			int pageIndex = currentPage + i - 2;

			int correctedPageIndex = pageIndex;
			if (pageIndex < 0)
			{
				correctedPageIndex = m_Pages.Length + pageIndex;
			}
			else if (pageIndex >= m_Pages.Length)
			{
				correctedPageIndex = pageIndex - m_Pages.Length;
			}

			pagesToLoad.Add(correctedPageIndex);

			if (m_PageInstances[correctedPageIndex] == null)
			{
				GameObject pageToInstantiate = m_Pages[correctedPageIndex];
				GameObject aPageInstance = (GameObject) GameObject.Instantiate(pageToInstantiate);
				aPageInstance.transform.parent = buttonsWrapper.transform;
				// Subtracting the wrapper's new x puts the page i pages along in the wrapper's
				// parent space once the wrapper is moved below.
				aPageInstance.transform.localPosition = new Vector3(i * PAGE_LENGTH - newButtonsWrapperPosition.x, 0, 0);
				m_PageInstances[correctedPageIndex] = aPageInstance;

				VegasSlotsMachineButton[] machineButtons = aPageInstance.GetComponentsInChildren<VegasSlotsMachineButton>(true);
				// Registration must come before the requirement and lock passes, which act only on
				// buttons already in machineButtonsDictionary; those passes run over every
				// registered button, not only this page's.
				SetupMachineButtons(machineButtons);
				setupMachinesUsingRequirements(listOfRequirements);
				UpdateLockStates ();
				
				//FEATURE MACHINE	
				UpdateFeatureMachineButton(aPageInstance);
				
				UpdateMoreGamesButton(aPageInstance);
				
				UpdateFeaturedMachine();

				// Restores progress for downloads that started while this page was not
				// instantiated.
				foreach (VegasSlotsMachineButton machineDownButton in machineButtons)
				{
					string aMachineName = machineDownButton.machineName;
					if (stageDownloadInfoDict.ContainsKey(aMachineName))
					{
						machineDownButton.setStageDownloadStatus( true );
						machineDownButton.setStageDownloadProgress( stageDownloadInfoDict[aMachineName].downloadProgress );
					}
				}

				if (onPageLoad != null)
				{
					onPageLoad();
				}
			}
		}

		for (int i = 0; i < m_PageInstances.Length; i++)
		{
			// Pages outside the new window are unregistered before destruction, so per-stage
			// updates stop reaching their buttons. The array slot keeps the destroyed object,
			// which Unity's == override reports as null once destruction completes, letting the
			// page be instantiated again later.
			if (m_PageInstances[i] != null && !pagesToLoad.Contains(i))
			{
				foreach (VegasSlotsMachineButton machineButton in m_PageInstances[i].GetComponentsInChildren<VegasSlotsMachineButton>(true))
				{
					if (this.machineButtonsDictionary.ContainsKey(machineButton.machineName))
					{
						this.machineButtonsDictionary[machineButton.machineName].Remove(machineButton);	
					}
				}
				
				GameObject.Destroy(m_PageInstances[i]);
			}
		}
		
		VegasSlotsMachineButtonsHost.transform.localPosition = newContainerPosition;
		buttonsWrapper.transform.localPosition = newButtonsWrapperPosition;

		// Settles banner alpha after the move: full for the current page, 0.2 for the rest.
		for (int i = 0; i < m_PageInstances.Length; i++)
		{
			if (m_PageInstances[i] != null && i != m_CurrentPage)
			{
				foreach (VegasSlotsMachineButton machineButton in m_PageInstances[i].GetComponentsInChildren<VegasSlotsMachineButton>())
				{
					machineButton.adjustBannerAlpha(0.2f);
				}
			}
			else if (m_PageInstances[i] != null)
			{
				foreach (VegasSlotsMachineButton machineButton in m_PageInstances[i].GetComponentsInChildren<VegasSlotsMachineButton>())
				{
					machineButton.adjustBannerAlpha(1f);
				}
			}
		}
		
		updateIndicatorState();
	}

	/// <summary>
	/// Turns every dot off and then the current page's dot on, so exactly one dot stays lit per
	/// call.
	/// </summary>
	private void updateIndicatorState()
	{
		for (int i = 0; i < m_PageIndicator.Length; i++)
		{
			m_PageIndicator[i].GetComponent<tk2dSprite>().SetSprite(DISABLED_INDICATOR_SPRITE);
		}
		
		m_PageIndicator[m_CurrentPage % m_PageIndicator.Length].GetComponent<tk2dSprite>().SetSprite(ENABLED_INDICATOR_SPRITE);
	}

	/// <summary>
	/// Runs for each newly loaded page and subscribes onMoreGamesPress to the button it finds;
	/// OnDestroy unsubscribes only the one held in moreGamesButton.
	/// </summary>
	private void UpdateMoreGamesButton (GameObject pageInstance)
	{
		Transform swipeComponentObject = pageInstance.transform.FindChild("SwipeComponent");

		if (swipeComponentObject != null)
		{
			Transform moreGamesObject = swipeComponentObject.FindChild("More Games");
			if (moreGamesObject != null)
			{
				moreGamesButton = moreGamesObject.GetComponent<tk2dUIItem>();
				moreGamesButton.OnClick += onMoreGamesPress;
			}
		}
	}

	/// <summary>
	/// Expects "Featured" to contain "ThemeButton/ButtonGraphic"; the button first takes the
	/// persisted featured name, and the sprite's collection is cached in themeCollection for later
	/// "_theme" lookups.
	/// </summary>
	private void UpdateFeatureMachineButton(GameObject pageInstance)
	{
		Transform mFeaturedMachineObject = pageInstance.transform.FindChild("Featured");
		if (mFeaturedMachineObject != null)
		{
			m_featuredMachineButton = mFeaturedMachineObject.FindChild("ThemeButton").GetComponent<VegasSlotsMachineButton>();
			m_featuredSprite = mFeaturedMachineObject.FindChild("ThemeButton").FindChild("ButtonGraphic").GetComponent<tk2dSprite>();

			m_featuredMachineButton.machineName = _persistentData.featuredMachine;

			themeCollection = m_featuredSprite.Collection;
		}
	}
	
	/// <summary>
	/// Adds the buttons under their machine names, then resets the press handler of every
	/// registered button to onMachineButtonPress with that button. openFreeSpinsSelectionScreen
	/// sets its own handlers after calling this so they are not replaced here.
	/// </summary>
	private void SetupMachineButtons( VegasSlotsMachineButton[] machineButtons )
	{
		foreach (VegasSlotsMachineButton mButton in machineButtons)
		{
			string aMachineName = mButton.machineName;
			if (!this.machineButtonsDictionary.ContainsKey(aMachineName))
			{
				this.machineButtonsDictionary.Add(aMachineName, new List<VegasSlotsMachineButton>());
			}

			this.machineButtonsDictionary[aMachineName].Add(mButton);
		}

		foreach (List<VegasSlotsMachineButton> machineButtonsList in this.machineButtonsDictionary.Values)
		{
			foreach (VegasSlotsMachineButton machineButton in machineButtonsList)
			{
				// The handler passes the button rather than the name it receives, so the name is
				// read at press time; this matters for the featured button, whose name changes.
				machineButton.onMachinePress = delegate(string name) {
					this.onMachineButtonPress(machineButton); };
			}
		}

		// Stages already downloading are skipped, so no "needs download" marker appears over a
		// progress display.
		foreach (VegasSlotsMachineButton aMachineButton in machineButtons)
		{
			if (!stageDownloadInfoDict.ContainsKey(aMachineButton.machineName))
			{
				this.setDownloadIndicationForButton(aMachineButton);
			}
		}
	}

	private void OnInboxSettingsClick ()
	{
		if (onInboxClick != null) {
			onInboxClick( InboxServiceUser.INBOX_OPEN_CONTEXT.SETTINGS );
		}
	}

	void Start()
	{
		storeButtonGraphic = openStoreButton.GetComponentInChildren<tk2dSprite> ().gameObject;
		dropDownMenu.onSettingsScreenOpen += onSettingsPress;
		dropDownMenu.onContactScreenOpen += onContactUsOpen;
		dropDownMenu.onFanPageClick += onFanPageClick;
		dropDownMenu.onInboxClick += OnInboxSettingsClick;

		m_numOfPages = m_PageInstances.Length;

        _nextPageButton.OnClick += onNextPagePressed;
        _prevPageButton.OnClick += onPrevPagePressed;

		openStoreButton.OnClick += onOpenStorePress;

		collectButton.OnCollectPress += onCollectPress;
		if (m_FacebookConnectComponent != null)
		{
			m_FacebookConnectComponent.Create(onFbConnectButtonPress);
		}
	}

	public void UpdateFacebookConnectState(bool isActive, Player player)
	{
		if (m_FacebookConnectComponent != null)
		{
			m_FacebookConnectComponent.UpdateState(isActive, player);
		}
	}

	private void onCompetitionInfoPress()
	{
		OnCompetitionInfoPress();
	}

	public override void showBonusCollectIndiciation(string requestTag)
	{
	}

	public override void destroyBonusCollectIndiciation()
	{
		if (m_BonusCollectIndicationObject != null)
		{
			SpriteRenderer renderer = m_BonusCollectIndicationObject.GetComponentInChildren<SpriteRenderer>();
			GoTween tween = renderer.Fade(0.5f, 0f);
			tween.setOnCompleteHandler(t => 
			                           {
				Destroy(m_BonusCollectIndicationObject);
			});
			Go.addTween(tween);
		}
	}

	public override void setCompetitionMachinesByName(string[] machines)
	{
		this.competitionMachines = machines;
	}

	/// <summary>
	/// Shows a marker when the stage has a requirements entry, its asset bundle still needs
	/// downloading and the button is not downloading. The marker is created once, placed 1.1 lower
	/// in z than the button and parented to it, then reactivated on later calls.
	/// </summary>
	private void setDownloadIndicationForButton(VegasSlotsMachineButton machineButton)
	{
		string machineName = machineButton.machineName;
		StageRequirements stageRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
		
		if (stageRequirements != null && AssetBundleManager.instance.needToDownloadStage(stageRequirements)
		    && !machineButton.isDownloading)
		{
			if (machineButton.downloadIndication == null)
			{
				GameObject indication = GameObject.Instantiate( downloadIndicationPrefab ) as GameObject;
				indication.transform.position = machineButton.transform.position + new Vector3(0, 0, -1.1f);
				indication.transform.parent = machineButton.transform;
				machineButton.downloadIndication = indication;
			}
			else
			{
				machineButton.downloadIndication.SetActive( true );
			}
		}
	}

	public override void clearCompetitionIndications()
	{
		foreach (GameObject raceIndication in this.m_ActiveRaceIndiciations)
		{
			Destroy(raceIndication);
		}
		this.m_ActiveRaceIndiciations.Clear();
	}

	/// <summary>
	/// The featured machine and the race container are shown in turn: one visible while a
	/// competition is active, the other otherwise.
	/// </summary>
	public override void setCompetitionActive(bool active)
	{
		if (m_FeaturedMachine != null)
		{
			m_FeaturedMachine.SetActive(!active);
		}
		
		if (m_PandaRaceMachineContainer)
		{
			m_PandaRaceMachineContainer.gameObject.SetActive(active);
		}

		foreach (GameObject raceIndication in this.m_ActiveRaceIndiciations)
		{
			raceIndication.SetActive(active);
		}
	}

	/// <summary>
	/// Shows the theme sprite for the persisted featured machine, switches to
	/// currentFeaturedMachine's sprite when the two differ, and moves the featured button's
	/// dictionary entry from its previous name to the new one. Example: previous "A", new "B" takes
	/// it out of the "A" list and adds it to "B", so download and lock updates for B reach it.
	/// Sprite ids come from the name plus "_theme".
	/// </summary>
	private void UpdateFeaturedMachine()
	{
		if (currentFeaturedMachine != null && m_featuredSprite != null)
		{
			StageRequirements stageRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(currentFeaturedMachine));
			if (stageRequirements != null)
			{
				// Look up the sprite
				string currentMachine = _persistentData.featuredMachine;
				string previousButtonMachine = m_featuredMachineButton.machineName;
				int indexOfSpriteToChange = themeCollection.GetSpriteIdByName(currentMachine + "_theme");
				m_featuredSprite.SetSprite(indexOfSpriteToChange);
				m_featuredMachineButton.machineName = currentFeaturedMachine;

				if (!currentMachine.Equals(currentFeaturedMachine))
				{
					int newIndexOfSpriteToChange = themeCollection.GetSpriteIdByName(currentFeaturedMachine + "_theme");
					changeFeaturedMachineAnimation(newIndexOfSpriteToChange);
				}

				if (previousButtonMachine != null && this.machineButtonsDictionary.ContainsKey(previousButtonMachine))
				{
					this.machineButtonsDictionary[previousButtonMachine].Remove(m_featuredMachineButton);	
				}
				
				m_featuredMachineButton.machineName = currentFeaturedMachine;
				if (!this.machineButtonsDictionary.ContainsKey(currentFeaturedMachine))
				{
					this.machineButtonsDictionary.Add(currentFeaturedMachine, new List<VegasSlotsMachineButton>());
				}
				
				this.machineButtonsDictionary[currentFeaturedMachine].Add(m_featuredMachineButton);
				m_featuredMachineButton.onMachinePress = delegate(string name) { 
														onMachineButtonPress(m_featuredMachineButton); };
			}
		}
	}

	/// <summary>
	/// A null name falls back to the saved player preference, then to the default from the
	/// inspector. The result is stored in the persistent data and preferences before
	/// UpdateFeaturedMachine runs. onComplete is invoked without a null check, so callers must pass
	/// one.
	/// </summary>
	public override void setFeaturedMachineByName(string machineName, Action onComplete)
	{
		if (machineName == null)
		{
			if (PlayerPreferencesWriter.HasKey(Lobby.FEATURED_MACHINE_STRING))
			{
				machineName = PlayerPreferencesWriter.GetString(Lobby.FEATURED_MACHINE_STRING);
				_persistentData.featuredMachine = machineName;
			}
			else
			{
				machineName = _persistentData.defaultFeaturedMachine;
			}
		}

		_persistentData.featuredMachine = machineName;
		PlayerPreferencesWriter.SetString(Lobby.FEATURED_MACHINE_STRING, machineName);
		
		this.currentFeaturedMachine = machineName;
		
		UpdateFeaturedMachine();
		onComplete();
	}

	private void changeFeaturedMachineAnimation(int spriteIndexToChange)
	{
		m_featuredSprite.SetSprite(spriteIndexToChange);
	}

	public override void SetActiveFacebookConnectIncenative(bool isActive)	
	{
		if (fbConnectButtonObject != null)
		{
			fbConnectButtonObject.SetActive(isActive);
		}
	}
	
	private void onFbConnectButtonPress()
	{
		OnFacebookPress();
	}
	
	private void onCollectPress()
	{
		OnCollectPress();
	}

	private void onSettingsPress()
	{
		OnSettingsPress();
	}

	private void onContactUsOpen()
	{
		OnContactUsPress();
	}

	private void onMoreGamesPress()
	{
		OnMoreGamesPress();
	}

	private void onFanPageClick ()		
	{
		OnFanPageClick();
	}

	public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
	{
		this.listOfRequirements = listOfRequirements;
		this.setupMachinesUsingRequirements(listOfRequirements);
	}

	/// <summary>
	/// Gives each registered button whose machine has a requirements entry the text from
	/// getLockedString; buttons without an entry keep their current state.
	/// </summary>
	private void setupMachinesUsingRequirements(List<StageRequirements> listOfRequirements)
	{
		if (listOfRequirements == null)
		{
			return;
		}

		foreach (string stageName in machineButtonsDictionary.Keys)
		{
			foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
			{
				string aMachineName = button.machineName;
				StageRequirements requirements = listOfRequirements.Find(
					delegate(StageRequirements requirements1) {
					return requirements1.stageName == aMachineName; } 
					);
					
				if (requirements != null)
				{
					string lockedString = getLockedString(requirements.requiredLevel, requirements.requiredBalance);
					button.init(lockedString);
				}
			}
		}
	}

	public override void setStagesButtonEnabledStatus(bool isEnabled)
	{
		foreach (string stageName in machineButtonsDictionary.Keys)
		{
			foreach (VegasSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				machineButton.setButtonStatus( isEnabled );
			}
		}
	}

	public override void runStageEnterAnimationSequence(Action onCompletion)
	{
		this._inOutAnimationController.RunStageEnterAnimationSequence( onCompletion );
	}

	public override void runStageExitAnimationSequence(Action onCompletion)
	{
		this._inOutAnimationController.RunStageExitAnimationSequence( onCompletion );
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
	/// Records the state and reapplies it to all registered buttons, which also refreshes banner
	/// alpha.
	/// </summary>
	public override void setStageLockState(string stageName, bool isLocked)
	{
		stageUnlockState [stageName] = isLocked;
		UpdateLockStates ();
	}

	private void UpdateLockStates()
	{
		foreach (string stageName in machineButtonsDictionary.Keys)
		{
			foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
			{
				if (stageUnlockState.ContainsKey(stageName)) {
					button.updateLockState(stageUnlockState[stageName]);

					// Only unlocked stages get the "needs download" marker.
					if (!stageUnlockState[stageName])
					{
						this.setDownloadIndicationForButton(button);
					}
				}
			}
		}
		adjustButtonsAlpha ();
	}

	public override void setCollectState(bool canCollect, string collectTimeString)
	{
		collectButton.Display(canCollect, collectTimeString);
		collectButton.setEnabled(canCollect);
	}
	
	/// <summary>
	/// The start animation runs only when the indication goes from hidden to shown, so repeated
	/// calls while collectable do not restart it.
	/// </summary>
	public override void setCoinStoreCollectState (bool canCollect, string collectTimeString, bool hasTakenCoinStoreBonusBefore)
	{
		if (CoinStoreManager.instance.canStoreBeDsiplayed && canCollect)
		{
			if (!coinStoreCollectIndication.activeSelf)
			{
				coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation>().runStartAnimation(hasTakenCoinStoreBonusBefore);
				coinStoreCollectIndication.SetActive(true);
			}
			//for some reason we have to hide the original graphic to get the shining, rotating coins, no idea why
			storeButtonGraphic.SetActive( false );
		}
		else
		{
			coinStoreCollectIndication.SetActive(false);
			storeButtonGraphic.SetActive( true );
		}
	}

	public override void disableCoinStoreCollectIndication ()
    {
        coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation> ().disableIndication();
    }

	/// <summary>
	/// Uses a one-second count animation.
	/// </summary>
	public override void setBalance(long balance)
	{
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

	public override void setPremiumBalance(long balance)
	{
	}

	public override void setPremiumBalanceImmediate(long balance)
	{
	}

	public override void setPremiumBalance(long balance, float duration)
	{
	}
	
	/// <summary>
	/// Queues 15 coins one after another from 150 units above the collect button to the balance
	/// text. Example: interval = 1.5 / 15 = 0.1 s per flight and delay = 0.5 × 1.35 / 15 = 0.045 s
	/// between coins, so the chain lasts about 15 × 0.145 = 2.175 s.
	/// </summary>
	public override void shootCoinsAnimation()
	{
		int numCoins = 15;
		float animDuration = 1.5f;
		float flyTime = animDuration * 0.9f;
		float interval = animDuration / numCoins;
		float delay = 0.5f * (flyTime / numCoins);
		
		GoTweenChain chain = new GoTweenChain();
		for (int i = 0; i < numCoins; i++)
		{
			// Each coin object is created now, but hidden until its tween begins.
			chain.append( getShootingCoinTween(collectButton.transform.position + new Vector3(0, 150, 0), balanceText.transform.position, 
			                                   interval, coinToShootPrefab) );
			chain.appendDelay(delay);
		}
		
		chain.play();
	}
	
	public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
	{
        if (balanceText != null)
        {
            // The start is pushed 1 lower in z and the end takes the balance text's x and y with
            // that same z, so the coins move in a single depth plane.
            Vector3 startShootingPosition = shootingSourcePosition - new Vector3(0, 0, 1);
            Vector3 endShootingPosition = new Vector3(this.balanceText.transform.position.x, this.balanceText.transform.position.y, startShootingPosition.z);

            Tools.ShootCoinsAt(startShootingPosition,endShootingPosition,1f,7,this); 
        }
    }

    public override void displayPurchaseSuccessfulMessage(long amount, Action onClose)
    {
        // When the prefab cannot be loaded, onClose still runs at once so the caller's flow
        // continues without the screen.
        GameObject screenAsset = ResourceManager.sharedManager.LoadPrefab("PurchaseSuccessfulScreen", LobbyTag);
        if (screenAsset != null)
        {
            GameObject screen = (GameObject)GameObject.Instantiate(screenAsset);
            screen.transform.parent = transform;
            AbstractPurchaseSuccessfulScreen comp = (AbstractPurchaseSuccessfulScreen)screen.GetComponent(typeof(AbstractPurchaseSuccessfulScreen));
            comp.InitScreen(amount, () =>
                {
                    if (onClose != null)
                    {
                        onClose();
                    }
                });
        }
        else
        {
            if (onClose != null)
            {
                onClose();
            }
        }
    }

	public override void shootPremiumCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
	{
	}

	/// <summary>
	/// Creates the coin hidden at the start point, shows it when its tween begins, then plays the
	/// hit sound and destroys it on arrival.
	/// </summary>
	private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
	{
		GameObject coin = Instantiate(prefab) as GameObject;
		coin.SetActive(false);
		coin.transform.position = fromPosition;
		
		GoTween moveTween = coin.transform.positionTo(duration, toPosition);
		moveTween.setOnBeginHandler(t => {
			coin.SetActive(true);
		});
		moveTween.setOnCompleteHandler(t => {
			SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
			DestroyImmediate(coin.gameObject);
		});
		return moveTween;
	}

	/// <summary>
	/// The first positive progress switches a button that is not yet downloading into its
	/// downloading state before the value is set.
	/// </summary>
	public override void setStageDownloadProgress(string stageName, float progress)
	{
		if (stageDownloadInfoDict.ContainsKey(stageName))
		{
			stageDownloadInfoDict[stageName].downloadProgress = progress;
		}

		if (machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
			{
				if (!button.isDownloading && progress > 0)
				{
					button.onStageDownloadStarted();
				}
				button.setStageDownloadProgress(progress);
			}
		}
	}
	
	/// <summary>
	/// The download record is dropped first. On success buttons are told at once; on failure they
	/// are told only after the popup closes, and they are looked up at that time, so pages loaded
	/// or unloaded meanwhile change which buttons are reached.
	/// </summary>
	public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
	{
		if (stageDownloadInfoDict.ContainsKey(stageName))
		{
			stageDownloadInfoDict.Remove( stageName );
		}
		
		if (downloadSucceeded)
		{
			if (machineButtonsDictionary.ContainsKey(stageName))
			{
				foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
				{
					button.onStageDownloadCompleted(downloadSucceeded, resultString);
				}
			}
		}
		else
		{
			ShowDownloadFailedPopup(delegate() {
				if (machineButtonsDictionary.ContainsKey(stageName))
				{
					foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
					{
						button.onStageDownloadCompleted(downloadSucceeded, resultString);
					}
				}
			});
		}
	}

	/// <summary>
	/// Only failure is handled: the UI is re-enabled and the popup is shown without a close action.
	/// </summary>
	public void HandleChapterDownloadCompletion( string stageName , bool downloadSucceeded, string resultString)
	{
		if (downloadSucceeded == false)
		{
			SetUIStatus(true);
			ShowDownloadFailedPopup( null );
		}
	}

	/// <summary>
	/// Parents the popup to this screen and moves it 10 lower in z than its spawn point; onClose
	/// may be null.
	/// </summary>
	private void ShowDownloadFailedPopup( Action onClose )
	{
		GameObject popup = GameObject.Instantiate( _downloadFailedPopupPrefab ) as GameObject;
		popup.transform.parent = this.transform;
		Vector3 position = popup.transform.position;
		position.z -= 10;
		popup.transform.position = position;
		
		IDownloadFailedPopup popupComp = (IDownloadFailedPopup)popup.GetComponent(typeof(IDownloadFailedPopup));
		popupComp.Show(delegate() {
			if (onClose != null)
			{
				onClose();
			}
		});
	}

	/// <summary>
	/// Plays the enter sound and completes at once, with no animation.
	/// </summary>
	public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
	{
		SoundManager.sharedManager().playEffect(m_StageEnterSoundEffect);
		onComplete();
	}

	public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
	{
	}

	/// <summary>
	/// Dictionary.Add throws if the stage is already recorded, so a stage must finish or fail
	/// before it is started again.
	/// </summary>
	public override void onStageDownloadStarted(string stageName)
	{
		StageDownloadInformation downloadInfo = new StageDownloadInformation();
		downloadInfo.downloadProgress = 0;
		downloadInfo.isDownloading = true;
		stageDownloadInfoDict.Add(stageName, downloadInfo);
		
		if (machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
			{
				button.onStageDownloadStarted();
			}
		}
	}

	/// <summary>
	/// Enables or disables the store, collect, settings and more-games controls and every
	/// registered machine button together.
	/// </summary>
	public override void SetUIStatus( bool enabled )
	{
		openStoreButton.enabled = enabled;
		collectButton.setEnabled( enabled );
		settingsButton.enabled = enabled;

		if (moreGamesButton != null)
		{
			moreGamesButton.enabled = enabled;
		}

		foreach (List<VegasSlotsMachineButton> machineButtonsList in this.machineButtonsDictionary.Values)
		{
			foreach (VegasSlotsMachineButton machineButton in machineButtonsList)
			{
				machineButton.setButtonStatus( enabled );
			}
		}
	}

	public override void setStageDownloadStatus(string stageName, bool isDownloading)
	{
		if (machineButtonsDictionary.ContainsKey(stageName))
		{
			foreach (VegasSlotsMachineButton button in machineButtonsDictionary[stageName])
			{
				button.setStageDownloadStatus( isDownloading );
			}
		}
	}

	/// <summary>
	/// Keys are never removed, only emptied, so this returns true for any stage that has had a
	/// button registered since this screen was created.
	/// </summary>
	public override bool ShouldEnterStageAfterDownload(string stageName)
	{
		if (machineButtonsDictionary.ContainsKey(stageName))
		{
			return true;
		}

		return false;
	}

	private void onMachineButtonPress(VegasSlotsMachineButton machineButton)
	{
		onMachineButtonPress(machineButton.machineName);
	}

	/// <summary>
	/// Any page slide is completed before the current page is saved, so the value restored by the
	/// next Awake matches where the pages end up.
	/// </summary>
	private void onMachineButtonPress(string machineName)
	{
		if (m_currentTween != null)
		{
			m_currentTween.complete();
		}

		_persistentData.m_currentPage = m_CurrentPage;
		OnMachinePress(machineName);
	}

	private void onOpenStorePress()
	{
		OnOpenStore();
	}

	private void OnOpenPremiumStorePress()
	{
	}

	private GoTween m_currentTween;
    /// <summary>
    /// Slides the host one page left at 3500 units per second with a relative tween, then advances
    /// m_CurrentPage (wrapping from last to 0) and calls loadPages. Example: host at -100 gives
    /// |-100 % 880| = 100 ≤ 440, a relative target of -780 and a duration of 780 / 3500 ≈ 0.22 s,
    /// ending at -880.
    /// </summary>
    private void onNextPagePressed()
	{

		float pageSlideSpeed = 3500;

		if (!m_isAnimated)
		{
			m_isAnimated = true;

			Vector3 targetNewPosition;
			float normalizedTargetWorldX = Mathf.Abs(VegasSlotsMachineButtonsHost.transform.localPosition.x % PAGE_LENGTH);
			if (normalizedTargetWorldX <= PAGE_LENGTH / 2)
			{
				targetNewPosition = new Vector3(normalizedTargetWorldX - PAGE_LENGTH, 0, 0);
			}
			else
			{
				targetNewPosition = new Vector3(-(PAGE_LENGTH - normalizedTargetWorldX) - PAGE_LENGTH, 0, 0);
			}

			float duration = targetNewPosition.magnitude / pageSlideSpeed;
			m_currentTween = VegasSlotsMachineButtonsHost.transform.positionTo(duration, targetNewPosition, true);
			// Dragging is blocked during the slide so scroll callbacks cannot change m_CurrentPage
			// or start a snap at the same time.
			scrollArea.enabled = false;
			m_currentTween.setOnCompleteHandler(t => {
				scrollArea.enabled = true;
				m_isAnimated = true;
				if (m_CurrentPage == m_numOfPages - 1)
				{
					m_CurrentPage = 0;
				}
				else
				{
					m_CurrentPage++;
				}

				shouldUpdateButtonsAlpha = false;
				loadPages(m_CurrentPage);
			});
			shouldUpdateButtonsAlpha = true;
			Go.addTween(m_currentTween);
		}
		else
		{
			m_currentTween.complete();
			m_isAnimated = false;
			this.onNextPagePressed();
		}
	}

	/// <summary>
	/// Mirror of onNextPagePressed: moves right by one page and steps m_CurrentPage back, wrapping
	/// from 0 to the last page. Example: host at -100 gives a relative target of 100 + 880 = 980,
	/// ending at 880, which loadPages brings back by one page.
	/// </summary>
	private void onPrevPagePressed()
	{
		float pageSlideSpeed = 3500;

		if (!m_isAnimated)
		{
			m_isAnimated = true;
			
			Vector3 targetNewPosition;
			float normalizedTargetWorldX = Mathf.Abs(VegasSlotsMachineButtonsHost.transform.localPosition.x % PAGE_LENGTH);
			if (normalizedTargetWorldX <= PAGE_LENGTH / 2)
			{
				targetNewPosition = new Vector3(normalizedTargetWorldX + PAGE_LENGTH, 0, 0);
			}
			else
			{
				targetNewPosition = new Vector3(-(PAGE_LENGTH - normalizedTargetWorldX) + PAGE_LENGTH, 0, 0);
			}
			
			float duration = targetNewPosition.magnitude / pageSlideSpeed;
			m_currentTween = VegasSlotsMachineButtonsHost.transform.positionTo(duration, targetNewPosition, true);
			scrollArea.enabled = false;
			m_currentTween.setOnCompleteHandler(t => {
				scrollArea.enabled = true;
				m_isAnimated = true;
				if (m_CurrentPage == 0)
				{
					m_CurrentPage = m_numOfPages - 1;
				}
				else
				{
					m_CurrentPage--;
				}
				
				shouldUpdateButtonsAlpha = false;
				loadPages(m_CurrentPage);
			});
			shouldUpdateButtonsAlpha = true;
			Go.addTween(m_currentTween);
		}
		else
		{
			m_currentTween.complete();
			m_isAnimated = false;
			this.onPrevPagePressed();
		}
	}

	/// <summary>
	/// Joins the level and formatted balance with " AND " when both are positive and drops any part
	/// that is zero or less. Example: level 10 and balance 5000 give "10 AND " plus the formatted
	/// 5000; both zero give an empty string.
	/// </summary>
	protected override string getLockedString(int requiredLevel, long requiredBalance)
	{
		string requiredLevelText = string.Empty;
		string requiredBalanceText = string.Empty;
		string unlockString = string.Empty;

		if (requiredLevel > 0)
		{
			requiredLevelText = string.Format(LocalizationManager.sharedManager.GetTextValue("{0}"), requiredLevel);
		}

		if (requiredBalance > 0)
		{
			requiredBalanceText = Tools.getNumericFormatString( requiredBalance );
		}

		if (requiredLevel > 0 && requiredBalance > 0)
		{
			unlockString = " AND ";
		}

		return string.Format("{0}{1}{2}", requiredLevelText, unlockString, requiredBalanceText);
	}

	/// <summary>
	/// Nulling balanceText makes later shootCoinsAnimationFromPosition calls do nothing.
	/// </summary>
	void OnDestroy()
	{
		openStoreButton.OnClick -= onOpenStorePress;
		collectButton.OnCollectPress -= onCollectPress;
		if (moreSlots != null)
		{
			moreSlots.OnClick -= onNextPagePressed;
		}

		if (moreGamesButton != null)
		{
			moreGamesButton.OnClick -= onMoreGamesPress;
		}
        _nextPageButton.OnClick -= onNextPagePressed;
        _prevPageButton.OnClick -= onPrevPagePressed;

        balanceText = null;
    }

	/// <summary>
	/// Walks every registered button, so a machine shown by several live buttons appears once per
	/// button.
	/// </summary>
	public List<VegasSlotsMachineButton> getMachineSettingsForProgressiveJackpotMachines()
	{
		List<VegasSlotsMachineButton> vegasMachineButtons = new List<VegasSlotsMachineButton>();
		foreach (string stageName in machineButtonsDictionary.Keys)
		{
			foreach (VegasSlotsMachineButton machineButton in machineButtonsDictionary[stageName])
			{
				if (machineButton.hasProgressiveJackpots)
				{
					vegasMachineButtons.Add( machineButton );
				}
			}
		}

		return vegasMachineButtons;
	}

   
	/// <summary>
	/// The badge is shown only for positive counts, while the text and the drop-down menu get the
	/// count in every case.
	/// </summary>
	public void setInboxMessagesCount (int count) {

		if (0 < count) {
			inboxMessageCountHolder.SetActive (true);
		} else {
			inboxMessageCountHolder.SetActive (false);
		}
		inboxTextComponent.text = count.ToString ();

		dropDownMenu.setInboxCount (count);
	}

	/// <summary>
	/// During a drag, picks the loaded page whose offset position is nearest centerOfScreenPoint as
	/// current. Only a strictly nearer page replaces it, so ties keep the existing one, and the
	/// comparison uses m_CurrentPage as it updates during the loop.
	/// </summary>
	private void onScrollingAreaScroll(tk2dUIScrollableArea scrollArea)
	{
		for (int i = 0; i < m_PageInstances.Length; i++)
		{
			if (m_PageInstances[i] != null)
			{
				if (Mathf.Abs((m_PageInstances[i].transform.position.x + HALF_SCREEN_IN_UNITS) - centerOfScreenPoint.transform.position.x) <	
				    Mathf.Abs((m_PageInstances[m_CurrentPage].transform.position.x + HALF_SCREEN_IN_UNITS) - centerOfScreenPoint.transform.position.x))
				{
					m_CurrentPage = i;
				}

				adjustButtonsAlpha();
			}
		}
	}

	/// <summary>
	/// Fades banners by their page's distance from the screen centre: alpha = 1 - distance / 880,
	/// with 0.2 as the floor. Example: 440 gives 0.5, 800 gives about 0.09 and is raised to 0.2,
	/// and anything past 880 is 0.2.
	/// </summary>
	private void adjustButtonsAlpha()
	{
		for (int i = 0; i < m_PageInstances.Length; i++)
		{
			if (m_PageInstances[i] != null)
			{
				foreach (VegasSlotsMachineButton machineButton in m_PageInstances[i].GetComponentsInChildren<VegasSlotsMachineButton>())
				{
					float distance = Mathf.Abs(centerOfScreenPoint.transform.position.x - (m_PageInstances[i].transform.position.x + HALF_SCREEN_IN_UNITS));
					if (distance > PAGE_LENGTH)
					{
						machineButton.adjustBannerAlpha(0.2f);
					}
					else
					{
						float alpha = 1 - (distance / PAGE_LENGTH);
						if (alpha < 0.2f || alpha > 1)
						{
							machineButton.adjustBannerAlpha(0.2f);
						}
						else
						{
							machineButton.adjustBannerAlpha(alpha);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// A flick counts when the drag began on the page still current, lasted 0.2 s or less and moved
	/// more than unityUnitsToCountAsSwipe horizontally; moving left goes to the next page and
	/// moving right to the previous one. Any other release snaps the host to the nearest page
	/// boundary at 3000 units per second and then reloads.
	/// </summary>
	private void onScrollingAreaStopScroll(tk2dUIScrollableArea scrollArea)
	{
		float pageSlideSpeed = 3000;
		registerSwipeTime = false;
		
		if (Input.touchCount > 0)
		{
			endPos = Input.GetTouch(0).position;
		}
		else
		{
			endPos = Input.mousePosition;
		}

		// If the drag has already changed m_CurrentPage through onScrollingAreaScroll, a flick is
		// not taken and the host snaps instead.
		if ( (startSwipePage == m_CurrentPage) &&
			 swipeTime <= 0.2f && 
			Mathf.Abs(startPos.x - endPos.x) > unityUnitsToCountAsSwipe)
		{
			SoundManager.sharedManager().playEffect (m_SwipeSoundEffect);

			if (startPos.x > endPos.x)
			{
				onNextPagePressed();
			}
			else
			{
				onPrevPagePressed();
			}
		}
		else
		{
			Vector3 targetNewPosition;

			// Snap example: host at -300 gives 300 ≤ 440, a relative move of +300 and an end at 0;
			// host at -600 gives a move of -(880 - 600) = -280 and an end at -880.
			float normalizedTargetWorldX = Mathf.Abs(VegasSlotsMachineButtonsHost.transform.localPosition.x % PAGE_LENGTH);
			if (normalizedTargetWorldX <= PAGE_LENGTH / 2)
			{
				targetNewPosition = new Vector3(normalizedTargetWorldX, 0, 0);
			}
			else
			{
				targetNewPosition = new Vector3(-(PAGE_LENGTH - normalizedTargetWorldX), 0, 0);
			}

			float duration = targetNewPosition.magnitude / pageSlideSpeed;
			GoTween jumpTween = VegasSlotsMachineButtonsHost.transform.positionTo(duration, targetNewPosition, true);
			jumpTween.setOnCompleteHandler(t => {
				this.loadPages(m_CurrentPage);
			});
			Go.addTween(jumpTween);
		}
	}

	/// <summary>
	/// The first touch is used when there is one, otherwise the mouse, matching how the release
	/// position is read.
	/// </summary>
	private void onScrollingAreaStartScroll(tk2dUIScrollableArea scrollArea)
	{
		registerSwipeTime = true;
		swipeTime = 0;
		if (Input.touchCount > 0)
		{
			startPos = Input.GetTouch(0).position;
		}
		else
		{
			startPos = Input.mousePosition;
		}

		startSwipePage = m_CurrentPage;
	}

	/// <summary>
	/// Swipe timing depends on this per-frame add while registerSwipeTime is set; banner alpha is
	/// refreshed here only while a next/previous slide runs.
	/// </summary>
	private void Update()
	{
		if (registerSwipeTime)
		{
			swipeTime += Time.deltaTime;
		}
		if (shouldUpdateButtonsAlpha) {
			adjustButtonsAlpha();
		}
	}

	private void onDidConnectToFacebookRequestAnswer(Player player)
	{
		UpdateFacebookConnectState(FacebookManager.instance.isLoggedIn(), player);
	}

	/// <summary>
	/// Loads the permission screen under this object and hands it the success callback to run.
	/// </summary>
	public void onNoFriendsPermissionGranted(Action onSuccess)
	{
		GameObject prefab = ResourceManager.sharedManager.LoadPrefab("PermissionScreen", LobbyTag);
		GameObject screen = GameObject.Instantiate(prefab) as GameObject;
		screen.transform.parent = transform;

		FBGiftsNoPermissonScreen dialogComponent = screen.GetComponent<FBGiftsNoPermissonScreen>();
		dialogComponent.OnSuccess = onSuccess;
	}

	/// <summary>
	/// Registers the screen's buttons so per-stage updates reach them, and the callback given to
	/// Setup unregisters them again. A press calls onMachineSelected only when the machine's asset
	/// bundle needs no download, and then goes through the normal machine-press path in either
	/// case.
	/// </summary>
	public void openFreeSpinsSelectionScreen(List<string> stages, Action<string> onMachineSelected)
	{

		GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FreeSpinsMachinesSelection", LobbyTag);
		GameObject screen = GameObject.Instantiate(prefab) as GameObject;
		screen.transform.parent = transform;
	
		FreeSpinsMachineSelection freeSpinSelectionScreen = screen.GetComponent<FreeSpinsMachineSelection>();
		freeSpinSelectionScreen.Setup (stages,
		() => {
			foreach (VegasSlotsMachineButton button in freeSpinSelectionScreen.getMachineButtonsList())
			{
				if(this.machineButtonsDictionary.ContainsKey(button.machineName))
				{
					this.machineButtonsDictionary[button.machineName].Remove(button);	
				}
			}
		});
		this.SetupMachineButtons(freeSpinSelectionScreen.getMachineButtonsList().ToArray());

		foreach (VegasSlotsMachineButton button in freeSpinSelectionScreen.getMachineButtonsList())
		{
			button.onMachinePress = machine => {
				if ( ! AssetBundleManager.instance.needToDownloadAssetBundle( machine ))
				{
					onMachineSelected( machine );
				}
				
				onMachineButtonPress( machine );
			};
		}

		// Requirement text and lock state are reapplied after registration so the new buttons
		// match the page buttons for the same stages.
		this.setupMachinesUsingRequirements(this.listOfRequirements);
		UpdateLockStates ();
	}

	public void onSuccessfulGiftsResponse()
	{
		m_FacebookConnectComponent.onSuccessfulGiftsResponse();
	}
	
}
}
