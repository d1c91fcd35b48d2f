/*
 * Runs the lobby screen. It connects tk2d buttons and swipe gestures to the base lobby's events,
 * shows balance and level through helper components, and passes per-stage lock, download and
 * enable updates to machine buttons grouped by machine name. Awake builds the name-to-buttons map
 * and finds or creates the LobbyPersistentData object, and the later calls rely on both, so Awake
 * must run first. When the featured stage changes, the featured button moves between map entries
 * and its name is saved to player preferences. Page swipes slide a container of pages 1200 units
 * per step, and only one slide tween is tracked at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelriRia.GUI;

namespace MelriRia {
	public class UnicornSlotsLobbyGUI : AbstractLobbyGUI {

		public tk2dUIItem coinsStoreButton;
		public tk2dUIItem saleStoreButton;
		public GameObject balanceTextObject;
		ITextComponent balanceText;
		GUIBalanceComponent guiBalanceComponent;

		public tk2dUIProgressBar levelProgress;
		public GameObject levelLabelObject;
		ITextComponent levelLabel;
		public GameObject levelProgressLabelObject;
		ITextComponent levelProgressLabel;
		GUILevelComponent guiLevelComponent;

		public UnicornSlotsLobbyCollectButton collectButton;

		public tk2dUIItem settingsButton;

		public tk2dUIItem moreGamesButton;
		public tk2dSprite moreGamesSprite;

		public GameObject UnicornSlotsLobbyMachineButtonsHost;

		public GameObject _downloadFailedPopupPrefab;

		const float distanceBetweenButtons = 30;

		public GameObject coinToShootPrefab;

		public GameObject m_FeaturedMachine;
		public tk2dSpriteCollectionData themeCollection;
		private tk2dSprite m_featuredSprite;

		private UnicornSlotsLobbyMachineButton m_featuredMachineButton;

		private ILobbyInOutAnimationController _inOutAnimationController;

		private UnicornSlotsLobbyPersistentData _persistentData;

		private UnicornSlotsLobbyMachineButton[] machineButtons;

		/// <summary>
		/// Maps a machine name to every button that shows that machine. Buttons with an empty name
		/// are left out, and setFeaturedMachineByName moves the featured button from one entry to
		/// another.
		/// </summary>
		private Dictionary<string, List<UnicornSlotsLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<UnicornSlotsLobbyMachineButton>>();

		public GameObject[] m_Pages;
		public GameObject m_AllPages;
		/// <summary>
		/// Index into m_Pages of the visible page. It stays within 0 to m_numOfPages - 1 because
		/// both page moves wrap around.
		/// </summary>
		private int m_CurrnetPage;
		private int m_numOfPages;

		/// <summary>
		/// True while a page slide tween runs. A swipe that arrives during a slide first finishes
		/// the current slide.
		/// </summary>
		private bool m_isAnimated;

		/// <summary>
		/// The tween of the latest slide, kept so that a swipe arriving during the slide can
		/// complete it.
		/// </summary>
		private GoTween m_currentTween;
		public GoEaseType m_SwipeEypeType;
		public float SWIPE_ANIMATION_DURATION;

		public GameObject fbConnectButtonObject;

		public string m_defaultFeaturedMachine;

		public UnicornSlotsLobbyGUI() {
		}

		void Awake() {
			_inOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
			m_featuredMachineButton = m_FeaturedMachine.GetComponentInChildren<UnicornSlotsLobbyMachineButton>();

			balanceText = balanceTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			levelProgressLabel = levelProgressLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			levelLabel = levelLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;

			guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
			guiLevelComponent = new GUILevelComponent (levelProgress, levelLabel, levelProgressLabel);

			// Looks up a scene object by name and creates it with the component when it is absent,
			// so _persistentData is never null after Awake.
			GameObject persistentData = GameObject.Find("LobbyPersistentData");

			if(persistentData == null) {
				persistentData = new GameObject("LobbyPersistentData");
				persistentData.AddComponent<UnicornSlotsLobbyPersistentData>();
			}

			_persistentData = persistentData.GetComponent<UnicornSlotsLobbyPersistentData>();
			// The inspector value replaces the stored default on every Awake, so the fallback used
			// in setFeaturedMachineByName comes from this lobby.
			_persistentData.defaultFeaturedMachine = m_defaultFeaturedMachine;

			m_featuredMachineButton.machineName = _persistentData.featuredMachine;

			machineButtons = UnicornSlotsLobbyMachineButtonsHost.GetComponentsInChildren<UnicornSlotsLobbyMachineButton>();

			foreach (UnicornSlotsLobbyMachineButton machineButton in machineButtons) {
				string machineName = machineButton.machineName;
				// Buttons with no machine name are disabled here and never enter the map, so no
				// per-stage update reaches them.
				if(machineName != string.Empty) {
					if(!machineButtonsDictionary.ContainsKey(machineName)) {
						machineButtonsDictionary.Add(machineName, new List<UnicornSlotsLobbyMachineButton>());
					}
					
					machineButtonsDictionary[machineName].Add(machineButton);
				} else {
					machineButton.setButtonStatus(false);
				}
			}
			
			foreach(List<UnicornSlotsLobbyMachineButton> list in machineButtonsDictionary.Values) {
				UnicornSlotsLobbyMachineButton machineButton;
				foreach(UnicornSlotsLobbyMachineButton matchineButtonItem in list) {
					machineButton = matchineButtonItem;
					// Every lambda in a list captures the single variable declared outside the
					// inner loop. All buttons in one list share the same machineName, and the
					// handler reads only that name, so the press reports the right machine.
					machineButton.onMachinePress = (name) => onMachineButtonPress(machineButton);
				}
			}

			m_featuredSprite = m_FeaturedMachine.GetComponentInChildren<tk2dSprite>();
			// The featured sprite's own collection replaces the assigned one, so the sprite ids
			// looked up by name later come from this collection.
			themeCollection = m_featuredSprite.Collection;
		}

		void Start () {
			SwipeDetection swipeDetection = GetComponent<SwipeDetection>();

			m_numOfPages = m_Pages.Length;
			// m_CurrnetPage starts at its default of 0, so the lobby opens on the first page.
			loadPage(m_CurrnetPage);

			// A left swipe shows the previous page and a right swipe shows the next page, as wired
			// here.
			swipeDetection.OnSwipeLeft += onPrevPagePressed;
			swipeDetection.OnSwipeRight += onNextPagePressed;

			coinsStoreButton.OnClick += onOpenStorePress;

			collectButton.OnCollectPress += onCollectPress;

			settingsButton.OnClick += onSettingsPress;

			moreGamesButton.OnClick += onMoreGamesPress;

			if (fbConnectButtonObject != null) {
				tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
				fbConnectButton.OnClick += onFbConnectButtonPress;
			}
		}

		/// <summary>
		/// Resolves the name, then acts only if the featured object is active and GameConfig has a
		/// stage with that name. Otherwise nothing changes and onComplete is not called.
		/// </summary>
		public override void setFeaturedMachineByName(string machineName, System.Action onComplete) {
			// A null name falls back to the saved preference, which is also copied into the
			// persistent data. With no saved preference it falls back to the persistent default.
			if (machineName == null) {
				if(PlayerPreferencesWriter.HasKey(Lobby.FEATURED_MACHINE_STRING)) {
					machineName = PlayerPreferencesWriter.GetString(Lobby.FEATURED_MACHINE_STRING);
					_persistentData.featuredMachine = machineName;
				}
				else {
					machineName = _persistentData.defaultFeaturedMachine;
				}
			}

			if(m_FeaturedMachine.activeSelf) {
				StageRequirements stage = GameConfig.data.STAGES_REQUIREMENTS.Find( x => x.stageName.Equals( machineName ) );

				if ( stage != null ) {
					string preFeature = _persistentData.featuredMachine;

					// The sprite is first set to the previous featured machine and is switched to
					// the new one only when the names differ.
					int gameIndex = themeCollection.GetSpriteIdByName(preFeature);
					m_featuredSprite.SetSprite(gameIndex);

					m_featuredMachineButton.machineName = machineName;

					if(!preFeature.Equals(machineName)) {
						int spriteIndex = themeCollection.GetSpriteIdByName(machineName);
						changeFeaturedMachineAnimation(spriteIndex);
					}

					// Indexing needs a list for the previous featured name. The button then moves
					// from that list to the list for the new name, so lock, download and enable
					// updates reach it under its new name.
					machineButtonsDictionary[preFeature].Remove(m_featuredMachineButton);
					m_featuredMachineButton.machineName = machineName;

					if(!machineButtonsDictionary.ContainsKey(machineName)) {
						machineButtonsDictionary.Add(machineName, new List<UnicornSlotsLobbyMachineButton>());
					}
					machineButtonsDictionary[machineName].Add(m_featuredMachineButton);
					// Rebinds the press so it reports the button's current machineName.
					m_featuredMachineButton.onMachinePress = (name) => onMachineButtonPress(m_featuredMachineButton);
					_persistentData.featuredMachine = machineName;
					// Stores the choice, so a later call with a null name picks this machine.
					PlayerPreferencesWriter.SetString(Lobby.FEATURED_MACHINE_STRING, machineName);

					onComplete();
				}
			}
		}

		private void changeFeaturedMachineAnimation(int spriteIndexToChange) {
			m_featuredSprite.SetSprite(spriteIndexToChange);
		}

		public override void SetActiveFacebookConnectIncenative(bool isActive) {
			if (fbConnectButtonObject != null) {
				fbConnectButtonObject.SetActive(isActive);
			}
		}

		private void onFbConnectButtonPress() {
			OnFacebookPress();
		}

		private void onCollectPress() {
			OnCollectPress();
		}

		private void onSettingsPress() {
			OnSettingsPress();
		}

		private void onMoreGamesPress() {
			OnMoreGamesPress();
		}

		/// <summary>
		/// Matches buttons to requirements by name, using only the array found in Awake. A button
		/// with no matching entry keeps any values set earlier.
		/// </summary>
		public override void setStagesRequirements( List<StageRequirements>listOfRequirements ) {
			foreach ( UnicornSlotsLobbyMachineButton button in machineButtons ) {
				string stageName = button.machineName;
				StageRequirements stage = listOfRequirements.Find( requirements => requirements.stageName == stageName );
				if ( stage != null ) {
					string lockedString = getLockedString( stage.requiredLevel, stage.requiredBalance );
					button.init( lockedString, stage.requiredLevel);
				}
			}
		}

		/// <summary>
		/// A locked button ignores this, because setButtonStatus only acts when its stage is
		/// unlocked.
		/// </summary>
		public override void setStagesButtonEnabledStatus(bool isEnabled) {
			foreach ( UnicornSlotsLobbyMachineButton button in machineButtons ) {
				button.setButtonStatus(isEnabled);
			}
		}

		public override void runStageEnterAnimationSequence( Action onCompletion ) {
			_inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);

		}

		// Sequence of transition on the lobby - when user go back to lobby from a theme
		public override void runStageExitAnimationSequence( Action onCompletion ) {
			_inOutAnimationController.RunStageExitAnimationSequence(onCompletion);

		}

		public override void setLevelProgress( int level, long progress ) {
			// The arguments are passed to setScore in the order progress, level.
			guiLevelComponent.setScore( progress, level );
		}

		public override void setLevel( int level ) {
			guiLevelComponent.setLevel(level);
		}

		public override void setStageLockState(string stageName, bool isLocked) {
			// A stage name with no buttons in the map is ignored. The same rule applies in the
			// other per-stage methods below.
			if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.updateLockState(isLocked);
				}
			}
		}

		public override void setCollectState( bool canCollect, string collectTimeString ) {
			collectButton.Display( canCollect, collectTimeString );
			collectButton.setEnabled( canCollect );
		}

		public override void setCoinStoreCollectState( bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore ) {

		}

		public override void disableCoinStoreCollectIndication() {
		}

		public override void setBalance( long balance ) {
			// Uses a 1 second count-up by default.
			guiBalanceComponent.setBalance( balance, 1f );
		}

		public override void setBalanceImmediate( long balance ) {
			guiBalanceComponent.setImmediate( balance );
		}

		public override void setBalance( long balance, float duration ) {
			guiBalanceComponent.setBalance( balance, duration );
		}

		/// <summary>
		/// Chains 15 coin flights from the collect button to the balance text. Each flight lasts
		/// 1.5 / 15 = 0.1 s and is followed by a gap of (1.35 / 15) * 0.5 = 0.045 s, so the chain
		/// runs 15 * 0.145 = 2.175 s.
		/// </summary>
		public override void shootCoinsAnimation() {
			if ( coinToShootPrefab != null ) {
				const int numOfCoins = 15;
				const float duration = 1.5f;
				const float dto = duration * 0.9f;
				float deltaTimeBetweenCoinsInitialize = duration / numOfCoins;
				float deltaTimeBetweenPartCoinInitialize = (dto / numOfCoins) * 0.5f;

				GoTweenChain chain = new GoTweenChain();
				for ( int i = 0; i < numOfCoins; i++ ) {
					chain.append(getShootingCoinTween(collectButton.transform.position, balanceText.transform.position, deltaTimeBetweenCoinsInitialize, coinToShootPrefab));
					chain.appendDelay(deltaTimeBetweenPartCoinInitialize);
				}
				chain.play();
			}
		}

		public override void shootCoinsAnimationFromPosition( Vector3 shootingSourcePosition ) {
			// The start is moved one unit along -z. The target takes the balance text's x and y
			// with that same z, so the coins fly at one depth.
			Vector3 coinFrom = shootingSourcePosition - new Vector3( 0, 0, 1 );
			Vector3 coinToo = new Vector3( balanceText.transform.position.x, balanceText.transform.position.y, coinFrom.z );

			Tools.ShootCoinsAt( coinFrom, coinToo, 1f, 7, this );
		}

		/// <summary>
		/// Creates the coin at once but keeps it hidden until its tween begins, so coins waiting in
		/// the chain are not shown at the source. When the flight ends, the coin plays the hit
		/// sound and is destroyed.
		/// </summary>
		private GoTween getShootingCoinTween( Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab ) {
			GameObject coin = (GameObject)UnityEngine.Object.Instantiate(prefab);
			coin.SetActive(false);
			coin.transform.position = fromPosition;
			GoTween tween = coin.transform.positionTo(duration, toPosition);
			tween.setOnBeginHandler((t) => {
				coin.SetActive(true);
			});
			tween.setOnCompleteHandler((t) => {
				SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
				UnityEngine.Object.DestroyImmediate(coin.gameObject);
			});
			return tween;
		}

		public override void setStageDownloadProgress( string stageName, float progress ) {
			if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.setStageDownloadProgress(progress);
				}
			}
		}

		public override void onStageDownloadCompleted( string stageName, bool downloadSucceeded, string resultString ) {
			// On failure the buttons are told only after the popup closes. On success they are
			// told at once.
			if ( !downloadSucceeded ) {
				ShowDownloadFailedPopup(() => {
					if(machineButtonsDictionary.ContainsKey(stageName)) {
						foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
							button.onStageDownloadCompleted(downloadSucceeded, resultString);
						}
					}
				});
			}
			else {
				if(machineButtonsDictionary.ContainsKey(stageName)) {
					foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
						button.onStageDownloadCompleted(downloadSucceeded, resultString);
					}
				}
			}
		}

		public void HandleChapterDownloadCompletion( string stageName, bool downloadSucceeded, string resultString) {
			// On failure the lobby controls are re-enabled and a popup with no close action is
			// shown. Success does nothing here.
			if(!downloadSucceeded) {
				SetUIStatus(true);

				ShowDownloadFailedPopup(null);
			}
		}

		private void ShowDownloadFailedPopup( System.Action onClose ) {
			// The popup is parented to the lobby and moved 10 units along -z before being shown. A
			// null onClose is skipped when the popup closes.
			GameObject dialog  = GameObject.Instantiate(_downloadFailedPopupPrefab) as GameObject;
			dialog.transform.parent = gameObject.transform;
			
			Vector3 pos = dialog.transform.position;
			pos.z = pos.z - 10;
			dialog.transform.position = pos;
			
			IDownloadFailedPopup popup = dialog.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
			popup.Show(()=> {
				if(onClose != null)
					onClose();
			});
		}

		public override void runStageLaunchAnimationSequence( string stageName, Action onComplete ) {
			// Completes at once, with no animation.
			onComplete();
		}

		/// <summary>
		/// Has an empty body and never calls onComplete.
		/// </summary>
		public override void runStageLockedAnimationSequence( string stageName, System.Action onComplete ) {
		}

		public override void onStageDownloadStarted( string stageName ) {
			if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.onStageDownloadStarted();
				}
			}
		}

		/// <summary>
		/// Covers every mapped button, including the featured one once it is mapped. Locked buttons
		/// keep their state because setButtonStatus skips them.
		/// </summary>
		public override void SetUIStatus( bool enabled ) {
			Debug.Log("set ui status");
			coinsStoreButton.enabled = enabled;
			
			collectButton.setEnabled(enabled);
			
			settingsButton.enabled = enabled;
			
			moreGamesButton.enabled = enabled;
			
			foreach(List<UnicornSlotsLobbyMachineButton> list in machineButtonsDictionary.Values) {
				foreach(UnicornSlotsLobbyMachineButton buttonItem in list) {
					buttonItem.setButtonStatus(enabled);
				}
			}
		}

		public override void setStageDownloadStatus( string stageName, bool isDownloading ) {
			if(machineButtonsDictionary.ContainsKey(stageName)) {
				foreach (UnicornSlotsLobbyMachineButton button in machineButtonsDictionary[stageName]) {
					button.setStageDownloadStatus(isDownloading);
				}
			}
		}

		/// <summary>
		/// Returns true only if some button in the array found in Awake shows this stage.
		/// </summary>
		public override bool ShouldEnterStageAfterDownload(string stageName) {
			foreach(UnicornSlotsLobbyMachineButton button in machineButtons) {
				if(button.machineName == stageName) {
					return true;
				}
			}
			return false;
		}

		private void onMachineButtonPress(UnicornSlotsLobbyMachineButton machineButton) {
			OnMachinePress(machineButton.machineName);
		}

		private void onOpenStorePress() {
			OnOpenStore();
		}

		/// <summary>
		/// Wraps past the last page to page 0. For example, with 3 pages a move from page 2 goes to
		/// page 0. The index advances only when the slide ends.
		/// </summary>
		private void onNextPagePressed() {
			if(!m_isAnimated) {
				int nextPage;

				if(m_CurrnetPage < m_numOfPages - 1) {
					nextPage = m_CurrnetPage + 1;
				}	
				else {
					nextPage = 0;
				}

				m_isAnimated = true;

				m_Pages[nextPage].SetActive(true);

				// Places the next page 1200 units to the right of the current page, and
				// moveAnimation shifts the container 1200 units left to bring it into view.
				m_Pages[nextPage].transform.localPosition = new Vector3(m_Pages[m_CurrnetPage].transform.localPosition.x + 1200, 0, m_AllPages.transform.localPosition.z);

				moveAnimation(SwipeDirection.Left, () => {
					m_Pages[m_CurrnetPage].SetActive(false);

					if(m_CurrnetPage < m_numOfPages - 1) {
						m_CurrnetPage++;
					}	
					else {
						m_CurrnetPage = 0;
					}
					m_isAnimated = false;
				});
			}
			else {
				// Finishes the running slide first, then retries with the flag cleared.
				m_currentTween.complete();

				m_isAnimated = false;
				onNextPagePressed();
			}
		}
		
		/// <summary>
		/// Mirrors onNextPagePressed. Page 0 wraps to the last page, and the new page is placed
		/// 1200 units to the left.
		/// </summary>
		private void onPrevPagePressed() {
			if(!m_isAnimated) {
				int prevPage;

				if(m_CurrnetPage > 0) {
					prevPage = m_CurrnetPage - 1;
				}	
				else {
					prevPage = m_numOfPages - 1;
				}

				m_isAnimated = true;

				m_Pages[prevPage].SetActive(true);

				m_Pages[prevPage].transform.localPosition = new Vector3(m_Pages[m_CurrnetPage].transform.localPosition.x - 1200, 0, m_AllPages.transform.localPosition.z);

				moveAnimation(SwipeDirection.Right, () => {
					m_Pages[m_CurrnetPage].SetActive(false);

					if(m_CurrnetPage > 0) {
						m_CurrnetPage--;
					}	
					else {
						m_CurrnetPage = m_numOfPages - 1;
					}
					m_isAnimated = false;
				});
			}
			else {
				m_currentTween.complete();

				m_isAnimated = false;
				onPrevPagePressed();
			}
		}

		/// <summary>
		/// A right move shifts the container +1200 and a left move shifts it -1200, over
		/// SWIPE_ANIMATION_DURATION using the configured ease. The tween is stored so a later swipe
		/// can complete it.
		/// </summary>
		private void moveAnimation(SwipeDirection swipeDirection, Action onCompleteOut) {
			int sign;
			if(swipeDirection == SwipeDirection.Right) {
				sign = 1;
			}
			else {
				sign = -1;
			}

			Vector3 toPos = new Vector3(m_AllPages.transform.localPosition.x + sign * 1200, m_AllPages.transform.localPosition.y, m_AllPages.transform.localPosition.z);
			
			GoTween tween = m_AllPages.transform.localPositionTo(SWIPE_ANIMATION_DURATION, toPos);
			tween.easeType = m_SwipeEypeType;
			m_currentTween = tween;
			
			tween.play();
			
			tween.setOnCompleteHandler((t) => {
				onCompleteOut();
			});
		}

		private void loadPage(int pageNumber) {
			m_CurrnetPage = pageNumber;
		}

		/// <summary>
		/// Builds the lock caption from the parts that apply. For level 5 and balance 1000, it
		/// joins the localized level text, " AND ", and the formatted balance. With both values at
		/// 0, it returns an empty string.
		/// </summary>
		protected override string getLockedString( int requiredLevel, long requiredBalance ) {
			string levelText = string.Empty;
			string balanceText = string.Empty;
			string andText = string.Empty;
			if ( requiredLevel > 0 ) {
				levelText = string.Format( LocalizationManager.sharedManager.GetTextValue( "AT LEVEL {0}" ), string.Empty );
			}
			if ( requiredBalance > 0 ) {
				balanceText = Tools.getNumericFormatString( requiredBalance );
			}
			if ( requiredLevel > 0 && requiredBalance > 0 ) {
				andText = " AND ";
			}
			return string.Format( "{0}{1}{2}", levelText, andText, balanceText );
		}

		void Update () {	
		}

		void OnDestroy() {
			// Removes the button handlers that Start added.
			coinsStoreButton.OnClick -= onOpenStorePress;
			
			collectButton.OnCollectPress -= onCollectPress;
			
			settingsButton.OnClick -= onSettingsPress;
			
			moreGamesButton.OnClick -= onMoreGamesPress;

			if (fbConnectButtonObject != null) {
				tk2dUIItem fbConnectButton = fbConnectButtonObject.GetComponent<tk2dUIItem>();
				fbConnectButton.OnClick -= onFbConnectButtonPress;
			}
		}
	}
}
