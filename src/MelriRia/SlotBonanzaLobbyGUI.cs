/*
 * Runs a paged slot-machine lobby. Awake connects the balance and level text to their helper
 * components, then reuses a scene object named LobbyPersistentData, or creates one, to read the
 * saved page index, and builds that page. Each page change goes through LoadPage. It builds a new
 * page of machine buttons, slides it in while the old page slides out, and refills
 * machineButtonsDictionary from the new page's buttons. Lock states and running downloads are kept
 * in lockDictionary and currentlyDownloadingStages for every stage, whatever page is shown. That
 * way, events for stages that are off-screen are stored and applied again when their page loads.
 * The overrides pass balance, level, collect and download events from the base lobby on to the
 * helper components and the buttons.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

namespace MelriRia
{
	public class SlotBonanzaLobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem openStoreButton;
		public PageIndicator pageIndicator;
		public GameObject balanceTextObject;
		private ITextComponent balanceText;
		/// <summary>
		/// Slot positions indexed by menu slot number. A page uses one slot per one-block machine
		/// and two per tall machine, so the list needs an entry for every slot a page reaches.
		/// </summary>
		public List<Vector3> menuItemsPositions;
		private GUI.GUIBalanceComponent guiBalanceComponent;
		public GameObject levelLabelObject;
		private ITextComponent levelLabel;
		public tk2dUIProgressBar levelProgress;
		public GameObject levelProgressLabelObject;
		private ITextComponent levelProgressLabel;
		private GUI.GUILevelComponent guiLevelComponent;
		public SlotBonanzaLobbyCollectButton collectButton;
		public tk2dUIItem settingsButton;

		public GameObject currentPage;
		
		public GameObject _machineLockedPopupPrefab;
		public GameObject _downloadFailedPopupPrefab;

		private SlotBonanzaLobbyPersistentData _persistentData;

		/// <summary>
		/// GeneratePage overwrites this with the machine count of the page it builds.
		/// </summary>
		public int machinesPerPage = 6;
		/// <summary>
		/// Holds only the buttons of the current page, keyed by machine name, and is rebuilt by
		/// each LoadPage. Events for stages missing here are skipped or only recorded.
		/// </summary>
		private Dictionary<string, SlotBonanzaLobbyMachineButton> machineButtonsDictionary  = new Dictionary<string, SlotBonanzaLobbyMachineButton>();

		public GameObject rightArrow;
		public GameObject leftArrow;
		public GameObject themeButtonPrefab;
		private Vector3 screenCenter;
		private Vector3 screenSize;
		private Vector3 pageRestPosition;
		private int currentPageIndex;
		private int level;
		private long balance;
		/// <summary>
		/// Banner sprites cached by machine tag, so pages built again reuse images that were
		/// already loaded.
		/// </summary>
		private Dictionary<string, Sprite> machineImages;
		
		//Positioning
		private float bigMenuItemYPosition = 412f;
		/// <summary>
		/// Added to both ends of the coin animation in shootCoinsAnimation, moving them 10 units
		/// toward negative z.
		/// </summary>
		private Vector3 zOrderForCoinShooting = new Vector3(0f, 0f, -10f);
		/// <summary>
		/// Stages that have started downloading and not yet finished. LoadPage reads it to restore
		/// the download display on buttons that come back into view.
		/// </summary>
		private List<string> currentlyDownloadingStages = new List<string>();
		/// <summary>
		/// Last lock state reported for each stage. Stages never reported are treated as locked
		/// when a page is built.
		/// </summary>
		private Dictionary<string, bool> lockDictionary = new Dictionary<string, bool>();
	
		void Awake()
		{
			machineImages = new Dictionary<string, Sprite>();
			balanceText = (ITextComponent)balanceTextObject.GetComponent(typeof(ITextComponent));
			levelLabel = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
			levelProgressLabel =(ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
			guiBalanceComponent = GUI.GUIBalanceComponent.Create(balanceText, this.gameObject);
			guiLevelComponent = new GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

			var lobbyConfigObject = GameObject.Find("LobbyPersistentData");
			if( lobbyConfigObject == null)
			{
				lobbyConfigObject = new GameObject("LobbyPersistentData");
				lobbyConfigObject.AddComponent<SlotBonanzaLobbyPersistentData>();
			}

			// The indicator is sized to the last page index from SlotBonanzaLobbyConstants.
			pageIndicator.init(SlotBonanzaLobbyConstants.GetLastPage());
			
			_persistentData = lobbyConfigObject.GetComponent<SlotBonanzaLobbyPersistentData>();
			// Because currentPageIndex equals the index passed to LoadPage here, the direction is
			// None. The page from the scene is tweened to the origin and destroyed, and the new
			// page tweens to the rest position without sliding in from the side.
			currentPageIndex = _persistentData.m_currentPage;
			// Must be read before LoadPage replaces currentPage. Every later page tweens to this
			// position.
			pageRestPosition = currentPage.transform.position;
			// LoadPage uses screenSize for off-screen offsets, so this has to run before the first
			// LoadPage.
			InitPositioningVariables ();
			LoadPage (currentPageIndex);
		}

		void Start ()
		{
			openStoreButton.OnClick += onOpenStorePress;
			collectButton.OnCollectPress += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
			rightArrow.GetComponent<tk2dUIItem> ().OnClick += OnRight;
			leftArrow.GetComponent<tk2dUIItem> ().OnClick += OnLeft;
			BlinkArrows ();
		}

		public override void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBConnect, Action<long> onDailyBonusWin)
		{
			// Loads the prefab under the given request tag and hands the player and this lobby to
			// the BonanzaDailyBonus component.
			GameObject dailyBonusPrefab = ResourceManager.sharedManager.LoadPrefab("DailyBonusScreen", resourceRequestTag);
			var go = (GameObject)GameObject.Instantiate(dailyBonusPrefab);
			
			BonanzaDailyBonus dailyBonus = go.GetComponent<BonanzaDailyBonus>();
			dailyBonus.Construct(player, this);
		}

		private void OnRight ()
		{
			// LoadPage wraps an index past the last page to the first one.
			LoadPage (currentPageIndex + 1);
		}

		private void OnLeft ()
		{
			LoadPage (currentPageIndex - 1);
		}

		private void InitPositioningVariables ()
		{
			// Both values are world points. screenSize is the world position of the top-right
			// screen corner, not a width, and LoadPage uses its x as the off-screen offset.
			screenCenter = Camera.main.ScreenToWorldPoint (new Vector3 (UnityEngine.Screen.width/2,  UnityEngine.Screen.height/2, 0));
			screenSize = Camera.main.ScreenToWorldPoint (new Vector3 (UnityEngine.Screen.width, UnityEngine.Screen.height, 0));
		}

		private void LoadPage (int index)
		{
			// The direction is chosen before wrapping, so moving from the last page to the first
			// still slides as Right. For example, with last page 3 and index 4, the direction is
			// Right and the index becomes the first page.
			SwipeDirection animationDirection = SwipeDirection.None;
			if (index < currentPageIndex){
				animationDirection = SwipeDirection.Left;
			}else if (index > currentPageIndex){
				animationDirection = SwipeDirection.Right;
			}

			if (index < SlotBonanzaLobbyConstants.GetFirstPage()) {
				index = SlotBonanzaLobbyConstants.GetLastPage();
			}
			else if (index > SlotBonanzaLobbyConstants.GetLastPage()) {
				index = SlotBonanzaLobbyConstants.GetFirstPage();
			}
			// Saved so that the next Awake reopens this page.
			_persistentData.m_currentPage = index;

			GameObject page = GeneratePage (index);
			page.transform.parent = transform;

			Vector3 animationTarget = Vector3.zero;
			// Right starts the new page at +screenSize.x and sends the old page to -screenSize.x.
			// Left mirrors this. With None, the new page stays where GeneratePage created it and
			// the old page tweens to the origin.
			if (animationDirection == SwipeDirection.Right) {
				animationTarget = new Vector3 (-screenSize.x, 0, 0);
				page.transform.position = new Vector3 (screenSize.x, 0, 0);
			} else if (animationDirection == SwipeDirection.Left) {
				animationTarget = new Vector3 (screenSize.x, 0, 0);
				page.transform.position = new Vector3 (-screenSize.x, 0, 0);
			}
			// The outgoing page slides off and is destroyed when its tween ends. The new page
			// tweens to the resting position of the first page.
			GoTween anim = currentPage.transform.positionTo (.25f, animationTarget);
			// The tween target is the outgoing page's transform, so its whole GameObject is
			// destroyed once it finishes moving.
			anim.setOnCompleteHandler ((t) => {	
				GoTween o = (GoTween)t;
				var go = (Transform)o.target;
				DestroyImmediate (go.gameObject);
			});
			anim.play ();

			GoTween animation = page.transform.positionTo (.25f, pageRestPosition);
			animation.play ();

			currentPage = page;

			// Emptied first, so buttons of the destroyed page no longer receive stage events.
			machineButtonsDictionary.Clear();
			SlotBonanzaLobbyMachineButton[] buttons = currentPage.GetComponentsInChildren<SlotBonanzaLobbyMachineButton> ();
			for( int i=0; i<buttons.Length; i++)
			{
				SlotBonanzaLobbyMachineButton btn = buttons[i];
				String machineTag = btn.machineName;

				// Placeholder tiles named "comming" lose their click sound and are never
				// registered. They get no press handler, requirements, lock state or download
				// state.
				if (machineTag == "comming")
				{
					var soundObject = btn.GetComponent<tk2dUISoundItem>();
					soundObject.enabled = false;
					continue;
				}

				// Dictionary.Add throws if two buttons on one page share a machine name.
				machineButtonsDictionary.Add(machineTag, btn);
				btn.onMachinePress += (name) => {
					OnMachinePress(name);
				};

				btn.onMachineLockedNotify = MachineLockedDisplayPopup;
				// Must come before updateLockState below, because updateLockState does nothing
				// until requirements have been set.
				btn.init(GameConfig.data.getStageRequirements(machineTag));
			}
			
			foreach (var btn in machineButtonsDictionary.Values) {
				// Stages with no recorded state are shown locked.
				bool isLocked = true;
				if (this.lockDictionary.ContainsKey(btn.machineName)) {
					isLocked = this.lockDictionary[btn.machineName];
				}
				
				btn.updateLockState(isLocked);
			}

			//Set Stage download status
			foreach (var stage in GameConfig.data.STAGES_REQUIREMENTS)
			{
				String stageName = stage.stageName;

				bool isDownloading = currentlyDownloadingStages.Contains(stageName);
				this.setStageDownloadStatus(stageName, isDownloading);
				
				// The download group is also switched on directly for stages still downloading on
				// this page.
				if (isDownloading && machineButtonsDictionary.ContainsKey(stageName)) {
					machineButtonsDictionary[stageName].GetComponent<SlotBonanzaLobbyStageDownloadProgress>()._stageDownloadGroup.SetActive(true);
				}
			}
			
			// Updated last, because the direction check at the top compared the new index with the
			// previous value.
			currentPageIndex = index;
			pageIndicator.moveToPage(currentPageIndex);
		}

		/// <summary>
		/// Given to buttons whose image was not cached. It stores the sprite they load so later
		/// pages reuse it.
		/// </summary>
		void UpdateMachineImage (string machineTag, Sprite machineImage){
			machineImages [machineTag] = machineImage;
		}		
		
		private void MachineLockedDisplayPopup(MelriRia.StageRequirements stageRequirment)
		{
			var go = (GameObject)GameObject.Instantiate(this._machineLockedPopupPrefab);
			var popUp = go.GetComponent<LockedMachinePopup>();
			popUp.configure(stageRequirment);
		}
		
		/// <summary>
		/// menuIndex counts slots, not machines. For machines [one, two, one], the positions come
		/// from slots 0, 1 (the tall block also uses slot 2) and 3.
		/// </summary>
		private GameObject GeneratePage (int index)
		{	
			GameObject page = new GameObject ("Page");
			ArrayList machinePage = SlotBonanzaLobbyConstants.GetMachinesForPage (index);
			machinesPerPage = machinePage.Count;
			int menuIndex = 0;
			for (int i = 0; i < machinesPerPage; i ++)
			{
				SlotBonanzaMachineData machineData = (SlotBonanzaMachineData)machinePage [i];
				GameObject themeButton = (GameObject)GameObject.Instantiate(themeButtonPrefab);
				themeButton.transform.parent = page.transform;
				SlotBonanzaLobbyMachineButton themeButtonScript = themeButton.GetComponent<SlotBonanzaLobbyMachineButton>();
				// A cached sprite is put on the machine data before SetMachineData, so the button
				// uses it. Otherwise the button gets the callback that fills the cache.
				if (machineImages.ContainsKey (machineData.GetMachineTag ()))
				{
					machineData.SetMachineImage(machineImages[machineData.GetMachineTag()]);
				}
				else
				{
					themeButtonScript.updatedMachineImage = UpdateMachineImage;
				}
				themeButtonScript.SetMachineData(machineData);
				
				if (machineData.GetBlockSize() == SlotBonanzaMachineBlockSize.BlockSizeOne)
				{
					themeButton.transform.position = this.getMenuItemPositionAtIndex(menuIndex);
					menuIndex++;
				}
				else if (machineData.GetBlockSize() == SlotBonanzaMachineBlockSize.BlockSizeTwo)
				{
					themeButton.transform.position = this.getMenuItemPositionAtIndex(menuIndex);
					
					//make tall block
					themeButton.transform.position = new Vector3(themeButton.transform.position.x, bigMenuItemYPosition, themeButton.transform.position.z);
					BoxCollider touchArea = themeButton.GetComponent<BoxCollider>();
					float ySize = 0;
					var theme = themeButtonScript.GetComponentInChildren<tk2dSprite>();
					// Without a tk2dSprite child, the collider height is the half-height (extents)
					// of machineImage. With one, it is the sprite's full height (extents times 2).
					if (theme == null)
					{
						ySize = themeButtonScript.machineImage.bounds.extents.y;
					}
					else
					{
						ySize = theme.GetBounds().extents.y * 2;
					}
					touchArea.size = new Vector3(touchArea.size.x, ySize, touchArea.size.z);
					// Called with the tall block's own first slot, before menuIndex moves past
					// both of its slots.
					positionAfterDownloadButton(themeButton, menuIndex); 
					menuIndex =  menuIndex + 2;
				}
			}	
			return page;
		}


		/// <summary>
		/// Moves the "playButton" child down by its vertical distance from the given slot. Example:
		/// at y 100 with slot y 40 it moves to 40; at y 100 with slot y 160 it also moves to 40,
		/// because the distance is taken as an absolute value.
		/// </summary>
		private void positionAfterDownloadButton(GameObject machineButton, int nextItemIndex)
		{
			Vector3 v = machineButton.transform.Find("playButton").transform.position;
			v.y -= Math.Abs(v.y -  this.getMenuItemPositionAtIndex(nextItemIndex).y);
			machineButton.transform.Find("playButton").transform.position = v;
		}

		/// <summary>
		/// No bounds check: an index past the end of menuItemsPositions throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Vector3 getMenuItemPositionAtIndex(int index)
		{
			return this.menuItemsPositions[index];
		}

		public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
		{}
		
		/// <summary>
		/// Records the state for every stage so later pages can apply it, and updates the button at
		/// once only if it is on the current page.
		/// </summary>
		public override void setStageLockState(String stageName, bool isLocked)
		{
			if (!lockDictionary.ContainsKey(stageName)) {
				this.lockDictionary.Add(stageName, isLocked);
			} else {
				this.lockDictionary[stageName] = isLocked;
			}

			if (machineButtonsDictionary.ContainsKey(stageName)) {
				machineButtonsDictionary[stageName].updateLockState(isLocked);
			}
		}

		/// <summary>
		/// Sets the start color at once and returns a tween that has not been played, for the
		/// caller to append to a chain.
		/// </summary>
		private GoTween TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
		{
			sprite.color = from;
			
			ColorTweenProperty prop = new ColorTweenProperty("color", to, false );
			GoTweenConfig colorTweenConfig = new GoTweenConfig();
			colorTweenConfig.addTweenProperty( prop );
			
			GoTween tween = new GoTween(sprite, duration, colorTweenConfig, (t)=>{});
			
			return tween;
		}

		private void BlinkArrows ()
		{
			GoTweenChain rightChain = new GoTweenChain ();
			GoTweenChain leftChain = new GoTweenChain ();
			// Six pulses to 1.3 times scale and back, at 0.7 s per step: 8.4 s per arrow.
			for (int j=0; j<6; j++) {
				rightChain.append (rightArrow.transform.scaleTo (.7f, 1.3f * Vector2.one));
				rightChain.append (rightArrow.transform.scaleTo (.7f, Vector2.one));

				leftChain.append (leftArrow.transform.scaleTo (.7f, 1.3f * Vector2.one));
				leftChain.append (leftArrow.transform.scaleTo (.7f, Vector2.one));
			}

			leftChain.play ();
			rightChain.play ();
			
			GoTweenChain rightTextChain = new GoTweenChain();
			GoTweenChain leftTextChain = new GoTweenChain();
			// Three fade cycles between white and fully transparent, at 1.4 s per cycle: 4.2 s.
			// The transparent color comes from the right arrow's color and is used for both
			// arrows.
			for(int i = 0; i < 3; i++)
			{
				tk2dSprite right = rightArrow.GetComponentInChildren<tk2dSprite>();
				tk2dSprite left = leftArrow.GetComponentInChildren<tk2dSprite>();
				Color semiTrans = right.color;
				semiTrans.a = 0.0f;
				Color fullTrans = Color.white;
				rightTextChain.append(TweenSpriteColor(right, fullTrans, semiTrans, .7f));
				rightTextChain.append(TweenSpriteColor(right, semiTrans, fullTrans, .7f));
				leftTextChain.append(TweenSpriteColor(left, fullTrans, semiTrans, .7f));
				leftTextChain.append(TweenSpriteColor(left, semiTrans, fullTrans, .7f));
			}
			
			rightTextChain.play();
			leftTextChain.play();
		}

		private void onCollectPress()
		{ 
			OnCollectPress();
		}
		
		private void onSettingsPress()
		{
			OnSettingsPress();	
		}
		
		private void onMoreGamesPress()
		{
			OnMoreGamesPress();
		}
		
		public override void setLevelProgress(int level, long progress)
		{
			// The helper takes progress first, then level.
			guiLevelComponent.setScore(progress, level);
		}
		
		public override void setLevel(int level){
			guiLevelComponent.setLevel(level);
			this.level = level;
		}

		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			collectButton.Display(canCollect, collectTimeString);
			collectButton.setEnabled(canCollect);
		}
		
		public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore) {}

		public override void disableCoinStoreCollectIndication() {}		
		
		public override void setBalance(long balance)
		{
			guiBalanceComponent.setBalance(balance);
			// Each setBalance variant also caches the target value in the balance field.
			this.balance = balance;
		}

		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate(balance);
			this.balance = balance;
		}
		
		public override void setBalance(long balance, float duration)
		{
			guiBalanceComponent.setBalance(balance, duration);
			this.balance = balance;
		}
		
		public override void shootCoinsAnimation()
		{
			Tools.ShootCoinsAt(collectButton.transform.position + zOrderForCoinShooting, balanceText.transform.position + zOrderForCoinShooting, 2, 20, this);
		}

		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
		{
			// The start point moves one unit toward negative z, and the target takes the balance
			// text's x and y at that same z.
			Vector3 sourceShootPosition = shootingSourcePosition - new Vector3(0,0,1);
			Vector3 targetShootPosition = new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, sourceShootPosition.z);
			Tools.ShootCoinsAt(sourceShootPosition, targetShootPosition, 1, 7, this);
		}
		
		/// <summary>
		/// A progress report also marks the stage as downloading, even when it is off-page, so
		/// LoadPage can restore its display later.
		/// </summary>
		public override void setStageDownloadProgress(String stageName, float progress) {
			if (!currentlyDownloadingStages.Contains(stageName)) {
				currentlyDownloadingStages.Add(stageName);
			}
			
			if (!machineButtonsDictionary.ContainsKey(stageName)) {
				return;
			}
			
			machineButtonsDictionary[stageName].setStageDownloadProgress(progress);
		}

		public override void onStageDownloadCompleted (string stageName, bool downloadSucceeded, string resultString)
		{
			if (currentlyDownloadingStages.Contains(stageName)) {
				currentlyDownloadingStages.Remove(stageName);
			}

			// On failure the UI is disabled and a popup is made a child of the lobby, shifted 5
			// units toward negative z. The button is told about the result only when OK is
			// pressed. The check at that moment uses whichever page is showing then.
			if (!downloadSucceeded)
			{			
				this.SetUIStatus(false);
				
				var go = (GameObject)GameObject.Instantiate(this._downloadFailedPopupPrefab);
				go.transform.parent = this.transform;
				Vector3 scale = go.transform.position;
				scale.z -= 5;
				go.transform.position = scale;

				LobbyDownloadFailedPopup popUpScript = go.GetComponent<LobbyDownloadFailedPopup>();
				Action okAction = () => {
					this.SetUIStatus(true);
			
					if (machineButtonsDictionary.ContainsKey(stageName)) {
						machineButtonsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
					}
				};
				
				popUpScript.Show(okAction);
			}
			else if (machineButtonsDictionary.ContainsKey(stageName))
			{
				machineButtonsDictionary[stageName].onStageDownloadCompleted(downloadSucceeded, resultString);
			}
		}
		
		public override void runStageLaunchAnimationSequence(String stageName, Action onComplete)
		{
			// Finishes the launch sequence at once, with no animation.
			onComplete();
		}
		
		public override void runStageLockedAnimationSequence(String stageName, Action onComplete)
		{
		}

		public override void onStageDownloadStarted (string stageName)
		{
			if (!currentlyDownloadingStages.Contains(stageName)) {
				currentlyDownloadingStages.Add(stageName);
			}
			// Only a stage on the current page is told. This overload starts the download sequence.
			if (machineButtonsDictionary.ContainsKey(stageName)) {
				machineButtonsDictionary[stageName].onStageDownloadCompleted();
			}
		}

		public override void SetUIStatus (bool enabled)
		{
		}

		/// <summary>
		/// Passes the status only to a button on the current page.
		/// </summary>
		public override void setStageDownloadStatus(String stageName, bool isDownloading) {
			if (!machineButtonsDictionary.ContainsKey(stageName)) {
				return;
			}
			machineButtonsDictionary[stageName].setStageDownloadStatus(isDownloading);
		}
		
		void onMachineButtonPress(String machineName)
		{
			OnMachinePress(machineName);
		}		
		
		void onOpenStorePress()
		{
			OnOpenStore();
		}

		/// <summary>
		/// Returns the first configured requirements whose stageName matches. If none matches, it
		/// logs an error and returns null.
		/// </summary>
		StageRequirements getRequirementsForStage(String stageName)
		{
			foreach (var requirements in GameConfig.data.STAGES_REQUIREMENTS)
			{
				if (requirements.stageName.Equals(stageName))
				{
					return requirements;
				}
			}

			LogManager.instance.LogError(string.Format("Could not find {0} in transfarableStages", stageName));

			return null;
		}

		void Update ()
		{
		}
	}
}
