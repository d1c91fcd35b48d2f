using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Video poker lobby GU.
	/// </summary>
	public class VideoPokerLobbyGUI : AbstractLobbyGUI
	{
		#region consntant definitions

		const float distanceBetweenButtons = 30; // distance between floating buttons

		#endregion

		#region public members

		public tk2dUIItem					openStoreButtonLobby; 					// Open store button in lobby
		public tk2dUIItem					openStoreButtonTopBar; 					// Open store button in top bar
		public GameObject					balanceTextObject;						// Game object which hosts the balance text
		public tk2dUIProgressBar			levelProgress;							// Level progress progress bar
		public GameObject					levelLabelObject;						// Level label game object
		public GameObject					levelProgressLabelObject;				// Level progress label game object
		public VideoPokerLobbyCollectButton	collectButton;							// Collect button
		public tk2dUIItem					settingsButton;							// Settings button
		public tk2dUIItem					moreGamesButton;						// More games button
		public SpriteRenderer				moreGamesSprite;                        // More games sprite
		public GameObject					VideoPokerLobbyMachineButtonsHost;		// Game object that hosts the nested VideoPokerLobbyMachine prefabs
		public GameObject					coinToShootPrefab; 						// Coin prefab which flies from cards to export result

		#endregion

		#region private members

		TextMeshPro								balanceText;			// Balance text
		MelriRia.GUI.GUIBalanceComponent	guiBalanceComponent;	// Balance component
		ITextComponent							levelLabel;				// Level label
		ITextComponent							levelProgressLabel;		// Level progress label
		MelriRia.GUI.GUILevelComponent		guiLevelComponent;		// Level component

		tk2dSpriteCollectionData		themeCollection;	// Current theme's sprite collection
		ILobbyInOutAnimationController 	_inOutAnimationController; 
		PandaSlotsLobbyPersistentData	_persistentData;

		// Video poker machine buttons array
		VideoPokerLobbyMachineButton[]	machineButtons;

		/// <summary>
		/// true when tweening between machines in wheel
		/// </summary>
		bool	m_isAnimated		= false;
		
		/// <summary>
		/// true if user is touching the screen
		/// </summary>
		bool	m_isTouchingScreen	= false;

		// Current tween;
		GoTween m_currentTween;

		// Balance tween
		GoTween m_balanceTween;

		// Dictionaries keyed by machine name that maps each array of matching machine buttons
		Dictionary<string,List<VideoPokerLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<VideoPokerLobbyMachineButton>>();

		// Balance diplayed
		long	m_displayedBalance;

		#endregion

		#region public properties

		/// <summary>
		/// The setter is what the balance tween drives by name, so each step of the count-up
		/// rewrites the text; renaming it would break the tween.
		/// </summary>
		public long balance
		{
			get 
			{
				return m_displayedBalance;
			}
			set 
			{
				m_displayedBalance = value;
				balanceText.text   = Tools.getNumericFormatString(value);
			}
		}

        public AudioClip lobbyMusic;

		#endregion

		#region protected methods

		// Unity API

		void Awake ()
		{
			_inOutAnimationController = (ILobbyInOutAnimationController)GetComponent(typeof(ILobbyInOutAnimationController));
			balanceText = balanceTextObject.GetComponent<TextMeshPro>();
			
			levelProgressLabel  = (ITextComponent)levelProgressLabelObject.GetComponent(typeof(ITextComponent));
			levelLabel          = (ITextComponent)levelLabelObject.GetComponent(typeof(ITextComponent));
			
			guiBalanceComponent = MelriRia.GUI.GUIBalanceComponent.Create(balanceText,gameObject);
			guiLevelComponent   = new MelriRia.GUI.GUILevelComponent(levelProgress,levelLabel, levelProgressLabel);

			// Initiate a persistent data of the video poker lobby
			GameObject persistentDataGameObject = GameObject.Find("LobbyPersistentData");
			// The persistent data object is found by name and made once if absent, so every lobby
			// load shares the same instance.
			if (persistentDataGameObject == null)
			{
				persistentDataGameObject = new GameObject("LobbyPersistentData");
				persistentDataGameObject.AddComponent<PandaSlotsLobbyPersistentData>();
			}

			// Get the persistent data class
			_persistentData = persistentDataGameObject.GetComponent<PandaSlotsLobbyPersistentData>();
    
			// Get machine buttons
			machineButtons  = VideoPokerLobbyMachineButtonsHost.GetComponentsInChildren<VideoPokerLobbyMachineButton>();

			// Build a dictionary of machine name to machine buttons
			foreach (VideoPokerLobbyMachineButton machineButton in machineButtons)
			{
				string machineName = machineButton.machineName;
				if (!machineButtonsDictionary.ContainsKey(machineName))
				{
					machineButtonsDictionary.Add(machineName,new List<VideoPokerLobbyMachineButton>());
				}

				machineButtonsDictionary[machineName].Add(machineButton);
			}

			// Add press callback
			foreach (List<VideoPokerLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
			{
				VideoPokerLobbyMachineButton machineButton;

				// The loop variable is declared outside the loop, so every lambda captures the
				// same variable and sees its last value, the list's first button; the buttons
				// share a name, so the name passed on is the same.
				for (int i = machineButtonList.Count - 1; i >= 0; --i)
				{
					machineButton = machineButtonList[i];
					// The string argument passed by the button is ignored; the name is read again
					// from the captured button.
					machineButton.onMachinePress = (string name) => onMachineButtonPress(machineButton);
				}
			}
		}

        void Start()
        {
            openStoreButtonLobby.OnClick += onOpenStorePressLobbyButton;
            openStoreButtonTopBar.OnClick += onOpenStorePressTopBar;

            collectButton.OnCollectPress += onCollectPress;

            settingsButton.OnClick += onSettingsPress;

            moreGamesButton.OnClick += onMoreGamesPress;

            if (lobbyMusic != null)
            {
                SoundManager.sharedManager().crossInBackgroundMusic(lobbyMusic);
            }
        }

		#endregion

		#region public overrides (AbstractLobbyGUI)

		public override void setFeaturedMachineByName(string machineName, Action onComplete)
		{
			return;
		}

		/// <summary>
		/// Override to set the facebook connect incentive
		/// </summary>
		/// <param name="isActive">true to make the facebook connect incentive visible</param>
		public override void SetActiveFacebookConnectIncenative(bool isActive)
		{
			// Not supported.
		}

		// Call backs

		void onCollectPress()
		{
			OnCollectPress();
		}

		/// <summary>
		/// Raises the setings press event.
		/// </summary>
		void onSettingsPress()
		{
			OnSettingsPress();
		}

		/// <summary>
		/// Raises the more games press event.
		/// </summary>
		void onMoreGamesPress()
		{
			OnMoreGamesPress();
		}

        public override void setStagesRequirements(List<StageRequirements> listOfRequirements)
        {
            foreach (VideoPokerLobbyMachineButton machineButton in machineButtons)
            {
                string stageName = machineButton.machineName;
                // Buttons with no matching requirement entry are left untouched.
                StageRequirements sr = listOfRequirements.Find((StageRequirements requirements) => requirements.stageName == stageName);

                if (sr != null)
                {
                    string lockedString = getLockedString(sr.requiredLevel, sr.requiredBalance);
                    machineButton.init(lockedString);
                }
            }
            return;
            
        }

		/// <summary>
		/// Override to start intro animation
		/// </summary>
		public override void runStageEnterAnimationSequence(Action onCompletion)
		{
			// Run stage entrance animation
			_inOutAnimationController.RunStageEnterAnimationSequence(onCompletion);
		}

		/// <summary>
		/// Override to start outro animation
		/// </summary>
		public override void runStageExitAnimationSequence(Action onCompletion)
		{
			_inOutAnimationController.RunStageExitAnimationSequence(onCompletion);
		}

		/// <summary>
		/// Sets the level progress.
		/// </summary>
		/// <param name='level'>
		/// Level to update.
		/// </param>
		/// <param name='progress'>
		/// Progress to update.
		/// </param>
		public override void setLevelProgress(int level, long progress)
		{
			guiLevelComponent.setScore(progress,level);
		}

		/// <summary>
		/// Sets the level.
		/// </summary>
		/// <param name="level">Level.</param>
		public override void setLevel(int level)
		{
			guiLevelComponent.setLevel(level);
		}

        /// <summary>
        /// Sets the stage lock state
        /// </summary>
        public override void setStageLockState(string stageName, bool isLocked)
        {
        }

        /// <summary>
		/// Sets collect button activation state
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> can collect state.</param>
		/// <param name="collectTimeString">Collect time string.</param>
		public override void setCollectState(bool canCollect, string collectTimeString)
		{
			// call collect button
			collectButton.Display(canCollect, collectTimeString);
			// The button shows its state and takes presses only while collecting is possible.
			collectButton.setEnabled(canCollect);
		}

		/// <summary>
		/// Sets the coin store collect state.
		/// </summary>
		/// <param name="canCollect">If set to <c>true</c> can collect.</param>
		/// <param name="collectTimeString">Collect time string.</param>
		public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore)
		{
		}

		/// <summary>
		/// Disables the coin store collect indication.
		/// </summary>
		public override void disableCoinStoreCollectIndication()
		{
		}

		/// <summary>
		/// Sets the balance.
		/// </summary>
		/// <param name="balance">Balance to set.</param>
		public override void setBalance(long balance)
		{
			// Default count-up length is 1.2 seconds.
			setBalance(balance,1.2f);
		}

		/// <summary>
		/// Override to set the balance 
		/// Not considering Animation
		/// </summary>
		/// <param name="balance">Balance to set</param>
		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate(balance);
		}

		/// <summary>
		/// Sets the balance.
		/// </summary>
		/// <param name="balance">Balance to set.</param>
		/// <param name="duration">Animation duration until balance set is done</param>
		public override void setBalance(long balance, float duration)
		{
			// Stops a count-up still running so two tweens never write the balance at once.
			Go.killAllTweensWithTarget(this);

			// Only update if balance is larger than the displayed one.
			// If balance is lower, that means that the collect amount is already present
			// in the balance, and by setting it in here we will override the balance value
			// which will result in an incorrect update state
			if (balance <= m_displayedBalance)
			{
				this.balance = balance;
			}
			else
			{
				// Create tween config
				GoTweenConfig config = new GoTweenConfig();
				// The tween property is looked up by the name "balance", so it must match the
				// property above.
				LongTweenProperty longTweenProperty = new LongTweenProperty("balance", balance, false);

				// Add tween property time offset and balance value
				config.addTweenProperty(longTweenProperty);

				// Set animation curve
				config.setEaseType(GoEaseType.QuadOut);

				// Create tween
				m_balanceTween = new GoTween(this, duration, config, (AbstractGoTween tween) =>
				{
					// Force set balance when tween is done.
					// Due to spacial animations that increases the balance, balance might change a bit over duration,
					// thus removing one more animations tweening, we will forcefully set the balance value when tween
					// ends
					this.balance = balance;
				});
				Go.addTween(m_balanceTween);
			}
		}

        public override void shootCoinsAnimation()
        {
            // With 15 coins over 1.5 s: each flight lasts 0.1 s, and the gap after each is 1.35 /
            // 15 / 2 = 0.045 s.
            int numberOfCoins = 15;
            float spreadTime = 3f/2f;
            float animationTime = 0.9f*spreadTime;
            float perCoinAnimtaionTime = spreadTime / numberOfCoins;
            float perCoinTimeOffset = (animationTime / numberOfCoins) / 2f;

            // Coins run one after another in the chain, not together, so the whole sequence lasts
            // about 15 × 0.145 = 2.2 s.
            GoTweenChain tweenChain = new GoTweenChain();

            for (int i = 0; i < numberOfCoins; i++)
            {
                // Both ends are pulled one unit toward the camera on z so the coins draw in front
                // of the button and the balance.
                tweenChain.append(getShootingCoinTween(collectButton.transform.position - new Vector3(0, 0, 1), balanceText.transform.position - new Vector3(0, 0, 1), perCoinAnimtaionTime, coinToShootPrefab));
                tweenChain.appendDelay(perCoinTimeOffset);
            }

            tweenChain.play();
        }

        public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition)
        {
            // The target keeps the balance text's x and y but takes the source's z minus one, so
            // the coins stay on one depth plane.
            Tools.ShootCoinsAt(shootingSourcePosition - new Vector3(0, 0, 1), new Vector3(balanceText.transform.position.x, balanceText.transform.position.y, shootingSourcePosition.z - 1), 1, 7, this);
        }

		GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{
			// The coin starts hidden and only shows when its tween begins, so coins queued later
			// in a chain do not sit visible at the source.
			GameObject coin = (GameObject) Instantiate(prefab);
			coin.SetActive(false);
			coin.transform.position = fromPosition;
			
			GoTween tween = coin.transform.positionTo(duration, toPosition);
			tween.setOnBeginHandler((AbstractGoTween t) =>
			{
				coin.SetActive(true);
			});
			
			// Each coin plays the hit sound and is destroyed on arrival, so no coin objects
			// outlive the animation.
			tween.setOnCompleteHandler((AbstractGoTween t) =>
			{
				SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
 				DestroyImmediate(coin.gameObject);
			});
			
			return tween;
		}

		/// <summary>
		/// Sets the stage downlaod progress 
		/// <param name="stageName">Stage name</param>
		/// <param name="progress">Progress ( 0.0 - 1.0 )</param>
		/// </summary>
		public override void setStageDownloadProgress(string stageName, float progress)
		{
		}

		/// <summary>
		/// Called When a stage download is completed
		/// </summary>
		/// <param name=stageName>Stage name</param>
		/// <param name=downloadSucceded>Download succeded</param>
		/// <param name=resultString>Result string</param>
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{
			
		}

		/// <summary>
		/// Called when a stage is about to launch
		/// </summary>
		/// <param name="stageToLaunch">Stage name to launch</param>
		public override void runStageLaunchAnimationSequence(string stageName, Action onComplete)
		{
			onComplete();
		}

		/// <summary>
		/// Called when the device is not supported to run the specified stage
		/// </summary>
		/// <param name="stageName">Stage name</param>
		/// <param name="onComplete">Completion handler</param>
		public override void runStageLockedAnimationSequence(string stageName, Action onComplete)
		{
		}

		/// <summary>
		/// Called when a stage is about to download
		/// </summary>
		/// <param name="stageName">Stage name</param>
		public override void onStageDownloadStarted(string stageName)
		{

		}

		/// <summary>
		/// Enables or disables the user interface
		/// </summary>
		/// <param name="enabled">If set to <c>true</c> enabled.</param>
		public override void SetUIStatus(bool enabled)
		{
            Debug.Log("set ui status");
			openStoreButtonLobby.enabled = enabled;
			openStoreButtonTopBar.enabled = enabled;
			collectButton.setEnabled(enabled);
			settingsButton.enabled = enabled;
			moreGamesButton.enabled = enabled;

			foreach (List<VideoPokerLobbyMachineButton> machineButtonList in machineButtonsDictionary.Values)
			{
				foreach (VideoPokerLobbyMachineButton machineButton in machineButtonList)
				{
					machineButton.setButtonStatus(enabled);
				}
			}

            // Secondary background music is stopped only when the UI is disabled and this lobby
            // has its own music.
            if (!enabled && null != lobbyMusic)
            {
                SoundManager.sharedManager().StopSecondryBackgroundMusic();
            }

        }

        public override void setStageDownloadStatus(string stageName, bool isDownloading)
        {

        }

        /// <summary>
        /// True only for stages that have a button in this lobby, matched by exact machine name.
        /// </summary>
        public override bool ShouldEnterStageAfterDownload(string stageName)
        {
            foreach (VideoPokerLobbyMachineButton machineButton in machineButtons)
            {
                if (machineButton.machineName == stageName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Machine button press callback
        /// </summary>
        /// <param name="machineButton">Machine button the button that was pressed</param>
        void onMachineButtonPress(VideoPokerLobbyMachineButton machineButton)
		{
			// A running tween is finished at once before the press is passed on, so it does not
			// keep running into the next screen.
			if (m_currentTween != null)
			{
				m_currentTween.complete();
			}

			OnMachinePress(machineButton.machineName);
		}

		/// <summary>
		/// Raises the open store press event in the top bar.
		/// </summary>
		void onOpenStorePressTopBar()
		{
			// Both store buttons report the same event and differ only in the "source" value.
			Dictionary<string,string> eventArgs = new Dictionary<string,string>
			{
				{"source", "more coins button"}
			};
			
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN", eventArgs);
			
			OnOpenStore();
		}
		
		/// <summary>
		/// Raises the open store press event in the lobby.
		/// </summary>
		void onOpenStorePressLobbyButton()
		{
			Dictionary<string,string> eventArgs = new Dictionary<string,string>
			{
				{"source", "more chips lobby button"}
			};
			
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN", eventArgs);
			
			OnOpenStore();
		}

        /// <summary>
        /// Level 5 with balance 1000 gives the localized level text, " AND ", then "1000"; with
        /// neither required the result is empty.
        /// </summary>
        protected override string getLockedString(int requiredLevel, long requiredBalance)
        {
            string reqLevelString = string.Empty;
            string reqBalanceString = string.Empty;
            string andString = string.Empty;

            if (requiredLevel > 0)
            {
                reqLevelString = string.Format(LocalizationManager.sharedManager.GetTextValue("AT LEVEL {0}"), requiredLevel);
            }
            if (requiredBalance > 0)
            {
                reqBalanceString = requiredBalance.ToString();
            }

            if (requiredLevel > 0 && requiredBalance > 0)
            {
                andString = " AND ";
            }

            return string.Format("{0}{1}{2}", reqLevelString, andString, reqBalanceString);
        }

		#region Update

		void Update ()
		{

		}

        /// <summary>
        /// Handlers added in Start are removed here so destroyed buttons keep no reference to this
        /// lobby.
        /// </summary>
        void OnDestroy()
        {
            openStoreButtonLobby.OnClick -= onOpenStorePressLobbyButton;
            openStoreButtonTopBar.OnClick -= onOpenStorePressTopBar;

            collectButton.OnCollectPress -= onCollectPress;

            settingsButton.OnClick -= onSettingsPress;

            moreGamesButton.OnClick -= onMoreGamesPress;
        }
        #endregion
        #endregion
    }
}
