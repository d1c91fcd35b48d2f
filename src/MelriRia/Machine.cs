/*
 * Runs one slot-machine stage in Unity: Awake and Start build the per-machine settings, spin
 * service, reel view, GUI, jackpot component and side-experience displayers, then subscribe this
 * class to their events. A spin begins in spin and performSpin, which check and charge the bet,
 * ask the spin service for a result and hand it to the view. The view then calls back with start,
 * display, win, pause-spot, follow-up, animation-end and end events. Each win handler pauses the
 * view, shows a screen or coroutine and calls Continue when done. Shared state includes the bet
 * index, active lines, currentWinAmount, the auto-spin and stop-spin flags, and a queue of screens
 * that open only between spins.
 */
using System;
using System.Collections;
using System.Security.Policy;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using SmartLocalization;

namespace MelriRia
{
	/// <summary>
	/// Awake reads this attached MachineSettings only to get the machine tag and the menu option.
	/// It then swaps in the settings component from the instantiated per-machine prefab, and
	/// everything after that reads the prefab's settings.
	/// </summary>
	[RequireComponent (typeof (MachineStageSettings))]
	[RequireComponent (typeof (MachineSettings))]
	public class Machine : AbstractStage
	{
		/// <summary>
		/// Base address of the fan page. openFanPage adds the device id and app id to it as query
		/// parameters.
		/// </summary>
		private const string LANVIREL_URL_ADDRESS = "https://fanpage.example/getfanpage.php";

		/// <summary>
		/// Pause key used by the flying-sack flow. showFlyingSack and onFlyingSackEnd pass the same
		/// key to Continue that onWin passed to Pause.
		/// </summary>
		private readonly string FLYING_SACK_PAUSE_KEY = "FLYING_SACK_PAUSE_KEY";
		/// <summary>
		/// Pause key for the full-size five-of-a-kind screen. DisplayFiveOfAKind pauses with it,
		/// and the screen's onClose handler continues with it.
		/// </summary>
		private readonly string FIVE_OK_A_KIND_PAUSE_KEY = "FIVE_OK_A_KIND_PAUSE_KEY";

		//logic
		private ISpinService spinService;
		/// <summary>
		/// Reel view created in Start. Its events drive the spin lifecycle, and Pause and Continue
		/// on it gate when the next stage of a spin's display may run.
		/// </summary>
		private MachineView machineView;
		/// <summary>
		/// Replaced in Awake by the settings on the instantiated machine prefab, so any code
		/// running after Awake sees the prefab's values.
		/// </summary>
		private MachineSettings machineSettings;
		/// <summary>
		/// Holds the single (non-progressive) jackpot value. Start seeds it, Update raises it on
		/// each tick, and DisplayJackpotWin resets it.
		/// </summary>
		private MachineData machineData;
		/// <summary>
		/// Spin speed passed to machineView.show. Start sets it from the player's quick-spin
		/// preference, and spinPressed and onSpinspeedChanged update it.
		/// </summary>
		private SPIN_SPEED_SETTINGS e_spinSpeed;

		//the data of the machine lines
		LineSystem lineSystem;
		/// <summary>
		/// Paylines played when line control is on. The line handlers keep it between 1 and
		/// NUMBER_OF_LINES, and getLines ignores it when line control is off.
		/// </summary>
		int m_nActiveLines;
		/// <summary>
		/// Copied from ENABLE_LINE_CONTROL in Start. getLines uses it to choose between
		/// m_nActiveLines and the full line count.
		/// </summary>
		bool f_isLineControlEnabled;
		//the data of the bet
		int currentBetIndex;

		/// <summary>
		/// Set through setPlayer. It must be set before Start runs, because Start reads it right
		/// away.
		/// </summary>
		private Player player;

		private DebugMenu debugMenu;

		/// <summary>
		/// When this is left empty, Awake builds it from machineGUIPrefab or from the machine's
		/// "Menu" resource.
		/// </summary>
		public MachineGUI machineGUI;
		public GameObject machineGUIPrefab;

		/// <summary>
		/// Fallback background object. getIBackgroundChanger uses it, and so do side experiences
		/// when machineGUI.backgroundImage is null.
		/// </summary>
		public GameObject Background;

		/// <summary>
		/// True from performSpin until spinEnded. While it is set, addPauseLauncher only queues
		/// screens instead of opening them.
		/// </summary>
		protected bool isDuringSpin;
		/// <summary>
		/// Set when the player stops the reels, or when auto-spin is turned off mid-spin.
		/// performSpin clears it at each spin start, and so does the view's stop-available event.
		/// </summary>
		protected bool isStopSpinPressed;
		/// <summary>
		/// Reset from ENABLE_STOP_SPIN at every spin end. A follow-up spin's displayer can switch
		/// it off for that spin in onNextSpinRequest.
		/// </summary>
		protected bool isStopSpinEnabled;
		/// <summary>
		/// Win shown for the current spin. performSpin sets it to 0, and every win handler adds to
		/// it before redrawing the win label against the taxed total bet.
		/// </summary>
		protected long currentWinAmount;

		/// <summary>
		/// True between DisplayBonus starting the bonus and onBonusEnded. closeBonusScreen does
		/// nothing while it is false.
		/// </summary>
		bool isShowingBonus;
		/// <summary>
		/// The bonus win being played. closeBonusScreen reads its score when ending the bonus
		/// early.
		/// </summary>
		BonusWin currentBonusWin;

		/// <summary>
		/// Stage entry point for passing in the player. It has to be called before Start.
		/// </summary>
		public override void setPlayer(Player player)
		{
			this.player = player;
		}

		public override string getStageName()
		{
			// The machine tag doubles as the stage name and as the resource tag for every asset
			// this class loads.
			return machineSettings.MACHINE_TAG;
		}

		bool isAutoSpinOn;
		/// <summary>
		/// Elapsed-time accumulators for jackpot ticks. Slot 0 serves the single jackpot, the
		/// bronze progressive jackpot and the quick-hit component. Slots 1 and 2 serve silver and
		/// gold.
		/// </summary>
		float[] jackpotTickCounter = new float[3];
		/// <summary>
		/// Elapsed time since the jackpot bar last popped out. It is only used when
		/// shouldPeekJackpot is on.
		/// </summary>
		float jackpotPeekCounter;
		/// <summary>
		/// Lowest bet allowed here. Start sets it from the player's level or from the settings,
		/// challenge data can override it, and processLevel can raise it on level up.
		/// </summary>
		protected int minimumBetForMachine;

		/// <summary>
		/// Copied from SHOULD_AUTO_RAISE_BET in Start. processLevel uses it to decide whether a
		/// level up jumps the bet to the new maximum.
		/// </summary>
		bool ShouldAutoRaiseBet = false;

		/// <summary>
		/// Progressive or quick-hit jackpot helper chosen in Start. It stays null when the machine
		/// has neither.
		/// </summary>
		IJackpotMachineComponent jackpotComponent;

		/// <summary>
		/// Captured when the coin store opens. onCoinstoreCollectPress uses it as the start point
		/// of the coin-flight animation.
		/// </summary>
		Vector3 coinStoreCollectButtonPosition;

		/// <summary>
		/// Fallback alert text shown by openNoMoreCoins when neither the dynamic offer screen nor
		/// the coin store can be shown.
		/// </summary>
		public readonly static string NO_MORE_COINS_TEXT = "Oops... Not enough coins for this bet. Connect to the internet to shop in the coin store or wait for your FREE BONUS to recharge.";
		public readonly static string NO_MORE_DIAMONDS_TEXT = "Oops... Not enough diamonds for this bet. Connect to the internet to shop in the store.";

		/// <summary>
		/// Overlay objects for sticky wilds, keyed by (reel, row). Created at the end of Start;
		/// setStickyWildEffects does nothing while it is null.
		/// </summary>
		public Dictionary<Vector2, GameObject> StickyWildSymbols;
		MachineTableDimensions machineDimensions;

		/// <summary>
		/// Created in Start and polled from the server there. It is polled again on app resume
		/// while not ready to display.
		/// </summary>
		DynamicNoMoreCoins dynamicNoMoreCoins;

		/// <summary>
		/// Exists only when hasExperienceGainAnimation is set. When it is null, spinStarted updates
		/// the score label directly.
		/// </summary>
		IExperienceGainAnimation gainAnimation;
		/// <summary>
		/// Exists only when showLineWinAmount is set. When it is null, onSpinResultDisplay adds the
		/// line win in one step.
		/// </summary>
		ILineWinGainAnimation lineWinGainAnimation;

		/// <summary>
		/// Pending 1-second reset of the win label. performSpin cancels one that is still running
		/// and resets the label at once before starting a new one.
		/// </summary>
		private Coroutine _resetWinAmountCoroutine;

		/// <summary>
		/// Screens waiting to be opened at a pause spot. The head stays queued while its screen is
		/// open and is dequeued when that screen closes.
		/// </summary>
		Queue<ScreenLauncher> pauseScreenLaunchers = new Queue<ScreenLauncher>();

		/// <summary>
		/// Side-experience displayers are notified in the order they were added: first the
		/// challenge displayer from handleStageData, then those created in Start.
		/// </summary>
		List<ISideExperienceDisplayer> sideExperienceDisplayers = new List<ISideExperienceDisplayer>();

		/// <summary>
		/// The single sliding offer. It is created by the first slider promotion, disabled while a
		/// spin runs and enabled again in spinEnded.
		/// </summary>
		SlidingOffer slidingOfferScreen;
		/// <summary>
		/// Coin-store collect widget from the last opened store. onCoinStoreCollectChange forwards
		/// collect-state changes to it.
		/// </summary>
		GameObject coinStoreCollectComponentObject;

		/// <summary>
		/// Set when a bonus starts. onBonusEnded subtracts it from the current time to report how
		/// long the bonus took.
		/// </summary>
		DateTime bonusStartTime = new DateTime();

		/// <summary>
		/// Blocks a second small x-of-a-kind popup while one is showing. The popup's onComplete
		/// clears it.
		/// </summary>
		bool m_IsDisplayingSmallPopUp = false;

		/// <summary>
		/// Small unlock notification. It is created once and reused for later unlocks.
		/// </summary>
		SmallStageUnlock m_ActiveSmallUnlockNotification;
		/// <summary>
		/// Free spins from a user gift. Each performSpin uses one without charging the player, and
		/// spinEnded spins again while any are left.
		/// </summary>
		private int giftedFreeSpins;

        /// <summary>
        /// Set in Start only when HAS_INBOX_SERVICE is on. OnDisable checks the same flag before
        /// unsubscribing from it.
        /// </summary>
        InboxService inboxService;

		/// <summary>
		/// Allows only one queued non-slider promotion at a time. It is cleared when that
		/// promotion's launcher closes.
		/// </summary>
		bool isDisplayingPromotion;

		/// <summary>
		/// Only CHALLENGE_DATA is handled. Null data and other stage data types are ignored here.
		/// </summary>
		public void handleStageData(IStageData stageData)
		{
			if(stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE_DATA)
			{
				// The challenge's minimum bet replaces the one Start derived. Start calls this
				// right after setting its own value.
				if(((ChallengeConstructorData)stageData).hasMinimumBet)
				{
					minimumBetForMachine = ((ChallengeConstructorData)stageData).minimumBet;
				}

				// The challenge displayer's exit callback leaves the stage directly, without the
				// progress-loss prompt of OnExitStage.
				ChallengeDisplayer challengeDisplayer = (ChallengeDisplayer)ChallengeDisplayer.Create(player, machineSettings, ((ChallengeConstructorData)stageData), machineSettings.MACHINE_TAG, gameObject, () => {
					ExitStage();
				});
				// A player who has already connected to Facebook gets a 0 reward on reconnect.
				// Otherwise the configured connect reward for this player is granted.
				if(player.didConnectToFB())
				{
					challengeDisplayer.OnFBConnect = () => {
						onFacebookConnectFB(0, 0);
					};
				}
				else
				{
					challengeDisplayer.OnFBConnect = () => {
						onFacebookConnectFB(GameConfig.data.getFBConnectRewardForPlayer(player), 0);
					};
				}

				// Added before Start's own displayers, so it is notified first on every spin
				// event.
				sideExperienceDisplayers.Add(challengeDisplayer);
			}
		}

		/// <summary>
		/// Each win type except side experience pauses the view before starting its coroutine. That
		/// coroutine or its screen's callback calls Continue, so the reel display resumes only
		/// after the win has been shown.
		/// </summary>
		private void onWin(IWin win)
		{
			if (win.getWinType() == WIN_TYPE.SCATTER)
			{
				machineView.Pause();
				StartCoroutine(DisplayScatter(win));
			}
			else if (win.getWinType() == WIN_TYPE.BONUS)
			{
				machineView.Pause();
				currentBonusWin = (BonusWin)win;
				StartCoroutine(DisplayBonus(currentBonusWin));
			}
			else if (win.getWinType() == WIN_TYPE.JACKPOT)
			{
				machineView.Pause();
				JackpotWin jackpot = (JackpotWin)win;
				StartCoroutine(DisplayJackpotWin(jackpot));
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"win", jackpot.getWinAmount().ToString()},
					{"jackpot_type", jackpot.JackpotType.ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("JACKPOT", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.MYSTERY_BOX)
			{
				machineView.Pause();
				MysteryBoxWin mysteryBoxWin = (MysteryBoxWin)win;
				StartCoroutine(DisplayMysteryBoxWin(mysteryBoxWin.getWinAmount()));
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"win", mysteryBoxWin.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("MYSTERY_BOX", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.BIG_WIN)
			{
				machineView.Pause();
				BigWin bigWin = (BigWin)win;
				StartCoroutine(DisplayBigWin(bigWin));
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"win", bigWin.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("BIG_WIN", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.LEVEL_UP)
			{
				machineView.Pause();
				StartCoroutine(DisplayLevelUp(win.getWinAmount()));
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"win", win.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("LEVEL_UP", parameters);
			}
			else if (win.getWinType() == WIN_TYPE.FLYING_SACK)
			{
				FlyingSackWin sackWin = (FlyingSackWin)win;
				// The flying sack uses the keyed pause. onFlyingSackEnd, and the error path in
				// showFlyingSack, release it with the same key.
				machineView.Pause(FLYING_SACK_PAUSE_KEY);
				StartCoroutine(DisplayFlyingSack(win.getWinAmount(), sackWin.getSackWinType()));
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"win", win.getWinAmount().ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("FLYING_SACK", parameters);
			}
			else if(win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				// Every displayer gets the win-gain callback. Only displayers that report content
				// for this win also pause the view, and each of them calls Continue from its own
				// completion callback.
				foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
				{
					displayer.SetOnDisplayWinGain((long winGain) => {
						currentWinAmount += winGain;
						machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
					});
					if (displayer.hasSideExperienceToDisplay(win))
					{
						machineView.Pause();
						displayer.DisplaySideExperience(win, isStopSpinPressed, (long winAmount) => {
							currentWinAmount += winAmount;
							machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
							machineView.Continue();
						});
						displayer.SetOnFreeSpinsUpdate(() => {
							UpdateFreeSpinsState();
						});
					}
				}
			}
		}

		/// <summary>
		/// Returns null when there is no Background object or it has no IBackgroundChanger
		/// component. Callers check for null before using it.
		/// </summary>
		IBackgroundChanger getIBackgroundChanger()
		{
			if(Background != null)
			{
				return Background.GetComponent(typeof(IBackgroundChanger)) as IBackgroundChanger;
			}
			return null;
		}

		/// <summary>
		/// When the jackpot has no win screen, the amount is added and the view continues right
		/// away. That path returns before the jackpot values are reset below.
		/// </summary>
		private IEnumerator DisplayJackpotWin(JackpotWin jackpot)
		{
			if(!jackpot.ShouldDisplayWinScreen)
			{
				currentWinAmount += jackpot.getWinAmount();
				machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				machineView.Continue();
				yield break;
			}	

			// After the 2-second delay the screen is created, and the win label is updated
			// immediately rather than when the screen closes. The screen's callback only resumes
			// the view.
			yield return new WaitForSeconds(2.0f);
			AbstractJackpotWinScreen jackpotWinScreen = AbstractJackpotWinScreen.Create(machineSettings.MACHINE_TAG, gameObject, jackpot.getWinAmount(), () => {
				machineView.Continue();
			}, isAutoSpinOn);
			currentWinAmount += jackpot.getWinAmount();
			machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
			//update jackpot to initial values
			if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				// Only the configured progressive jackpot whose type matches the win is reset to
				// its initial value. The GUI then shows the value read back from the player.
				foreach(ProgressiveJackpotParams jackpotParams in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
				{
					if(jackpot.JackpotType == jackpotParams.jackpotType)
					{
						switch (jackpotParams.jackpotType)
						{

							case eJackpotType.BRONZE:
								player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG,
									jackpotParams.initialJackpot);
								machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType,
									player.getBronzeJackpot(machineSettings.MACHINE_TAG));
								break;
							case eJackpotType.SILVER:
								player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG,
									jackpotParams.initialJackpot);
								machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType,
									player.getSilverJackpot(machineSettings.MACHINE_TAG));
								break;
							case eJackpotType.GOLD:
								player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG,
									jackpotParams.initialJackpot);
								machineGUI.setProgressiveJackpotAmount(jackpotParams.jackpotType,
									player.getGoldJackpot(machineSettings.MACHINE_TAG));
								break;
						}
					}
				}
			}
			else
			{
				// A non-progressive machine resets its single jackpot to the configured starting
				// value.
				machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
			}

			// The jackpot component gets the current bet so it can reset its own jackpots after
			// the win.
			if (jackpotComponent != null) { jackpotComponent.setJackpotsOnJackpotWin(jackpot, getBet()); }
			AdManager.instance.showPromotion (AdManager.JACKPOT_WIN_PLACEMENT);
		}

		/// <summary>
		/// Shows level + 1 because the player's level is only raised later, when the screen's
		/// callback calls processLevel. For example, a level-7 player sees 8. The reward reaches
		/// the balance in that same callback.
		/// </summary>
		private IEnumerator DisplayLevelUp(long winAmount)
		{
			SoundManager.sharedManager().playLevelUpSound(machineSettings.MACHINE_TAG);

			if (machineSettings.data.useScenesInsteadOfScreens)
            {
				// In scene mode, the level-up scene is loaded additively and the coroutine waits
				// for it before creating the screen.
				AsyncOperation levelUpLoadOperation = Application.LoadLevelAdditiveAsync("SceneLevelUp");
				yield return levelUpLoadOperation;
			}
			
			AbstarctLevelUpScreen.Create(machineSettings.data.useScenesInsteadOfScreens, player.getLevel () + 1, winAmount, machineSettings.MACHINE_TAG, () => {
				AdManager.instance.ShowInterstitial("Level Up", true);
				AdManager.instance.showPromotion("Level Up");
				// processLevel runs before the balance update and view resume, so bet changes
				// caused by the level up are in place when the spin display continues.
				processLevel ();
				player.addBalance (winAmount);
				machineGUI.addToDisplayedBalance (winAmount);
				machineView.Continue ();
                SoundManager.sharedManager().playSpinSound(machineSettings.MACHINE_TAG, machineSettings.data.RandomSpinSounds);
            });
			yield return null;
		}

		private IEnumerator DisplayBigWin(BigWin bigWin)
		{
			// Yields once, so the big-win screen starts after onWin has returned.
			yield return new WaitForSeconds(0.0f);
			yield return	StartCoroutine(	showBigWin(bigWin.getWinAmount(), bigWin.getBigWinType()));
		}

		private IEnumerator DisplayFiveOfAKind()
		{
			// The small variant only starts a popup and does not pause the view. The full-size
			// variant below pauses with its own key until the screen closes.
			if(machineSettings.data.useSmallFiveOfAKindScreen)
            {
				StartCoroutine(DisplaySmallXOfAKind(machineSettings.data.fiveOfAKindPrefabName));
				yield break;
			}
				
			machineView.Pause(FIVE_OK_A_KIND_PAUSE_KEY);
			yield return new WaitForSeconds(0.0f);
			GameObject fiveOfAKindPrefab = ResourceManager.sharedManager.LoadPrefab(machineSettings.data.fiveOfAKindPrefabName, machineSettings.MACHINE_TAG);
			GameObject fiveOfAKindObject = Instantiate(fiveOfAKindPrefab) as GameObject;
			Screen screen = fiveOfAKindObject.GetComponent<Screen>();
			screen.onClose += (Screen s) => {
				machineView.Continue(FIVE_OK_A_KIND_PAUSE_KEY);
			};
			fiveOfAKindObject.transform.parent = gameObject.transform;
		}

		private IEnumerator DisplaySixOfAKind()
		{
			// Only the small six-of-a-kind popup exists. When it is not configured, nothing is
			// shown.
			if(machineSettings.data.useSmallSixOfAKindScreen)
			{
				StartCoroutine(DisplaySmallXOfAKind(machineSettings.data.sixOfAKindPrefabName));
				yield break;
			}
		}

		private IEnumerator DisplaySmallXOfAKind(string prefabName)
        {
			yield return new WaitForSeconds(0.0f);

			// A request that arrives while a popup is showing is dropped, not queued.
			if (!m_IsDisplayingSmallPopUp)
            {
				m_IsDisplayingSmallPopUp = true;
				GameObject ofAKindPrefab = ResourceManager.sharedManager.LoadPrefab(prefabName, machineSettings.MACHINE_TAG);
				GameObject ofAKindObject = Instantiate(ofAKindPrefab) as GameObject;
				AbstractXOfAKindScreen ofAKind = ofAKindObject.GetComponent(typeof(AbstractXOfAKindScreen)) as AbstractXOfAKindScreen;
				// Clears the flag when the popup finishes, so the next five- or six-of-a-kind can
				// show a popup.
				ofAKind.onComplete += () => { m_IsDisplayingSmallPopUp = false; };
				ofAKindObject.transform.parent = gameObject.transform;
			}
		}
		
		/// <summary>
		/// Ends a running bonus early with the bonus win's precomputed score. It has no effect when
		/// no bonus is showing.
		/// </summary>
		public void closeBonusScreen()
		{
			if(isShowingBonus)
			{
				SoundManager.sharedManager().crossInSpinSound();
				onBonusEnded(currentBonusWin.getBonusScore());
			}
		}

		private IEnumerator DisplayBonus(BonusWin bonusWin)
		{
			// Sliding offers stay paused until onBonusEnded resumes them.
			AdManager.instance.PauseShowingSlidingOffers();
			yield return new WaitForSeconds(2.0f);
			// An AbstractBonus already in the machine's children is reused. Otherwise the
			// machine's "bonus" prefab is instantiated.
			var bonus = (AbstractBonus) GetComponentInChildren(typeof(AbstractBonus));
			GameObject bonusObject = null;
			if(bonus != null)
			{
				bonusObject = GetComponentInChildren(typeof(AbstractBonus)).gameObject;
			}

			if (bonus == null)
			{
				var bonusPrefab = ResourceManager.sharedManager.LoadPrefab("bonus", machineSettings.MACHINE_TAG);
				bonusObject = Instantiate(bonusPrefab) as GameObject;
				bonus = bonusObject.GetComponent<AbstractBonus>();
			}

			bonus.ShouldShowInstructions = false;
			// Instructions appear only the first time the player ever reaches a bonus. The seen
			// flag is stored at once, so later bonuses skip them.
			if (!player.hasSeenBonus())
			{
				bonus.ShouldShowInstructions = true;
				player.setHasSeenBonus(true);
			}
			isShowingBonus = true;

            
			// When a debug menu is present, it gets a skip button wired to this bonus screen.
			// onBonusEnded hides that button again.
			if (debugMenu != null)
            {
				debugMenu.SkipBonusButtonState(true);
				debugMenu.bonusScreen = bonusObject.GetComponent<Screen>();
				debugMenu.hideMenuState(false);
			}
				

			bonus.SetResourceRequestTag (machineSettings.MACHINE_TAG);
			bonus.SetBonusDenominator (machineSettings.LOWEST_BONUS_DENOMINATION);

			bonusStartTime = System.DateTime.Now;
			bonus.SetupBonus (bonusWin.getBonusResultData());
			// The bonus calls onBonusEnded with the final score. closeBonusScreen can call it
			// earlier with the precomputed score.
			bonus.StartBonus(bonusWin.getBonusScore(), onBonusEnded);
		}

		/// <summary>
		/// Folds the bonus score into the spin result, reports the bonus and shows the bonus-win
		/// screen. That screen's close handler adds the win and resumes the view.
		/// </summary>
		void onBonusEnded(int bonusScore)
		{
			AdManager.instance.ContinueShowingSlidingOffers();

			isShowingBonus = false;

			if (debugMenu != null)
			{
				debugMenu.SkipBonusButtonState(false);
				debugMenu.hideMenuState(true);
			}

			
			ISpinResult updatedSpinResult = spinService.addBonusToSpinResult(bonusScore);
			machineView.changeSpinResult(updatedSpinResult);
			// Duration is measured from bonusStartTime, set just before the bonus started, and
			// truncated to whole seconds.
			long bonusDurationSeconds = (long)System.DateTime.Now.Subtract(bonusStartTime).TotalSeconds;
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"score", bonusScore.ToString()},
				{"time_in_seconds", bonusDurationSeconds.ToString()},
				{"win_amount", updatedSpinResult.bonusResult.bonusWin.ToString()}
			};
			Dictionary<string, string> bonusReportParameters = updatedSpinResult.bonusResult.reportParameters;
			if (bonusReportParameters != null)
			{
				// Extra keys from the bonus are merged in, but keys already set here are kept. A
				// bonus parameter named "score" would not replace the reported score.
				foreach (string key in bonusReportParameters.Keys)
				{
					if (!parameters.ContainsKey(key))
					{
						parameters.Add(key, bonusReportParameters[key]);
					}
				}
			}
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("BONUS", parameters);
			showBonusWin(updatedSpinResult.bonusResult.bonusWin);
		}

		private IEnumerator DisplayFlyingSack(long winAmount, SackWinType winType)
		{
			// One-second pause before the sack appears.
			yield return new WaitForSeconds(1.0f);
			showFlyingSack(winAmount, winType);
		}

		private IEnumerator DisplayScatter(IWin win)
		{
			// Waits for the configured scatter delay before the scatter effect is turned on.
			yield return new WaitForSeconds(machineSettings.data.scatterConfiguration.showDelay);

			machineView.setScatterEffect(true);

			// The music switches to the scatter sound only when the current free-spin count minus
			// this win leaves 0, for example 10 current and 10 won. showWinScatter uses the same
			// subtraction to tell a retrigger (> 0) apart.
			if(machineSettings.HAS_SCATTER_SOUND && spinService.getCurrentFreeSpins() - win.getWinAmount() == 0)
			{
				SoundManager.sharedManager().stopSpinSound(machineSettings.SpecialEffects.stopSpinSoundFadeDuration);
				SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("scatter_spin_sound", machineSettings.MACHINE_TAG));
			}

			StartCoroutine(showWinScatter(win));
		}

		private IEnumerator DisplayMysteryBoxWin(long winAmount)
		{
			yield return new WaitForSeconds(2.0f);
			// The mystery-box amount is added to the win label only when the screen's callback
			// runs, after the view has resumed.
			MysteryBoxWinScreen.Construct(machineSettings.MACHINE_TAG, winAmount,  gameObject, () => {
				machineView.Continue();
				currentWinAmount += winAmount;
				machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
			});
		}
		/// <summary>
		/// Runs when the view shows a spin's result. It starts at most one five-of-a-kind and one
		/// six-of-a-kind popup per result, then adds the line win to the win label.
		/// </summary>
		private void onSpinResultDisplay(ISpinResult spinResult)
        {
			if(machineSettings.HAS_FIVE_OF_A_KIND_SCREEN)
            {
				foreach(WinningSymbolsCombination combination in spinResult.lineWinsList)
                {
					// Counts only line wins with exactly 5 symbols, so a 6-symbol line does not
					// also trigger the five-of-a-kind screen. Bonus and scatter combinations are
					// skipped.
					if(combination.winningSymbols.Count == 5 && combination.symbolType != OddsData.SYMBOLS.BONUS && combination.symbolType != OddsData.SYMBOLS.SCATTER)
                    {
						StartCoroutine(DisplayFiveOfAKind());
						break;
					}
				}
			}

			if (machineSettings.HAS_SIX_OF_A_KIND_SCREEN)
			{

				foreach (WinningSymbolsCombination combination in spinResult.lineWinsList)
				{
					if (combination.winningSymbols.Count == 6 && combination.symbolType != OddsData.SYMBOLS.BONUS && combination.symbolType != OddsData.SYMBOLS.SCATTER)
					{
						StartCoroutine(DisplaySixOfAKind());
						break;
					}
				}
			}

			// With the animator, the win may be added through its callback, and the line-win sound
			// plays when the animator calls back. Without it, the whole line win is added and the
			// sound is played at once.
			if (lineWinGainAnimation != null && spinResult.lineWinAmount > 0)
			{
				lineWinGainAnimation.OnPlayLineWinSound = () => {

					PlayLineWinSound(spinResult);
				};
				lineWinGainAnimation.ShowLineWinGain(spinResult.lineWinAmount, (long win) => {
					currentWinAmount += win;
					machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				});
			}
			else
			{
				currentWinAmount += spinResult.lineWinAmount;
				machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				PlayLineWinSound(spinResult);
			}
		}

		/// <summary>
		/// Plays nothing for a result without line wins.
		/// </summary>
		private void PlayLineWinSound(ISpinResult spinResult)
		{
			if(spinResult.lineWinAmount > 0)
			{
				// Integer division gives the win as a multiple of the per-line bet. Bet 100 with a
				// line win of 2500 gives 25, which is then compared with the result's low and high
				// payout thresholds.
				long winPerLinePrice = spinResult.lineWinAmount / getBet();
				string winSoundName = String.Empty;

				// With random win sounds on, the thresholds are ignored entirely.
				if (machineSettings.data.useRandomWinSounds)
				{
					winSoundName = getRandomWinSound();
				}
				else if (winPerLinePrice <= spinResult.lowPayoutThreshold)
				{
					winSoundName = "win_sound_1";
				}
				else if (winPerLinePrice <= spinResult.highPayoutThreshold)
				{
					winSoundName = "win_sound_2";
				}
				else
				{
					winSoundName = "win_sound_3";
				}

				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound(winSoundName, machineSettings.MACHINE_TAG), null);
			}
		}

		/// <summary>
		/// Leaves the machine for the promoted stage only after OnExitStage confirms. Side
		/// experiences are cleaned up before the promo screen changes stage, and a cancel is
		/// reported back to the screen.
		/// </summary>
		void onWillChangeStageFromMachinePromo(string stage, MachinePromoScreen promoScreen)
		{
			OnExitStage((bool shouldExitStage) => {
				if(shouldExitStage)
				{
					CleanupBeforeExit();
					promoScreen.ChangeStage(stage);
				}
				else
				{
					promoScreen.ChangeStageCanceled();
				}
			});

		}

		/// <summary>
		/// Same exit flow as the promo version. On cancel the unlock screen is reset so it can be
		/// used again.
		/// </summary>
		void onWillChangeStageFromUnlock(string stageName, IStageUnlock stageUnlock)
		{
			OnExitStage((bool shouldExitStage) => {
				if(shouldExitStage)
				{
					CleanupBeforeExit();

					stageUnlock.ChangeStage(stageName);
				}
				else
                {
					stageUnlock.Reset();
				}
					
			});
		}
		/// <summary>
		/// Handles stages newly unlocked for the player. The small-popup mode announces all of them
		/// in one reusable notification. The full-screen mode queues a screen for only the first
		/// stage in the list, and skips it when that stage is this machine.
		/// </summary>
		private void displayMachinesUnlocked()
		{
			List<string> machinesUnlocked = StageUnlock.getNewMachinesUnlockedForPlayer(player);
			if (machinesUnlocked.Count > 0)
			{

				if(machineSettings.data.useSmallUnlockPopup)
                {
					// The notification is created once, parented to the machine and kept for later
					// unlocks.
					if (m_ActiveSmallUnlockNotification == null)
					{

						GameObject smallUnlockNotificationPrefab = ResourceManager.sharedManager.LoadPrefab("SmallStageUnlock", machineSettings.MACHINE_TAG);
						m_ActiveSmallUnlockNotification = Instantiate(smallUnlockNotificationPrefab).GetComponent<SmallStageUnlock>();
						m_ActiveSmallUnlockNotification.transform.parent = transform;
						m_ActiveSmallUnlockNotification.Construct(player, onWillChangeStageFromUnlock);
					}
					foreach(string machineName in machinesUnlocked)
                    {
						LobbyPersistentData.instance.SetStageUnlocked(machineName);
						StageRequirements unlockRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
						// Stages that require a balance are also written to player preferences, in
						// addition to lobby data.
						if(unlockRequirements.requiredBalance > 0)
						{
							StageUnlock.setStageUnlockedToPlayerPreferences(machineName);
						}
					}
					m_ActiveSmallUnlockNotification.ShowMachineUnlock(machinesUnlocked.ToArray());
				}
				else
                {
					string machineName = machinesUnlocked[0];
					if (machineName != machineSettings.MACHINE_TAG)
					{
						LobbyPersistentData.instance.SetStageUnlocked(machineName);
						StageRequirements unlockRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineName));
						if(unlockRequirements.requiredBalance > 0)
						{
							StageUnlock.setStageUnlockedToPlayerPreferences(machineName);
						}
						// Queued as a pause screen, so it opens only when no spin is running.
						// During a challenge the unlock screen's play button is disabled.
						addPauseLauncher("StageUnlockScreen", delegate(Screen newScreen) {
							StageUnlock newStageUnlockedScreen = newScreen.GetComponent<StageUnlock>();
							newStageUnlockedScreen.Construct(machineName, player, () => {});
							if(stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE_DATA)
							{
								newStageUnlockedScreen.disablePlayButton();
							}
							newStageUnlockedScreen.onWillChangeStage += onWillChangeStageFromUnlock;
						});
					}
				}
                
			}
		}

		/// <summary>
		/// Falls back to "win_sound_1" when no random sounds are configured. Random.Range with int
		/// bounds excludes the upper bound, so the index stays inside the list.
		/// </summary>
		private string getRandomWinSound()
		{
			if (machineSettings.RANDOM_SOUNDS_LIST.Count == 0)
			{
				return "win_sound_1";
			}
			return machineSettings.RANDOM_SOUNDS_LIST[Random.Range(0, machineSettings.RANDOM_SOUNDS_LIST.Count)];
		}

		/// <summary>
		/// Uses the same random choice from RandomSpinSounds as Start, with "spin_sound" as the
		/// fallback.
		/// </summary>
		private void changeBackgroundMusicToSpinSound()
		{
			if (machineSettings.data.RandomSpinSounds.Count > 0)
            {
				string spinSoundName = machineSettings.data.RandomSpinSounds[UnityEngine.Random.Range(0, machineSettings.data.RandomSpinSounds.Count)];
				SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound(spinSoundName, machineSettings.MACHINE_TAG));
			}
			else
            {
				SoundManager.sharedManager().changeBackgroundMusic(ResourceManager.sharedManager.LoadSound("spin_sound", machineSettings.MACHINE_TAG));
			}
		}

		/// <summary>
		/// Called from the level-up screen's callback. It raises the level only when LevelComponent
		/// says the score allows it. The bet is touched only when no follow-up spin is pending and
		/// the new level unlocks a bet.
		/// </summary>
		private void processLevel()
		{
			if(LevelComponent.shouldLevelUp(player))
			{
				player.levelUp();
				machineGUI.setScore(player.getScore(), player.getLevel());
				machineGUI.setLevel (player.getLevel());

				if(spinService.hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.NOT_FOLLOW_UP_SPIN)
				{
					if(LevelComponent.hasBetUnlock(player.getLevel())){

						if(GameConfig.data.useVegasCasinoLevelCalculations)
						{
							// Premium-coin machines keep their bet index on level up. Only coin
							// machines are raised.
							if(machineSettings.CURRENCY_TYPE != CurrencyType.PREMIUM_COINS)
							{
								minimumBetForMachine = LevelComponent.getMinimumBetByLevel(player.getLevel());
								int indexForMinimumBetAmount = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);

								// The bet index is raised to the new minimum, never lowered. With
								// index 2 and a new minimum index of 4 the bet moves to 4, while
								// index 6 stays 6.
								currentBetIndex = ((currentBetIndex < indexForMinimumBetAmount) ? indexForMinimumBetAmount : currentBetIndex);
								player.setLastBetIndex(currentBetIndex);
								refreshGUIBetInfo();
								updateBetButtonsState();
								// Any bet change here also ends auto-spin, so the player sees the
								// new bet before spinning again.
								StopAutoSpin();
							}
						}
						else
						{
							if(ShouldAutoRaiseBet)
							{
								if(machineSettings.CURRENCY_TYPE != CurrencyType.PREMIUM_COINS)
								{
									int minIndex = LevelComponent.getMinimumIndexbyAmount(LevelComponent.getMinimumBetByLevel (player.getLevel()));
									int maxBetForLevelIndex = LevelComponent.getMaxBetIndexForLevel (player.getLevel ());
									// Jumps to the highest bet index for the new level only if
									// that index is above the level's minimum index. The GUI is
									// refreshed either way.
									if(maxBetForLevelIndex > minIndex)
									{
										currentBetIndex = maxBetForLevelIndex;
										player.setLastBetIndex(currentBetIndex);
									}
									refreshGUIBetInfo();
									updateBetButtonsState();
									StopAutoSpin();
								}
							}
							else
							{				
								// Without auto-raise, the player is only shown that a higher bet
								// is now available.
								machineGUI.showNewMaxBet();
								updateBetButtonsState();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Method called at the end of the spin animation
		///	(This is NOT the end of the spin, just the end of the spin animation)
		/// </summary>
		void spinAnimationEnded()
		{
			// Puts back the SPIN label that performSpin set to STOP for cascade and classic
			// machines while stop-spin was enabled.
			if (isStopSpinEnabled)
			{
				if (!isAutoSpinOn && machineSettings.MACHINE_TYPE == MachineType.CASCADE || machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
				{
					machineGUI.spinButton.SetButtonText("SPIN");
				}
			}
			// Sticky wilds are refreshed once the reels have settled, so new wilds on the final
			// symbols get their overlays.
			setStickyWildEffects();
		}

		/// <summary>
		/// Restores the normal background once free spins run out. Gifted free spins are shown in
		/// place of the service's free-spin count while any remain.
		/// </summary>
		void UpdateFreeSpinsState()
        {
			if(spinService.getCurrentFreeSpins() <= 0)
			{
				IBackgroundChanger backgroundChanger = getIBackgroundChanger();
				if (backgroundChanger != null)
				{
					backgroundChanger.RestoreBackground();
				}
			}

			if(giftedFreeSpins > 0)
            {
				machineGUI.setFreeSpins(giftedFreeSpins, true);
			}
			else
            {
				// The scatter reel effect is removed only when the service reports exactly 0 free
				// spins.
				if(spinService.getCurrentFreeSpins() ==	0)
				{
					machineView.setScatterEffect(false);
				}

				machineGUI.setFreeSpins(spinService.getCurrentFreeSpins(), false);
			}
		}

		/// <summary>
		/// Method called at the end of the spin
		/// (the end of the spin animation and display) 
		/// </summary>
		void spinEnded()
		{
			// Undoes any stop-spin override that a follow-up spin's displayer applied in
			// onNextSpinRequest.
			isStopSpinEnabled = machineSettings.ENABLE_STOP_SPIN;
			UpdateFreeSpinsState();

			foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.DisplaySideExperienceOnSpinEnd();
			}

			Resources.UnloadUnusedAssets();

			if(slidingOfferScreen != null)
			{
				slidingOfferScreen.Enable();
			}

			if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
			{
				machineGUI.shouldEnableQuickHitTooltips(true);
			}

            // Decided before anything below can start a new spin.
            bool shouldRespin = giftedFreeSpins > 0;

			machineGUI.setBalance(player.getBalance());
			machineGUI.setPremiumBalance (player.getPremiumBalance ());
			machineGUI.setButtonsToInSpinState(false, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);

            if (machineSettings.ENABLE_GAMBLE && spinService.LastWinAmount > 0)
            {
                machineGUI.EnableGambleButton();
			}
            else
            {
                machineGUI.DisableGambleButton();
			}

			// The small unlock buttons disabled in spinStarted are enabled again.
			if(machineSettings.data.hasStageUnlockPopup && 
				machineSettings.data.useSmallUnlockPopup && 
				m_ActiveSmallUnlockNotification != null)
			{
				m_ActiveSmallUnlockNotification.enableButtons();
			}

			// Cleared before the auto or gifted respin below, so spin takes its idle branch and
			// starts a new spin.
			isDuringSpin = false;

			updateBetButtonsState();
			updateBetColor();
			// Warns when the player cannot afford two more spins at the current bet and lines,
			// without tax. Bet 100 on 20 lines needs 4000.
			long bet = getBet() * getLines() * 2;
            if (!shouldRespin && !player.canBet(bet))
            {
                AdManager.instance.showPromotion(AdManager.LAST_SPIN_BEFORE_NO_MORE_COINS_PLACMENT);
			}

			SoundManager.sharedManager().stopSpinSound (machineSettings.SpecialEffects.stopSpinSoundFadeDuration);
			// Gifted spins and auto-spin chain straight into the next spin. Any unlock screen
			// queued below then waits in the pause queue, because isDuringSpin is true again.
			if(shouldRespin || isAutoSpinOn)
			{
				spin();
			}

			// Unlock popups and the music change happen only when no free spins remain.
			if(spinService.getCurrentFreeSpins() == 0)
			{
				if (machineSettings.data.hasStageUnlockPopup)
				{
					displayMachinesUnlocked();
				}

                changeBackgroundMusicToSpinSound();
			}
		}

		/// <summary>
		/// Greys out the bet and total-bet labels when the balance is below bet × lines, without
		/// tax. It logs a warning when a label has no ILabelFontChanger.
		/// </summary>
		private void updateBetColor()
		{
			ILabelFontChanger betLabelColor = null;
			// When the betLabel field is empty, the font changer is looked up on betLabelObject
			// instead.
			if (machineGUI.betLabel == null)
			{
				if (machineGUI.betLabelObject != null)
				{
					betLabelColor = (ILabelFontChanger)machineGUI.betLabelObject.GetComponent(typeof(ILabelFontChanger));
				}
			}
			else
			{
				betLabelColor = (ILabelFontChanger)machineGUI.betLabel.GetComponent(typeof(ILabelFontChanger));
			}

			ILabelFontChanger totalBetLabelColor;
			if (machineGUI.totalBetLabel == null)
			{
				totalBetLabelColor = (ILabelFontChanger)machineGUI.totalBetLabelObject.GetComponent(typeof(ILabelFontChanger));
			}
			else
			{
				totalBetLabelColor = (ILabelFontChanger)machineGUI.totalBetLabel.GetComponent(typeof(ILabelFontChanger));
			}

			if (betLabelColor != null)
			{
				if (player.getBalance() < getBet() * getLines())
				{
					betLabelColor.ChangeColorToDisabledBet();
				}
				else
				{
					betLabelColor.RevertColorToEnabledBet();
				}
			}
			else
			{
				LogManager.sharedManager.LogWarnning("Bet label has no labelFontChanger component");
			}

			if (totalBetLabelColor != null)
			{
				if (player.getBalance() < getBet() * getLines())
				{
					totalBetLabelColor.ChangeColorToDisabledBet();
				}
				else
				{
					totalBetLabelColor.RevertColorToEnabledBet();
				}
			}
			else
			{
				LogManager.sharedManager.LogWarnning("Total bet label has no labelFontChanger component");
			}
		}

		/// <summary>
		/// The view signals that stop can be pressed again, so an earlier stop press no longer
		/// counts.
		/// </summary>
		private void onStopSpinAvailableToPerform()
		{
			isStopSpinPressed = false;
		}

		/// <summary>
		/// Runs when the view starts a spin. It refreshes sticky wilds, counts the event, updates
		/// the score display (animated if configured), and disables the small unlock buttons until
		/// spinEnded.
		/// </summary>
		void spinStarted(ISpinResult spinResult)
		{ 
			setStickyWildEffects();

			player.increaseEventCounter();
			if (gainAnimation != null)
			{
				float animateFrom = (float)(spinResult.score / LevelComponent.getLevelUpNeededScore(player.getLevel()));

				// The score is read now. The label is set to this value when the stars animation
				// finishes, not to whatever the score is by then.
				long currentScore = player.getScore();
				gainAnimation.ShowExperienceGainAnimation(animateFrom, () => {
					machineGUI.setScore(currentScore, player.getLevel());
				});
			}
			else
			{
				machineGUI.setScore(player.getScore(),player.getLevel());
			}

			if (machineSettings.data.hasStageUnlockPopup && machineSettings.data.useSmallUnlockPopup && m_ActiveSmallUnlockNotification != null)
			{
				m_ActiveSmallUnlockNotification.disableButtons();
			}
		}

		/// <summary>
		/// Redraws level, balances and score after a server sync. It does nothing if the GUI was
		/// never created.
		/// </summary>
		private void OnSyncFromServer()
		{
			if (machineGUI != null)
			{
				machineGUI.setLevel(player.getLevel());
				machineGUI.setBalance(player.getBalance());
				machineGUI.setPremiumBalance(player.getPremiumBalance());
				machineGUI.setScore(player.getScore(), player.getLevel());
			}
		}


		/// <summary>
		/// Creates the GUI if none was assigned, then replaces machineSettings with the per-machine
		/// settings prefab. Start depends on both having happened.
		/// </summary>
		private void Awake()
		{
			machineSettings = GetComponent<MachineSettings> ();

			if (machineGUI == null)
			{
				// An assigned GUI prefab wins over the resource menu. The menu prefab also needs
				// the main camera for its anchors.
				if (machineGUIPrefab != null)
				{
					machineGUI = Instantiate(machineGUIPrefab).GetComponent<MachineGUI>();
					machineGUI.transform.parent = transform;
				}
				else if (machineSettings.data.useMenuPrefab)
				{
					var prefab = ResourceManager.sharedManager.LoadPrefab("Menu", machineSettings.MACHINE_TAG);
					var menuObject = Instantiate(prefab) as GameObject;
					machineGUI = menuObject.GetComponent<MachineGUI>();
					machineGUI.transform.parent = transform;
					var cameraSetter = menuObject.GetComponent<AnchoredCameraSetter>();
					cameraSetter.SetCamera(Camera.main);
				}
			}

			// The prefab is loaded by the tag of the attached settings, instantiated under this
			// object, and its settings component then replaces the attached one.
			GameObject machineSettingsPrefab = ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab", machineSettings.MACHINE_TAG);
			machineSettingsPrefab = Instantiate(machineSettingsPrefab) as GameObject;
			machineSettings = machineSettingsPrefab.GetComponent<MachineSettings>();
			machineSettingsPrefab.transform.parent = transform;

			// This check already reads the prefab's settings.
			if (machineSettings.data.shouldDisableQuickSpin)
			{
				machineGUI.disableQuickSpin();
			}
		}

		// Use this for initialization
		void Start()
		{
			// Loads the player's stored quick-hit jackpot data for this machine.
			player.loadQuickHitData(machineSettings.MACHINE_TAG);

			// With the level-based rules, the minimum bet follows the player's level. Otherwise it
			// is the machine's fixed MINIMUM_BET. handleStageData may still override it.
			if(GameConfig.data.useVegasCasinoLevelCalculations)
			{
				minimumBetForMachine = LevelComponent.getMinimumBetByLevel(player.getLevel());
			}
			else
			{
				minimumBetForMachine = machineSettings.MINIMUM_BET;
			}

			// Stored in the settings before handling, so other components reading
			// instanceStageData see the same data.
			machineSettings.data.instanceStageData.stageData = stageData;
			handleStageData(machineSettings.data.instanceStageData.stageData);
			LogManager.sharedManager.Log("Machine Start");

            if (machineSettings.data.RandomSpinSounds.Count > 0)
            {
				string spinSoundName = machineSettings.data.RandomSpinSounds[UnityEngine.Random.Range(0, machineSettings.data.RandomSpinSounds.Count)];
				SoundManager.sharedManager().LoadSpinSound(machineSettings.MACHINE_TAG, spinSoundName);
			}
            else
            {
				SoundManager.sharedManager().LoadSpinSound(machineSettings.MACHINE_TAG, "spin_sound");
			}

			machineData = new MachineData(machineSettings.MACHINE_TAG);
			// Seeds the single jackpot only when none is saved for this machine. The player's
			// jackpot is used if it is above the configured start value, otherwise the start
			// value.
			if (!machineData.hasJackpotBeenSet() && machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
			{
				if (player.hasJackpotSet() &&
					machineSettings.JACKPOT_CONFIGURATION.initialJackpot < player.Jackpot)
				{
					machineData.Jackpot = player.Jackpot;
				}

				else
				{
					machineData.Jackpot = machineSettings.JACKPOT_CONFIGURATION.initialJackpot;
				}
			}

			// Cascade machines get their own spin service. Every other type uses SpinService,
			// which setStickyWildEffects relies on when it casts.
			if(machineSettings.MACHINE_TYPE == MachineType.CASCADE)
			{
				spinService = new CascadingSpinService(machineSettings, machineData);
			}
			else
			{
				spinService = new SpinService(machineSettings, machineData);
			}			

			this.machineDimensions = machineSettings.MACHINE_TABLE_DIMENSIONS;
			machineView = MachineView.Create(machineSettings, transform);

            if (machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
            {
				// Classic machines use a line-number score factor of 25.
				spinService.lineNumberScoreFactor = 25;
			}
			if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
            {
				spinService.premiumCoinScoreFactor = AppSettingsManager.Instance.LevelUpPremiumCoinFactor;
            }

			lineSystem = new LineSystem();
			spinService.setPlayer(player);


			// Premium-coin machines remember their bet index separately from coin machines.
			currentBetIndex = player.getLastBetIndex();
			if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
			{
				currentBetIndex = player.getLastPremiumBetIndex();
			}

			// Keeps the restored index within the level's range. With a minimum index of 3 a saved
			// 1 becomes 3. With a level maximum of 8 a saved 10 becomes 8, but only when 8 is
			// above the minimum index.
			if(machineSettings.CURRENCY_TYPE == CurrencyType.MELRIRIA_COINS)
			{
				int indexForMinimumBetAmount = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);
				if(currentBetIndex <= indexForMinimumBetAmount)
				{
					currentBetIndex = indexForMinimumBetAmount;
				}

				int maximalBetIndexForCurrentLevel = LevelComponent.getMaxBetIndexForLevel(player.getLevel());
				if(currentBetIndex > maximalBetIndexForCurrentLevel && maximalBetIndexForCurrentLevel > indexForMinimumBetAmount)
				{
					currentBetIndex = maximalBetIndexForCurrentLevel;
				}
			}
			
			
			isStopSpinEnabled = machineSettings.ENABLE_STOP_SPIN;

			// The view drives the spin lifecycle through these events. OnDisable removes each of
			// them.
			machineView.onDisplayResult += onSpinResultDisplay;
			machineView.onWin += onWin;
			machineView.onSpinEnd += spinEnded;
			machineView.onSpinStart += spinStarted;
			machineView.onNextSpinRequest += onNextSpinRequest;
			machineView.onStopSpinAvailable += onStopSpinAvailableToPerform;
			machineView.onSpinAnimationEnd += spinAnimationEnded;
			machineView.onPauseSpot += onPauseSpot; 

			// The player's quick-spin choice applies only when the machine allows quick spin.
			// Otherwise e_spinSpeed keeps its default value.
			if (machineSettings.data.shouldDisableQuickSpin == false)
			{
				SPIN_SPEED_SETTINGS preferedSpinSpeed = player.quickSpinSelected ? SPIN_SPEED_SETTINGS.QUICK : SPIN_SPEED_SETTINGS.DEFAULT;
				machineGUI.setInitialSpinSpeed(preferedSpinSpeed);
				e_spinSpeed = preferedSpinSpeed;
			}

			machineGUI.setMachineSettings(machineSettings);

			machineGUI.onBetDownPressed 		+= betDownPressed;
			machineGUI.onBetUpPressed		   += betUpPressed;
			machineGUI.onLinesUpPressed += linesUpPressed;
			machineGUI.onLinesDownPressed += linesDownPressed;
			machineGUI.onLinesPressed += linesPressed;
			machineGUI.onMaxBetPressed		  += maxBetPressed;
			machineGUI.onSpinPressed			    += spinPressed;
			machineGUI.onSpinSpeedChanged		   += onSpinspeedChanged;
			machineGUI.onCollectPressed		     += collectPressed;
			machineGUI.onMoreGamesPressed	      += moreGamesPressed;
			machineGUI.onOpenStorePressed += pressCoinStore;
			machineGUI.onOpenPremiumStorePressed += OnOpenPremiumStore;

            machineGUI.OnFacebookConnectPressed += onFacebookConnectToggleClick;

			machineGUI.onSettingsPressed += openSettings;
			machineGUI.onFanPagePressed += openFanPage;
			machineGUI.onContactUsPressed += openContactUs;
			machineGUI.onPayTableButtonPressed += openPayTable;
			machineGUI.onGambleButtonPressed += openGambleScreen;
			machineGUI.onAutoSpin += onAutoSpin;
			machineGUI.onAutoSpinStopped += StopAutoSpin;
			machineGUI.onMoreCoinsPressed += openFreeCoinsPromotionScreen;

			// Progressive jackpots take precedence over quick-hit jackpots. The component is given
			// its GUI before it sets its jackpots.
			if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				jackpotComponent = new ProgressiveJackpotMachineComponent();
			}
			else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
			{
				jackpotComponent = new QuickHitJackpotMachineComponent(player, machineSettings);
			}
			else
			{
				jackpotComponent = null;
			}
			if (jackpotComponent != null)
			{
				jackpotComponent.jackpotMachineGUIObjet = machineGUI.getJackpotGUI();
				jackpotComponent.setJackpotGUI();
			}

			// Progressive jackpots are seeded with their initial values the first time the player
			// opens this machine.
			if (!player.hasProgressiveJackpotBeenSet(machineSettings) &&
				machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				setProgressiveJackpots();
			}

			if (jackpotComponent != null)
			{
				jackpotComponent.setJackpots(getBet());
			}

			machineGUI.setBalanceImmediate(player.getBalance());
			machineGUI.setPremiumBalanceImmediate(player.getPremiumBalance());
			machineGUI.setScore(player.getScore(), player.getLevel());
			machineGUI.setLevel(player.getLevel());

			// init lines of the machine
			f_isLineControlEnabled = machineSettings.ENABLE_LINE_CONTROL;
			// Every line is active when the machine opens.
			m_nActiveLines = (int)machineSettings.NUMBER_OF_LINES;

			if (GameConfig.data.HAS_LOBBY)
			{
				machineGUI.setMoreGamesButtonText("BACK");
			}
			// Line info is set before bet info, because the total bet shown by refreshGUIBetInfo
			// uses getLines.
			refreshGUILineInfo();
			updateLineButtonsState();
			refreshGUIBetInfo();
			updateBetButtonsState();

			MachineTableDimensions machineDimensions = machineSettings.MACHINE_TABLE_DIMENSIONS;
			// Builds the first grid shown before any spin. Side-experience state is added to it,
			// and the same set is passed to every displayer's initial display below.
			ResultSet startingSymbols = spinService.getResultSet(machineDimensions.numOfColumns, machineDimensions.numOfRows);
			spinService.addInitialSideExperienceData(startingSymbols);
			machineView.handleInitialData(startingSymbols);
			machineView.showSymbols(startingSymbols.actualSymbolsArray);
			// Created only at this point, so calls to setStickyWildEffects before it do nothing.
			StickyWildSymbols = new Dictionary<Vector2, GameObject>();

            ShouldAutoRaiseBet = machineSettings.SHOULD_AUTO_RAISE_BET;

			ResourceManager.sharedManager.onLanguageChange += onLanguageChange;

            // The free-bonus collect state is shown on the machine only in games without a lobby.
            if (!GameConfig.data.HAS_LOBBY)
            {
				AppEnvironment.instance.onCollectChange += collectChange;
			}
			AppEnvironment.instance.onCoinStoreCollectChange += onCoinStoreCollectChange;

			// Network interstitials are not shown on classic machines.
			if (machineSettings.MACHINE_TYPE != MachineType.CLASSIC)
            {
				AdManager.instance.onShowNetworkInterstital += onShowInterstital;
            }
			AdManager.instance.onShowPromotion += onShowPromotion;
			AdManager.instance.onSalePromoDisplay += onSalePromoDisplay;
			AppEnvironment.instance.onSpecialGift += onSpecialGift;
			AppEnvironment.instance.onSyncedFromServer += OnSyncFromServer;

			LoadingManager.sharedManager().setResourceRequestTag(machineSettings.MACHINE_TAG);

			SetupUnirate();

			dynamicNoMoreCoins = new DynamicNoMoreCoins();
			dynamicNoMoreCoins.pollServer(player);

			//side experiences:
			if(machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience)
			{
				// Each enabled feature adds its displayer here. The order of these checks is the
				// order displayers receive every spin, bet and exit notification.
				sideExperienceDisplayers.Add(NightOfTheWolfSideExperienceDisplayer.Create(machineSettings, gameObject));
			}
			if(machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience)
			{
				sideExperienceDisplayers.Add(TeslaSideExperienceDisplayer.Create(gameObject, 
					machineSettings, 
					getBet()));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience)
			{
				sideExperienceDisplayers.Add(TornadoSlotsSideExperienceDisplayer.Create(gameObject,
					machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
			{
				sideExperienceDisplayers.Add(PuzzleSideExperienceDisplayer.Create(gameObject,
					machineSettings.MACHINE_TAG));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
			{
				// Uses the GUI's background image when there is one, otherwise the machine's
				// Background object.
				GameObject backgroundObject = machineGUI.backgroundImage;
				if(backgroundObject == null)
				{
					backgroundObject = Background;
				}
				sideExperienceDisplayers.Add(WildDragonSideExperienceDisplayer.Create(gameObject, 
					machineSettings, 
					backgroundObject,
					machineGUI.symbolsCollection));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience) {
				sideExperienceDisplayers.Add(SymbolsRewardFreeSpinsSideExperienceDisplayer.Attach (gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience)
			{
				sideExperienceDisplayers.Add(SymbolsToWildSideExperienceDisplayer.Attach (gameObject, machineSettings));
			}

            if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
            {
				sideExperienceDisplayers.Add(GenieSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds)
			{
				sideExperienceDisplayers.Add(WildExpandedSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience)
			{
				sideExperienceDisplayers.Add(JumpingWildsSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
			{
				sideExperienceDisplayers.Add(WildMultiplierSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
            {
				sideExperienceDisplayers.Add(MatchAnySideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
			{
                // A collect-bar displayer already in the machine's children is initialised and
                // used. Otherwise a side-bar displayer is created at the win text position.
                AbstractSymbolCollectBarDisplayer displayer = GetComponentInChildren<AbstractSymbolCollectBarDisplayer>();
                if ( displayer != null )
                {
                    sideExperienceDisplayers.Add( displayer.Init( machineSettings ) );
                }
                else
                {
                    sideExperienceDisplayers.Add( SymbolSideBarSideExperienceDisplayer.Create( gameObject,
                                                                                               machineSettings.MACHINE_TAG,
                                                                                               machineGUI.getWinTextPosition() ) );
                }
            }

			if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience)
			{
				sideExperienceDisplayers.Add(SelectConstReelByItemSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
			{
				sideExperienceDisplayers.Add(new CoinRainDisplayer(machineSettings.MACHINE_TAG));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
			{
				sideExperienceDisplayers.Add(FreeSpinsConstReelChangeDisplayer.Create(gameObject, machineSettings));
			}

			if (machineSettings.SpecialEffects.hasExperienceGainAnimation)
			{
				gainAnimation = new StarsExperienceGainAnimation(
					machineGUI.getSpinButtonPosition(),
					machineGUI.getLevelStarTransform(),
					machineSettings.MACHINE_TAG
				);
			}

			if (machineSettings.SpecialEffects.showLineWinAmount)
			{
				lineWinGainAnimation = new LineWinGainAnimator(
					machineGUI.getWinTextPosition(), machineSettings.MACHINE_TAG);
			}

			if(machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
			{
				sideExperienceDisplayers.Add(RespinSideExperienceDisplayer.Create(gameObject, machineSettings));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience)
			{
				sideExperienceDisplayers.Add(
					SymbolSwappingSideExperienceDisplayer.Create(
						gameObject, machineSettings
					)
				);
			}
			if(machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
			{
				sideExperienceDisplayers.Add(
					StickySymbolsSideExperienceDisplayer.Create(
						gameObject, machineSettings
					)
				);
			}
			if(machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience)
            {
				sideExperienceDisplayers.Add(WildPathSideExperienceDisplayer.Create(
					gameObject, machineSettings
				));
            }
			if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience)
            {
				sideExperienceDisplayers.Add(FreeSpinNumberGeneratorDisplayer.Create(
					gameObject, 
					machineSettings
				));
			}
			if(machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience)
            {
				sideExperienceDisplayers.Add(OnReelsWildDisplayer.Create(
					gameObject,
					machineSettings
				));
			}
			if(machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience)
            {
				sideExperienceDisplayers.Add(GetComponentInChildren<GoldenReelsDisplayer>());
            }

			if( machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol)
			{
				AdditionalFreeSpinsFromSymbolDisplayer addtionalFreeSpins = new AdditionalFreeSpinsFromSymbolDisplayer(machineSettings.MACHINE_TAG, gameObject);
				sideExperienceDisplayers.Add(addtionalFreeSpins);
			}
			if( machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience)
			{
				int winsTarget = machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.target;
				ConsecutiveWinsDisplayer consecutiveWinsDisplayer = new ConsecutiveWinsDisplayer(machineSettings, gameObject);
				sideExperienceDisplayers.Add(consecutiveWinsDisplayer);
			}
            if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience)
            {
                sideExperienceDisplayers.Add(new TallSymbolLockSideExperienceDisplayer(machineSettings.MACHINE_TAG, gameObject));
            }

            if (machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen)
            {
                sideExperienceDisplayers.Add(new FreeSpinsSummaryDisplayer(machineSettings));
            }

            if(machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
            {
                // Unity's bool conversion is false for a missing or destroyed component, so the
                // enforce-reel displayer is added only when it exists.
                var enforceReelComponent = GetComponent<EnforceReelStateDisplayer>();
                if ( (bool) enforceReelComponent )
                {
                    enforceReelComponent.Init( machineSettings );
                    sideExperienceDisplayers.Add( enforceReelComponent );
                }
            }

			if(machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience)
			{
				sideExperienceDisplayers.Add(GetComponent<DragonChiliDisplayer>());
			}
			if(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience)
				sideExperienceDisplayers.Add(new CluedoSideExperienceDisplayer(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration, machineSettings.MACHINE_TAG, gameObject , machineGUI.spinButton));
			if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience)
				sideExperienceDisplayers.Add(new RewardFromSymbolSideExperienceDisplayer(machineSettings.MACHINE_TAG,gameObject));

			if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience)
			{
				sideExperienceDisplayers.Add(SecondStrikeDisplayer.Create(this, machineSettings));
			}

			if(machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience)
			{
				sideExperienceDisplayers.Add(new WildLineWinMultiplierSideExperienceDisplayer());
			}

			if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience)
			{
				sideExperienceDisplayers.Add(new RewardOnTriggerSideExperienceDisplayer(machineSettings, gameObject));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication)
			{
				sideExperienceDisplayers.Add(new RespinsLeftDisplayer(machineSettings.MACHINE_TAG,gameObject));
			}

			if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience)
			{
				sideExperienceDisplayers.Add(new LuckyCallDisplay(player, machineSettings.MACHINE_TAG));
			}

			if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience)
			{
				sideExperienceDisplayers.Add(new ThundercatSideExperienceDisplayer(machineSettings, gameObject));
			}

			if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience)
			{
				GameObject backgroundObject = machineGUI.backgroundImage;
				if(backgroundObject == null)
				{
					backgroundObject = Background;
				}
				sideExperienceDisplayers.Add(new BunnyHopSideExperienceDisplayer(backgroundObject, machineSettings.MACHINE_TAG, machineGUI.spinButton.gameObject));
			}

			if (machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience)
			{
                
                FrenzyProgressiveValuesSideExpDisplayer frenzyLayerObject = GetComponentInChildren<FrenzyProgressiveValuesSideExpDisplayer>();
				if (frenzyLayerObject != null)
				{
					frenzyLayerObject.Setup(
						machineSettings,
						player,
						currentBetIndex,
						machineGUI,
						isStopSpinEnabled);
					sideExperienceDisplayers.Add(frenzyLayerObject);
				}
			}

			// Shown only to a player who is still at the initial score and level and has not seen
			// the first-time experience before.
			if(GameConfig.data.HAS_MACHINE_FIRST_TIME_EXPERIENCE && !isPlayerPerformAnySpin())
            {
				string firstStage = GameConfig.data.FIRST_STAGE;
				bool didSeeFirstTimeExperience = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY);
				if(!didSeeFirstTimeExperience)
                {
					sideExperienceDisplayers.Add(new MachineFirstTimeExperience(machineGUI, machineSettings.MACHINE_TAG, gameObject));
                }
            }

			if(machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience)
			{
				HotRoadExperienceDisplayer displayerObject = GetComponent<HotRoadExperienceDisplayer>();
				if(displayerObject != null)
				{
					displayerObject.Setup(machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.BarCollectionTarget);
					sideExperienceDisplayers.Add (displayerObject);
				}
			}

			// Race stages add a displayer that can queue its own screens through the pause-screen
			// launcher.
			if (stageData != null && stageData.getStageDataType() == eStageDataType.RACE_DATA)
			{
				RaceStageData raceStageData = (RaceStageData) stageData;
				ISideExperienceDisplayer raceDisplayer = RaceSideExperienceDisplayer.Create(gameObject, machineSettings, raceStageData.raceManager, player);
				sideExperienceDisplayers.Add(raceDisplayer);
				raceDisplayer.addScreenToScreenLaunchingQueue += onDisplayerAddScreenToLauncher;
			}

			// Every displayer, in list order, draws its initial state over the same starting
			// symbols the view shows.
			foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.DisplayInitialState(startingSymbols);
			}

			// Progressive machines show an intro screen unless the preview screen is on. The
			// bronze jackpot's minimum bet is compared with the highest bet the player's level
			// allows.
			if(machineSettings.data.jackpotConfiguration.hasProgressiveJackpots && !player.showMachinePreviewScreen)
			{
				int goldJcakpotOldBetValue = 0;
				foreach(ProgressiveJackpotParams progressiveJackpot in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
				{
					if(progressiveJackpot.jackpotType == eJackpotType.BRONZE)
                    {
						goldJcakpotOldBetValue =  progressiveJackpot.minimumBet;
						break;
					}
				}
				int maxBetForPlayerLevel = LevelComponent.getMaxBetForLevel(player.getLevel());
				if(goldJcakpotOldBetValue <= maxBetForPlayerLevel)
                {
					GameObject jackpotScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ProgressiveJackpotsScreen", machineSettings.MACHINE_TAG);
					GameObject jackpotScreenObject = Instantiate(jackpotScreenPrefab) as GameObject;
					ProgressiveJackpotScreen jackpotScreen = jackpotScreenObject.GetComponent<ProgressiveJackpotScreen>();
					jackpotScreenObject.transform.parent = transform;
					Symbol jackpotSymbol = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
					jackpotSymbol.setSymbol(11, machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.JACKPOT), machineSettings.HEIGHT_CONFIGURATION);
					// Choosing a jackpot on the screen moves to the bet index matching that
					// jackpot's bet, but only when that index is within the player's maximum.
					jackpotScreen.init(machineSettings, machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots, player, jackpotSymbol, (int bet) =>{
						int betIndex = LevelComponent.getMinimumIndexbyAmount(bet);
						if(betIndex <= getMaximalBetIndex())
                        {
							currentBetIndex = betIndex;
							handleBetChange();
						}
					} );
				}
                else
                {
					// When even that bet is out of reach, a locked screen shows the level needed
					// for it instead.
					GameObject jackpotLockedScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ProgressiveJackpotsLockedScreen", machineSettings.MACHINE_TAG);
					GameObject jackpotLockedScreenObject = Instantiate(jackpotLockedScreenPrefab) as GameObject;
					ProgressiveJackpotsLockScreen jackpotLockedScreen = jackpotLockedScreenObject.GetComponent<ProgressiveJackpotsLockScreen>();
					jackpotLockedScreen.SetLevelToUnlock(LevelComponent.getLevelNeededForBet(goldJcakpotOldBetValue));
				}
			}
			AdManager.instance.endTransition();
			AdManager.instance.showPromotion (AdManager.ENTER_MACHINE_SLIDER_PLACEMENT);
			AdManager.instance.showPromotion (AdManager.ENTER_MACHINE_PLACEMENT);
			LogManager.sharedManager.Log("Finished Machine Load");

			// The premium-coin indication is queued once, and the flag is stored right away.
			if(machineSettings.data.currencyType.Equals(CurrencyType.PREMIUM_COINS) && !player.seenPremiumCoinsMachineIndication)
			{
				addPauseLauncher("premiumindicationprefab", (Screen screen) => { });
				player.seenPremiumCoinsMachineIndication = true;
			}

            if (GameConfig.data.HAS_INBOX_SERVICE)
            {
                inboxService = InboxService.instance;
                // Polls once on entry. Inbox events then update the balance, the count badge, the
                // store and gifts.
                inboxService.PollInbox(() => { });

                inboxService.onBalanceAdd += InboxService_onBalanceAdd;
                inboxService.onMessageCountChange += InboxService_onMessageCountChange;
                inboxService.OnOpenStore += InboxService_OnOpenStore;
                inboxService.onSendGift += InboxService_OnSendGift;
				inboxService.onFreeSpinsGiftAdd += InboxService_onFreeSpinsGiftAdd;
                machineGUI.onInboxPressed += OpenInbox;

                machineGUI.SetInboxCount(inboxService.messageCount);
            }

            // A user gift sets the bet to the gift's bet and starts its first free spin after one
            // frame.
            if (stageData != null && stageData.getStageDataType() == eStageDataType.USER_GIFT)
            {
                giftedFreeSpins = ((UserGift)stageData).freeSpins;
                currentBetIndex = LevelComponent.getMinimumIndexbyAmount(((UserGift)stageData).bet);
                refreshGUIBetInfo();
                StartCoroutine(performFirstGiftSpin());
            }
        }

        IEnumerator performFirstGiftSpin()
        {
            yield return null; // Give the menu a frame to come in
            // The gifted-spin animation is shown before spin uses one of the gifted spins.
            machineGUI.addedFreeSpinsAnimation(giftedFreeSpins, true);
            machineGUI.setFreeSpins(giftedFreeSpins, true);
            spin();
        }

        /// <summary>
        /// Sends a gift through the gifts service. Success shows the sent screen for the returned
        /// gift type, failure shows a connection alert, and the third callback does nothing.
        /// </summary>
        void InboxService_OnSendGift(List<string> recipientsIds, FBGiftsService.GIFT_TYPE giftType)
        {
	        FBGiftsService.instance.SendGift( 
				recipientsIds,
				giftType,
				(FBGiftsService.GIFT_TYPE type) =>
				{
					GameObject resultScreenPrefab = ResourceManager.sharedManager.LoadPrefab( "FBGiftSentSuccessFullyScreen", machineSettings.MACHINE_TAG );
					GameObject ResultScreen = Instantiate( resultScreenPrefab ) as GameObject;
					FBGiftSentSuccessFullyScreen giftResult = ResultScreen.GetComponent<FBGiftSentSuccessFullyScreen>();
					giftResult.Setup( type );
				},
				() =>
				{
					DialogManager.sharedManager().displayAlert( 
						"Gift Service Error", 
						"Could not complete your action, please check your internet connection", 
						"OK", 
						string.Empty );
				},
				() => { /* No Action*/ } );

        }

		/// <summary>
		/// A free-spin gift from the inbox is applied by leaving the machine, after the exit check,
		/// with the gift as pending data for the first stage.
		/// </summary>
		void InboxService_onFreeSpinsGiftAdd(int numberOfFreeSpins, int bet, List<string> stages)
        {
			UserGift userGift = new UserGift();
			userGift.freeSpins = numberOfFreeSpins;
			userGift.bet = bet;
			userGift.stages = new List<string>(stages);

			OnExitStage((bool shouldExitStage) =>
            {
				if (shouldExitStage)
                {
					AppEnvironment.instance.setPendingStageData(GameConfig.data.FIRST_STAGE, userGift);
					ExitStage();
				}
			});
		}

		void InboxService_OnOpenStore()
		{
			tryOpenCoinStore(StoreCurrencyType.COINS);
		}
		
        void InboxService_onMessageCountChange(int inboxCount)
        {
	        machineGUI.SetInboxCount( inboxCount );
        }

		/// <summary>
		/// False only when both score and level are still at their initial values.
		/// </summary>
		bool isPlayerPerformAnySpin()
        {
			return !(player.getScore() == GameData.INITIAL_SCORE && player.getLevel() == GameData.INITIAL_LEVEL);
		}

        void OpenInbox()
        {
	        GameObject InboxScreenPrefab = ResourceManager.sharedManager.LoadPrefab( "Inbox", machineSettings.MACHINE_TAG );
	        GameObject InboxScreenObject = Instantiate( InboxScreenPrefab ) as GameObject;
			// Parented without keeping its world position, so the screen takes on the machine's
			// transform.
			InboxScreenObject.transform.SetParent(this.transform, false);

            InboxServiceUser UserComponent = InboxScreenObject.GetComponent<InboxServiceUser>();
            UserComponent.Setup( inboxService, InboxServiceUser.INBOX_OPEN_CONTEXT.SETTINGS );
        }

        /// <summary>
        /// Shoots 20 coins over 2 seconds toward the balance label while the balance is credited at
        /// once.
        /// </summary>
        void InboxService_onBalanceAdd( int balanceAddition, Vector3 startPosition )
        {
	        Tools.ShootCoinsAt(startPosition, machineGUI.getBalanceLabelPosition(), 2f, 20, this );
	        player.addBalance( balanceAddition );
	        machineGUI.setBalance( player.getBalance() );
        }


        void onDisplayerAddScreenToLauncher(GameObject prefab, System.Action<Screen> action)
		{
			addPauseLauncherWithPrefab(prefab, action);
		}

		/// <summary>
		/// Slider promotions create the single sliding offer, and later ones are ignored while it
		/// exists. Every other type goes through the pause queue, with at most one waiting at a
		/// time.
		/// </summary>
		private void onShowPromotion(IPromotionData data, string placement)
		{
			if (data.promotionType.Equals("slider_pack_promotion"))
			{
				if(slidingOfferScreen == null)
				{
					var prefab = ResourceManager.sharedManager.LoadPrefab(data.prefabName, machineSettings.MACHINE_TAG);
					var promoScreen = Instantiate(prefab) as GameObject;
					slidingOfferScreen = promoScreen.GetComponent<SlidingOffer>();
					slidingOfferScreen.transform.parent = transform;

					data.loadPromotionTexture((Texture2D texture) => {
						slidingOfferScreen.Construct(texture, data, player);
					}, 
					() => {
						slidingOfferScreen.Close();
					});

					slidingOfferScreen.onPurchase = (CoinPackData pack, string reciept, string saleId) => {
						onPurchasePromotionScreen(pack, reciept, placement); 
						CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SLIDING_OFFER_SOURCE, placement, saleId);
					};

					// A sliding offer that appears mid-spin starts disabled. spinEnded enables it.
					if (isDuringSpin) {
						slidingOfferScreen.Disable();
					}
				}
			}
			else
			{
				if(isDisplayingPromotion)
				{
					LogManager.instance.LogWarnning("Machine: Will not add promotion to screen laucnher, already displaying one");
					return;
				}
				isDisplayingPromotion = true;
				// The screen is filled when its texture loads and closed if loading fails. The
				// purchase, URL, Facebook, email, stage-change or video action is then wired
				// according to promotionType.
				ScreenLauncher launcher = addPauseLauncher(data.prefabName, (Screen screen) => {
					IPromotionScreen promotionScreen = screen.gameObject.GetComponent(typeof(IPromotionScreen)) as IPromotionScreen;
					data.loadPromotionTexture(texture => {
						LogManager.sharedManager.Log("Showing: " + data.promotionName);
						AnalyticsManager.sharedManager().reportEvent("Shown " + data.promotionName);
						promotionScreen.Construct(texture, data, player);
					}, () => {
						promotionScreen.Close();
					});

					if (data.promotionType.Equals("single_pack_promotion"))
					{
						(promotionScreen as SinglePackScreen).onPurchase = (CoinPackData pack, string reciept, string saleId) => {
							onPurchasePromotionScreen(pack, reciept, placement);
							CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.SINGLE_PACK_SOURCE, placement, saleId);
						};
					}
					else if (data.promotionType.Equals("url_promotion"))
					{
						(promotionScreen as URLPromotionScreen).onPress = (string url) => {
							Tools.openUrl(url);
						};
					}
					else if (data.promotionType.Equals("fb_connection_promotion"))
					{
						(promotionScreen as FacebookPromotionScreen).onFacebookConnectDone = onFacebookConnectFBPromotionScreen;
					}
					else if (data.promotionType.Equals("email_promotion"))
					{
						(promotionScreen as EmailPromotionScreen).onSubmittedEmail = onEmailPromotionScreen;
					}
					else if (data.promotionType.Equals("machine_promotion"))
					{
						(promotionScreen as MachinePromoScreen).onWillChangeStage = onWillChangeStageFromMachinePromo;
					}
					else if (data.promotionType.Equals("video_promotion"))
					{
						(promotionScreen as VideoPromoScreen).onClick = onVideoPromoAction;
					}
				});
				launcher.onScreenLauncherClose += () => { isDisplayingPromotion = false; };
			}
		}

		/// <summary>
		/// Rewards are granted only if the video was watched. Coin or gem flight animations start
		/// from the promo screen, and the screen closes whether or not the ad was seen.
		/// </summary>
		private void onVideoPromoAction(VideoPromoScreen screen, long coinsReward, int gemsReward) 
		{
			AdManager.VideoAdRequest adRequest = new AdManager.VideoAdRequest(coinsReward, gemsReward, (AdManager.VideoAdRequest request) => {
                //ad was seen
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
                player.addBalance(request.coinReward);
				player.addPremiumBalance(request.gemReward);
                machineGUI.setBalance(player.getBalance());
				if(coinsReward > 0) 
				{ 
					machineGUI.shootCoinsAnimationFromPosition(screen.transform.position);
				}
				if(gemsReward > 0)
				{
					machineGUI.shootPremiumCoinsAnimationFromPosition(screen.transform.position);
				}
				screen.Close();
			}, (AdManager.VideoAdRequest request) => {
				//ad was not seen
				screen.Close();				
			});
			AdManager.instance.showVideoAd(adRequest);
		}

		/// <summary>
		/// Reward for a Facebook connect from a promotion or the more-coins screen. Coins are added
		/// to the displayed balance with addToDisplayedBalance, not reset via setBalance.
		/// </summary>
		private void onFacebookConnectFBPromotionScreen(long coins, long premiumCoins)
		{
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);

			player.addBalance(coins);
			machineGUI.addToDisplayedBalance(coins);

            if (premiumCoins > 0)
            {
				player.addPremiumBalance(premiumCoins);
				machineGUI.addToDisplayedPremiumBalance(premiumCoins);

			}

			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"coin_reward", coins.ToString()},
				{"premium_coins_reward", premiumCoins.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", parameters);
		}

		/// <summary>
		/// This callback is called upon facebook connect promotion screen,
		/// and from more coins button screen's facebook connect option
		/// </summary>
		private void onFacebookConnectFB(long coins, long premiumCoins)
		{
			// Player prefs are synced first, and the Facebook login and profile are reported after
			// the rewards. This runs even when both rewards are 0.
			AppEnvironment.instance.syncPlayerPrefs();

			if (coins > 0 || premiumCoins > 0)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
			}
			if (coins > 0)
            {
				player.addBalance(coins);
				machineGUI.setBalance(player.getBalance());
			}

            if (premiumCoins > 0)
            {
				player.addPremiumBalance(premiumCoins);
				machineGUI.addToDisplayedPremiumBalance(premiumCoins);

			}

			FacebookManager.instance.reportFBLogin(player, "machine");
			FacebookManager.instance.getFacebookDetails(player);

			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"coin_reward", coins.ToString()},
				{"premium_coins_reward", premiumCoins.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_CONNECT_REWARD_SUCCESS", parameters);
		}

		/// <summary>
		/// Logs out when logged in, otherwise logs in asking for email and friends permissions. The
		/// success and result callbacks do nothing.
		/// </summary>
		private void onFacebookConnectToggleClick()
		{
			if(FacebookManager.instance.isLoggedIn())
			{
				FacebookManager.instance.logout();
			}
			else
			{
				List<string> requestedPermissions = new List<string>();
				requestedPermissions.Add("email");
				requestedPermissions.Add("user_friends");

				FacebookManager.instance.login(player, 
											   requestedPermissions, 
											   () => { }, 
											  (Facebook.Unity.IResult result) => { }, 
											   true);
			}
		}

		/// <summary>
		/// Credits a purchased pack: coins always, premium coins only when the pack has any.
		/// </summary>
		private void onPurchasePromotionScreen(CoinPackData pack, string reciept, string placement)
		{
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
			
			player.addBalance(pack.totalCoins);
			machineGUI.addToDisplayedBalance(pack.totalCoins);

            long premiumCoins = pack.premiumCoins;
            if (premiumCoins > 0)
            {
				player.addPremiumBalance(premiumCoins);
				machineGUI.addToDisplayedPremiumBalance(premiumCoins);

			}
		}

		private void onEmailPromotionScreen(long coins, long premiumCoins)
		{
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);

			player.addBalance(coins);
			machineGUI.setBalance(player.getBalance());

			if (premiumCoins > 0)
			{
				player.addPremiumBalance(premiumCoins);
				machineGUI.addToDisplayedPremiumBalance(premiumCoins);
			}
		}

		/// <summary>
		/// Queues the interstitial as a pause screen and reports it as shown once the screen is
		/// launched.
		/// </summary>
		private void onShowInterstital(Texture2D texture, InterstitialData ad)
		{
			addPauseLauncher("InterstitialScreen", (Screen screen) => {
				InterstitialScreen interstitial = screen.GetComponentInParent<InterstitialScreen>();
				interstitial.loadInterstitial(texture, ad, player);
				InterstitialManager.sharedManager().reportInterstitialShown(player, ad.placement, InterstitialManager.InterstitialSource.MELRIRIA);
			});
		}

		private void onSalePromoDisplay(Texture2D texture)
		{
			LogManager.sharedManager.Log("on Sale Promo Display Machine");
			// Sale promos are skipped while the coin store is open. The buy button opens the
			// store, and the promo closes when the store closes.
			if(!CoinStoreManager.instance.isCoinStoreOpen)
			{
				addPauseLauncher("SalePromoScreen", (Screen screen) => {
					AnalyticsManager.sharedManager().reportEvent("Opened Sale Promo");
					SalePromoScreen salePromo = screen.GetComponentInParent<SalePromoScreen>();
					salePromo.loadImage(texture);
					salePromo.onSalePromoBuy = (SalePromoScreen salePromoScreen) => {
						if (CoinStoreManager.instance.isCoinStoreOpen)
						{
							LogManager.sharedManager.LogError("Trying to open coin store from promo: coin store already open");
						}
						else
						{
							AnalyticsManager.sharedManager().reportEvent("Opened Coin Store from Sale Promo");
							tryOpenCoinStore(StoreCurrencyType.COINS, (ICoinStoreScreen coinStore) => {
								coinStore.onCoinStoreClosed += () => {
									salePromo.onClose();
								};
							});
						}
					};
					salePromo.onSalePromoClosed = () => {};
				});
			}
		}

		/// <summary>
		/// The gift is granted whether or not its texture loads. After a load it is granted when
		/// the gift screen's callback runs, and after a failed load it is granted at once.
		/// </summary>
		private void onSpecialGift(SpecialGift specialGift)
		{
			GameObject specialGiftScreen = ResourceManager.sharedManager.LoadPrefab("SpecialGiftScreen");
			
			specialGift.loadPromotionTexture(() => {
				GameObject giftScreen = Instantiate(specialGiftScreen);
				SpecialGiftScreen screen = giftScreen.GetComponent<SpecialGiftScreen>();
				screen.Show(specialGift, () => {
					player.addBalance(specialGift.Coins);
					player.addLevel(specialGift.Levels);
					player.addPremiumBalance(specialGift.PremiumCoins);

					machineGUI.setLevel(player.getLevel());
					machineGUI.setBalance(player.getBalance());
					machineGUI.setPremiumBalance(player.getPremiumBalance());

					Dictionary<string, string> parameters = new Dictionary<string, string>() 
					{
						{"gift_coins", specialGift.Coins.ToString()},
						{"gift_premium", specialGift.PremiumCoins.ToString()}
					};
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", parameters);
				});
			},
			() => {
				player.addBalance(specialGift.Coins);
				player.addLevel(specialGift.Levels);
				player.addPremiumBalance(specialGift.PremiumCoins);

				machineGUI.setLevel(player.getLevel());
				machineGUI.setBalance(player.getBalance());
				machineGUI.setPremiumBalance(player.getPremiumBalance());

				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"gift_coins", specialGift.Coins.ToString()},
					{"gift_premium", specialGift.PremiumCoins.ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("ADMIN_GIFT", parameters);
			});
		}

		/// <summary>
		/// Credits the reward from the free-coins video with the collect sound.
		/// </summary>
		public void onFreeCoinsVideoPromotionSeen(int reward)
		{
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
			
			player.addBalance(reward);
			machineGUI.setBalance(player.getBalance());
		}

		/// <summary>
		/// Opens the screen at once only when no spin is running and this is the only queued
		/// screen. Otherwise it waits for onPauseSpot, called by the view or by the previous screen
		/// closing.
		/// </summary>
		ScreenLauncher addPauseLauncher(string prefabName, System.Action<Screen> launchAction)
		{
			ScreenLauncher launcher = new ScreenLauncher(prefabName, machineSettings.MACHINE_TAG, launchAction);
			pauseScreenLaunchers.Enqueue(launcher);
			if(!isDuringSpin && pauseScreenLaunchers.Count == 1)
			{
				onPauseSpot();
			}
			return launcher;
		}

		void addPauseLauncherWithPrefab(GameObject prefab, System.Action<Screen> launchAction)
		{
			ScreenLauncher launcher = new ScreenLauncher(prefab, launchAction);
			pauseScreenLaunchers.Enqueue(launcher);
			if(!isDuringSpin && pauseScreenLaunchers.Count == 1)
			{
				onPauseSpot();
			}
		}

		/// <summary>
		/// Launches the head of the queue if it has not been launched. Its close callback dequeues
		/// it and runs this again for the next one. With an empty queue, a paused view is resumed.
		/// </summary>
		void onPauseSpot()
		{
			if(0 < pauseScreenLaunchers.Count)
			{
				ScreenLauncher launcher = pauseScreenLaunchers.Peek();
				// A launched head is left alone, so repeated pause-spot events while its screen is
				// open do nothing.
				if(!launcher.wasLaunched)
				{
					machineView.Pause();
					launcher.Launch(() => {
						pauseScreenLaunchers.Dequeue();
						onPauseSpot();
					});
				}
			}
			else if(machineView.isPaused())
			{
				machineView.Continue();
			}
		}

		/// <summary>
		/// While a spin runs, the auto-spin button stops all reels instead. The first premium spin
		/// shows the approval prompt before auto-spin starts.
		/// </summary>
		void onAutoSpin()
		{
			if(!isDuringSpin)
			{
				if(shouldPromptPremiumCoinSpin())
				{
					promptSpinPremiumCoinsFirstTime(isAutoSpin: true);
				}
				else
				{
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("AUTO_SPIN");
					isAutoSpinOn = true;
					foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
					{
						displayer.OnAutoSpinStatusChanged(isAutoSpinOn);
					}
					machineView.setIsAutoSpinOn(true);
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", machineSettings.MACHINE_TAG), null);
					machineGUI.showAutoSpin();
					spin();
				}
			}
			else
			{
				StopSpin(eReel.All);
			}
		}

		void onLanguageChange(object sender, System.EventArgs e)
		{
			// The rating prompt's labels are localized text, so they are rebuilt when the language
			// changes.
			setupUnirateMessages();
		}

		/// <summary>
		/// Resets every configured progressive jackpot to its initial value and shows the stored
		/// amounts.
		/// </summary>
		void setProgressiveJackpots()
		{
			foreach(ProgressiveJackpotParams progressiveJackpot in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
			{
				switch (progressiveJackpot.jackpotType)
				{
					case eJackpotType.BRONZE:
						player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG,
														   progressiveJackpot.initialJackpot);
						machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType, 
															   player.getBronzeJackpot(machineSettings.MACHINE_TAG));
						break;
					case eJackpotType.SILVER:
						player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG,
														   progressiveJackpot.initialJackpot);
						machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType,
																player.getSilverJackpot(machineSettings.MACHINE_TAG));
						break;
					case eJackpotType.GOLD:
						player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG,
														 progressiveJackpot.initialJackpot);
						machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType,
															   player.getGoldJackpot(machineSettings.MACHINE_TAG));
						break;
				}
			}
		}

		/// <summary>
		/// Fills the rating prompt's buttons and message with localized text that includes the app
		/// name.
		/// </summary>
		void setupUnirateMessages()
		{
			UniRate.Instance.cancelButtonLabel = LocalizationManager.sharedManager.GetTextValue("No, Thanks");
			UniRate.Instance.remindButtonLabel = LocalizationManager.sharedManager.GetTextValue("Remind me later");
			UniRate.Instance.rateButtonLabel = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.messageTitle = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate {0}"), GameConfig.data.APP_NAME);
			UniRate.Instance.message = string.Format(LocalizationManager.sharedManager.GetTextValue("Rate Message"), GameConfig.data.APP_NAME);
		}

		void SetupUnirate()
		{
			// Rating prompts are routed into the pause queue through ShowRateWindow instead of
			// opening directly.
			UniRate.Instance.OnPromptedForRating += ShowRateWindow;

			setupUnirateMessages();
		}

		void ShowRateWindow()
		{
			addPauseLauncher("RateWindow", (Screen s) => {
				AnalyticsManager.sharedManager().reportEvent("rate was prompted");
			});
		}

		/// <summary>
		/// Mirrors the free-bonus collect state and text on the collect button.
		/// </summary>
		void collectChange(string newCollectString, bool canCollect)
		{
			machineGUI.setCollectState(canCollect, newCollectString);
		}

		void onCoinStoreCollectChange(string newCollectString, bool canCollect)
		{
			// Also forwards the state to the coin store's collect widget when a store has been
			// opened.
			machineGUI.setCoinStoreCollectState(canCollect, newCollectString, player.hasTakenCoinStoreBonus);
			if(coinStoreCollectComponentObject != null)
			{
				CoinStoreCollectComponent coinStoreCollectComponent = coinStoreCollectComponentObject.GetComponent<CoinStoreCollectComponent>();
				if(coinStoreCollectComponent != null)
				{
					coinStoreCollectComponent.onStateChange(canCollect);
				}
			}
		}
		
		/// <summary>
		/// Collects the free bonus only when it is available, animates the balance over 2 seconds
		/// and refreshes the bet colors.
		/// </summary>
		void collectPressed()
		{
			if(AppEnvironment.instance.canCollect())
			{
				AppEnvironment.instance.Collect();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
				machineGUI.setBalance(player.getBalance(), 2.0f);

				Tools.ShootCoinsAt(machineGUI.collectButton.transform.position, machineGUI.getBalanceLabelPosition(), 2f, 20, this);
				updateBetColor();
			}
		}

		/// <summary>
		/// Does nothing when auto-spin is already off. Otherwise it tells every displayer, the view
		/// and the GUI.
		/// </summary>
		void StopAutoSpin()
		{
			if (isAutoSpinOn)
			{
				isAutoSpinOn = false;
				foreach( ISideExperienceDisplayer displayer in sideExperienceDisplayers ){
					displayer.OnAutoSpinStatusChanged( isAutoSpinOn );
				}
				machineView.setIsAutoSpinOn( false );
				machineGUI.disableAutoSpin();
			}
		}

		/// <summary>
		/// Bet up is enabled below the player's maximum index, and bet down above the machine's
		/// minimum index. At the player's maximum the up button is shown locked when the machine
		/// allows higher bets: machine max 9 with player max 6 locks at 6.
		/// </summary>
		void updateBetButtonsState()
		{
			int currentMaxBetIndex = getMaximalBetIndex();
			bool betUpState = currentBetIndex < currentMaxBetIndex;
			bool betDownState = currentBetIndex > LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);

            bool isSecretLocked = false;
            if (!betUpState)
            {
                isSecretLocked = currentBetIndex != machineSettings.getMaxBetIndex();
            }

			setBetUpState(betUpState, isSecretLocked);
			setBetDownState(betDownState);
			setMaxBetState(true);

			setMaxBetToggle(currentMaxBetIndex, currentBetIndex);
		}

		/// <summary>
		/// Bet info is refreshed first, since the total bet depends on the active lines.
		/// </summary>
		void updateLineButtonsState()
		{
			refreshGUIBetInfo();

			bool lineUpState = m_nActiveLines < (int)machineSettings.NUMBER_OF_LINES;
			bool lineDownState = m_nActiveLines>1;

			setLineUpState(lineUpState);
			setLineDownState(lineDownState);
		}

		void setLineUpState(bool state)
		{
			machineGUI.setLineUpButtonState(state);
		}

		void setLineDownState(bool state)
		{
			machineGUI.setLineDownButtonState(state);
		}

		/// <summary>
		/// Premium machines allow bets based on the current premium balance, and coin machines
		/// based on level and minimum bet. It returns -1 when no bet is possible.
		/// </summary>
		int getMaximalBetIndex()
		{
			if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
			{
				return machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count - 1;
			}
			return machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count - 1;
		}

		void setBetUpState(bool state, bool isLocked)
		{
			machineGUI.setBetUpButtonState(state, isLocked);
		}

		void setBetDownState(bool state)
		{
			machineGUI.setBetDownButtonState(state);
		}

		void setMaxBetState(bool state)
		{
			machineGUI.setMaxBetButtonState(state);
		}

		void setMaxBetToggle(int maxBetForPlayerIndex, int currentBetIndex)
		{
			machineGUI.updateMaxBetToggle(maxBetForPlayerIndex, currentBetIndex);
		}

		/// <summary>
		/// lowerBet stops only at index 0. Staying at or above the machine's minimum index relies
		/// on updateBetButtonsState disabling the down button there.
		/// </summary>
		void betDownPressed()
		{
			lowerBet();
			refreshGUIBetInfo();
			updateBetButtonsState();
			if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
			{
				player.setLastPremiumBetIndex(currentBetIndex);
			}
			else
			{
				player.setLastBetIndex (currentBetIndex);
			}	
			if(machineSettings.HAS_BET_SOUND)
            {
				playBetSound();
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"bet", getBet().ToString()}
			};
			AnalyticsManager.sharedManager().reportEvent("Lowered Bet", parameters);

			foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.onBetDownPressed();
			}
		}

        /// <summary>
        /// Marks each progressive jackpot active when the current bet reaches its minimum bet.
        /// </summary>
        void refreshProgressiveJackpots()
        {
	        long currentBet = getBet();
            foreach (ProgressiveJackpotParams jackpotParams in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
            {
	            machineGUI.setProgressiveJackpotStatus( jackpotParams.jackpotType, currentBet >= jackpotParams.minimumBet );
            }
        }

        /// <summary>
        /// Cycles through the bet sounds by steps above the minimum index. With 3 sounds, minimum
        /// index 2 and current index 7, it plays sound (7 − 2) % 3 = 2.
        /// </summary>
        private void playBetSound()
        {
	        if(machineSettings.data.BetSoundsList.Count > 0)
            {
				int minimumIndexBetForMachine = LevelComponent.getMinimumIndexbyAmount(minimumBetForMachine);
		        int indexOfBetSoundToPlay = (currentBetIndex - minimumIndexBetForMachine) % machineSettings.data.BetSoundsList.Count;
		        string betSoundToPlay = machineSettings.data.BetSoundsList[indexOfBetSoundToPlay];
				SoundManager.sharedManager().playEffect(betSoundToPlay, machineSettings.MACHINE_TAG);
			}
        }

		/// <summary>
		/// Single lines button that wraps around: after the last line it goes back to 1, so 20 of
		/// 20 becomes 1.
		/// </summary>
		void linesPressed()
		{
			if (machineSettings.ENABLE_LINE_CONTROL)
			{
				m_nActiveLines++;
				if (m_nActiveLines > (int)machineSettings.NUMBER_OF_LINES)
				{
					m_nActiveLines = 1;
				}
				refreshGUIBetInfo();
				refreshGUILineInfo();
				updateLineButtonsState();
				// The win-line display is stopped before the newly active lines are drawn.
				machineView.StopWinCoroutine();
				machineView.ShowAllActiveLines(m_nActiveLines);
			}
		}

		/// <summary>
		/// Unlike linesPressed, this clamps at the maximum instead of wrapping.
		/// </summary>
		void linesUpPressed()
		{
			if (machineSettings.ENABLE_LINE_CONTROL)
			{
				m_nActiveLines++;
				if (m_nActiveLines > (int)machineSettings.NUMBER_OF_LINES)
				{
					m_nActiveLines = (int)machineSettings.NUMBER_OF_LINES;
				}
				refreshGUIBetInfo();
				refreshGUILineInfo();
				updateLineButtonsState();
				machineView.StopWinCoroutine();
				machineView.ShowAllActiveLines(m_nActiveLines);
			}
		}

		/// <summary>
		/// Never goes below one active line.
		/// </summary>
		void linesDownPressed()
		{
			if (machineSettings.ENABLE_LINE_CONTROL)
			{
				m_nActiveLines--;
				if (m_nActiveLines < 1)
				{
					m_nActiveLines = 1;
				}
				refreshGUIBetInfo();
				refreshGUILineInfo();
				updateLineButtonsState();
				machineView.StopWinCoroutine();
				machineView.ShowAllActiveLines(m_nActiveLines);
			}
		}

		void refreshGUILineInfo()
		{
			machineGUI.setLines(m_nActiveLines);
		}

		/// <summary>
		/// Redraws bet and total bet, and marks the total as max when the index is at or above the
		/// player's maximum. It then updates jackpot eligibility and bet colors.
		/// </summary>
		void refreshGUIBetInfo()
		{
			machineGUI.setBet(getBet());

			long totalBet = getTotalBetWithFeatureTax();

			machineGUI.setTotalBet(totalBet, getMaximalBetIndex() <= currentBetIndex);
			
			// The eligibility banner applies only to a single non-progressive jackpot with peeking
			// on and an eligibility threshold above 1.
			if (machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY > 1 &&
				!machineSettings.data.jackpotConfiguration.hasProgressiveJackpots &&
				machineSettings.data.jackpotConfiguration.hasJackpot &&
				machineSettings.JACKPOT_CONFIGURATION.shouldPeekJackpot)
			{
				machineGUI.showJackpotEligibiltyBanner(5f, getBet() >= machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
			}

			if(machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				refreshProgressiveJackpots();
			}

			if (jackpotComponent != null)
			{
				jackpotComponent.refreshJackpots(getBet());
			}
			updateBetColor();
		}

		/// <summary>
		/// Total stake is bet × lines plus the tax share, truncated to a whole number. Bet 100 on
		/// 20 lines with a tax of 0.1 gives 2000 + 200 = 2200.
		/// </summary>
		long getTotalBetWithFeatureTax()
		{
			return (long)((getBet() * getLines()) + (getBet() * getLines()) *
				machineSettings.FEATURE_TAX_PERCENTAGE);
		}

		/// <summary>
		/// handleBetChange runs before the displayers are told, so they see the new bet.
		/// </summary>
		void betUpPressed()
		{
			raiseBet();
			handleBetChange(true);
			foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.onBetUpPressed();
			}
			if(machineSettings.HAS_BET_SOUND)
            {
				playBetSound();
			}
		}

		/// <summary>
		/// The previous bet is reported before the jump to the maximum.
		/// </summary>
		void maxBetPressed()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"previousBet", getBet().ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("MAX_BET_PRESSED", parameters);
		
			raiseBetToMaximum();
			handleBetChange(true);
			foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.onMaxBetPressed();
			}

		}

		/// <summary>
		/// Refreshes the GUI, stores the index as the last coin or premium bet, and reports the
		/// change. The max-bet hint appears only for user-driven changes that reach the maximum.
		/// </summary>
		private void handleBetChange(bool byUserSelection = false)
		{
			refreshGUIBetInfo();
			updateBetButtonsState();

			if(byUserSelection && getMaximalBetIndex() <= currentBetIndex)
			{
				machineGUI.showMaxBetSelected();
			}
			if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
			{
				player.setLastPremiumBetIndex(currentBetIndex);
			}
			else
			{
				player.setLastBetIndex(currentBetIndex);
			}
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"bet", getBet().ToString()}
			};
			AnalyticsManager.sharedManager().reportEvent("Raised Bet", parameters);
		}

		void infoPressed()
		{
			GameObject infoScreenPrefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", machineSettings.MACHINE_TAG);
			GameObject infoScreen = Instantiate(infoScreenPrefab) as GameObject;
			AnalyticsManager.sharedManager().reportEvent("Info Pressed");
		}

		void moreGamesPressed()
		{
			// With a lobby, the button leaves the machine after the exit check. Without one, it
			// queues the more-games screen once its images are loaded.
			if (GameConfig.data.HAS_LOBBY)
            {
				OnExitStage((bool shouldExitStage) => {
					if(shouldExitStage)
					{
						ExitStage();
					}
				});
			}
			else
			{
				AdManager.instance.showMoreGames((Texture2D background, List<Texture2D> textures) => {
					addPauseLauncher("MoreGamesScreen", (Screen screen) => {
						MoreGamesScreen moreGames = screen.GetComponentInParent<MoreGamesScreen>();
						List<MoreGamesTileData> moreGamesTileDatas = AdManager.instance.getMoreGamesTilesList();
						moreGames.loadMoreGames(moreGamesTileDatas, textures, background);
					});
				});
			}
		}

		/// <summary>
		/// If any displayer would lose progress on exit, the player confirms or cancels in a
		/// dialog. Otherwise the decision is true at once.
		/// </summary>
		void OnExitStage(System.Action<bool> ExitStageDecision)
		{
			bool shouldPromptProgressLoss = false;
			foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				if(displayer.shouldPromptProgressLossOnExit())
				{
					shouldPromptProgressLoss = true;
					break;
				}
			}

			if (shouldPromptProgressLoss)
			{
				Dialog promptDialog = DialogManager.sharedManager().displayDialog("Progress Loss", "YOU WILL LOSE ALL YOUR POSTCARD PIECES IF YOU EXIT THE MACHINE", "EXIT", "CANCEL", machineSettings.MACHINE_TAG);
				promptDialog.onButton1Press = () => {
					ExitStageDecision.Invoke(true);
				};

				promptDialog.onButton2Press = () => {
					ExitStageDecision.Invoke(false);
				};
			}
			else
			{
				ExitStageDecision.Invoke(true);
			}
		}

		/// <summary>
		/// Every displayer gets its exit hook before the stage changes.
		/// </summary>
		void CleanupBeforeExit()
		{
			foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				displayer.OnMachineExit();
			}
		}

		/// <summary>
		/// Leaves the machine. Displayers are cleaned up, and at most one of them may hand stage
		/// data to the next stage: the first non-null one is used and later ones are logged.
		/// </summary>
		void ExitStage()
		{	
			AdManager.instance.startTransition ();
			AdManager.instance.showPromotion (AdManager.EXIT_MACHINE_PLACEMENT);

			CleanupBeforeExit();

			IStageData exitMachineStageData = null;
			foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
			{
				IStageData res = displayer.getStageDataByContext (MachineStageDataContext.EXIT_MACHINE);
				if (res != null) 
				{
					if(exitMachineStageData == null)
					{
						exitMachineStageData = res;
					}
					else
					{
						LogManager.sharedManager.LogError ("Stage Response is already taken by a different SideExperience, we currently only support singular response");
					}
				}
			}

			// With the stage loader, the player returns to the previous stage only if it is a
			// lobby asset bundle, otherwise to the first stage.
			if(GameConfig.data.HAS_STAGE_LOADER)
			{
				string previousStageName = AppEnvironment.instance.PreviousStageName;
				if(GameConfig.data.getStageConfiguration(previousStageName).assetBundleType != AssetBundleType.Lobby)
				{
					previousStageName = GameConfig.data.FIRST_STAGE;
				}

				if(exitMachineStageData != null)
					AppEnvironment.instance.setPendingStageData(previousStageName, exitMachineStageData);

				LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, previousStageName, StageOpenTriggerType.OpenedFromAnotherStage);
			}
			else
			{
				if(exitMachineStageData != null)
					AppEnvironment.instance.setPendingStageData(GameConfig.data.FIRST_STAGE, exitMachineStageData);

				AppEnvironment.instance.ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OpenedFromAnotherStage);
			}
		}

		/// <summary>
		/// Collects the coin-store bonus. Coins fly from the store's collect button to the balance
		/// label at the button's depth.
		/// </summary>
		void onCoinstoreCollectPress()
		{
			if(AppEnvironment.instance.canCollectCoinStoreBonus())
			{
				AppEnvironment.instance.CollectCoinStoreBonus();
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);
				machineGUI.setBalance(player.getBalance(), 2.0f);
				Vector3 targetPosition = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, coinStoreCollectButtonPosition.z);
				Tools.ShootCoinsAt(coinStoreCollectButtonPosition, targetPosition, 2f, 20, this);
				updateBetColor();
			}
		}

		/// <summary>
		/// Opens the requested store. A null store result does nothing. The collect widget is wired
		/// when the store has one, and purchases credit coins and premium coins with flight
		/// animations before being reported.
		/// </summary>
		void tryOpenCoinStore(StoreCurrencyType currencyType, System.Action<ICoinStoreScreen> onGotCoinStore = null)
		{
			CoinStoreManager.instance.getCoinStore(machineSettings.MACHINE_TAG, gameObject, currencyType, (ICoinStoreScreen coinStore) => {
				if(coinStore != null)
				{
					CoinStoreCollectComponent coinStoreCollect = coinStore.getCoinstoreScreenObject().GetComponent<CoinStoreCollectComponent>();
					if(coinStoreCollect != null)
					{
						coinStoreCollectComponentObject = coinStoreCollect.gameObject;
						coinStoreCollect.setCollectState(AppEnvironment.instance.canCollectCoinStoreBonus(), player.hasTakenCoinStoreBonus);
						coinStoreCollect.setCollectAmount(AppEnvironment.instance.getCollectCoinStoreAmount());
						coinStoreCollect.onCollect += onCoinstoreCollectPress;
						coinStoreCollectButtonPosition = coinStoreCollect.collectButton.transform.position;
					}

					AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_OPEN");
					coinStore.onStorePurchase = (CoinPackData pack, string reciept) => {
						if (0 < pack.totalCoins)
						{
							Vector3 purchaseTargetPosition = coinStore.PurchasedItemPosition - new Vector3(0, 0, 1);
							Vector3 labelTargetPosition = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, purchaseTargetPosition.z);
							// Coins are credited at once. The balance label updates after the
							// success screen's callback when that screen is enabled, otherwise
							// right away.
							player.addBalance(pack.totalCoins);
							if(GameConfig.data.HAS_COIN_STORE_PURCHASE_SUCCESSFUL_SCREEN)
							{
								var prefab = ResourceManager.sharedManager.LoadPrefab("PurchaseSuccessfulScreen", machineSettings.MACHINE_TAG);
								var InitprefabObject = Instantiate(prefab) as GameObject;
								InitprefabObject.transform.parent = transform;
								var temp = (AbstractPurchaseSuccessfulScreen) InitprefabObject.GetComponent(typeof(AbstractPurchaseSuccessfulScreen));
								temp.InitScreen(pack.totalCoins, () => {
									Tools.ShootCoinsAt(purchaseTargetPosition , labelTargetPosition , 1f, 7, this );
									machineGUI.setBalance(player.getBalance());
								});
							}
							else
							{
								Tools.ShootCoinsAt(purchaseTargetPosition , labelTargetPosition , 1f, 7, this );
								machineGUI.setBalance(player.getBalance());
							}

						}

						if (0 < pack.premiumCoins)
						{
							Vector3 purchaseTargetPosition = coinStore.PurchasedItemPosition - new Vector3(0, 0, 1);
							Vector3 labelTargetPosition = new Vector3(machineGUI.getPremiumBalanceLabelPosition().x, machineGUI.getPremiumBalanceLabelPosition().y, purchaseTargetPosition.z);
							Tools.ShootPremiumCoinsAt(purchaseTargetPosition, labelTargetPosition, 1f, 7, this);
							player.addPremiumBalance(pack.premiumCoins);
							machineGUI.setPremiumBalance(player.getPremiumBalance());
						}


						CoinStoreManager.ReportPurchase(player, pack, reciept, coinStore.type.ToString(), "COIN_STORE", CoinStoreManager.instance.coinStoreSaleId);
					};
					coinStore.onCoinStoreClosed += () => {};

					if(onGotCoinStore != null)
					{
						onGotCoinStore(coinStore);
					}
				}
			});
		}

		void pressCoinStore()
		{
			tryOpenCoinStore(StoreCurrencyType.COINS);
		}

		void OnOpenPremiumStore()
		{
			tryOpenCoinStore(StoreCurrencyType.PREMIUM_COINS);
		}

		/// <summary>
		/// Falls back in order: the dynamic offer screen for coin machines when it is ready, then
		/// the regular store for the machine's currency when it can be shown, then a plain alert.
		/// </summary>
		void openNoMoreCoins()
		{
			AdManager.instance.ShowInterstitial("NoMoreCoins", true);
        AdManager.instance.showPromotion("NoMoreCoins");
			if(dynamicNoMoreCoins.isReadyToDisplay && machineSettings.CURRENCY_TYPE == CurrencyType.MELRIRIA_COINS)
			{
				List<CoinPackData> coinPacks = dynamicNoMoreCoins.getCoinPacks();
				var dynamicNoMoreCoinsScreen = DynamicNoMoreCoinsScreen.Create(coinPacks, transform, machineSettings.MACHINE_TAG);

				dynamicNoMoreCoins.loadDynamicNoMoreCoinsTexture((Texture2D texture, string saleId, bool showCoinsAmount) => {
					dynamicNoMoreCoinsScreen.Construct(texture, saleId,  showCoinsAmount);
				},
				() => {
					dynamicNoMoreCoinsScreen.Close();
				});

				dynamicNoMoreCoinsScreen.onOpenCoinStore = () => {
					tryOpenCoinStore(StoreCurrencyType.COINS);
				};

				dynamicNoMoreCoinsScreen.onPurchase = (CoinPackData pack, string reciept, string saleId) => {
					SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", machineSettings.MACHINE_TAG), null);

					if (0 < pack.totalCoins)
					{
						Vector3 purchaseTargetPosition = dynamicNoMoreCoinsScreen.getPurchasedItemPoistion(pack.coinPackTag) - new Vector3(0, 0, 1);
						Vector3 labelTargetPosition = new Vector3(machineGUI.getBalanceLabelPosition().x, machineGUI.getBalanceLabelPosition().y, purchaseTargetPosition.z);
						Tools.ShootCoinsAt(purchaseTargetPosition , labelTargetPosition , 1f, 7, this );
						player.addBalance(pack.totalCoins);
						machineGUI.setBalance(player.getBalance());
					}

					if (0 < pack.premiumCoins)
					{
						Vector3 purchaseTargetPosition = dynamicNoMoreCoinsScreen.getPurchasedItemPoistion(pack.coinPackTag) - new Vector3(0, 0, 1);
						Vector3 labelTargetPosition = new Vector3(machineGUI.getPremiumBalanceLabelPosition().x, machineGUI.getPremiumBalanceLabelPosition().y, purchaseTargetPosition.z);
						Tools.ShootPremiumCoinsAt(purchaseTargetPosition, labelTargetPosition, 1f, 7, this);
						player.addPremiumBalance(pack.premiumCoins);
						machineGUI.setPremiumBalance(player.getPremiumBalance());
					}

					CoinStoreManager.ReportPurchase(player, pack, reciept, CoinStoreManager.DYNAMIC_NO_MORE_COINS_SOURCE, "NoMoreCoins", saleId);
				};
			}
			else if (CoinStoreManager.instance.canStoreBeDsiplayed)
			{
				if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
				{
					tryOpenCoinStore(StoreCurrencyType.PREMIUM_COINS);
				}
				else
				{
					tryOpenCoinStore(StoreCurrencyType.COINS);
				}
			}
			else
			{
				string noMoreText = NO_MORE_COINS_TEXT;
				if(machineSettings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS)
				{
					noMoreText = NO_MORE_DIAMONDS_TEXT;
				}
				DialogManager.sharedManager().displayAlert(DialogManager.PURCHASE_ALERT, noMoreText,
					"OK", machineSettings.MACHINE_TAG);
			}
		}

		/// <summary>
		/// A retrigger during free spins, when the machine allows it, adds spins without a screen.
		/// Otherwise the scatter screen is shown and the spin result is adjusted when it closes.
		/// </summary>
		IEnumerator showWinScatter (IWin win)
		{
			int freeSpins = 0;
			if (machineSettings.data.scatterConfiguration.hasRetrigger && spinService.getCurrentFreeSpins() - win.getWinAmount() > 0)
			{
				// A fixed retrigger amount replaces the scatter's own award: with 10 spins won and
				// a fixed 5, the 10 are removed and 5 are added.
				if(machineSettings.data.scatterConfiguration.freeSpinsRetrigger > 0)
				{
					spinService.decreaseFreeSpinsFromSpinResult ((int)((ScatterWin)win).getWinAmount ());
					machineGUI.addedFreeSpinsAnimation(machineSettings.data.scatterConfiguration.freeSpinsRetrigger, false);
					ISpinResult spinResultAfterModification = spinService.addFreeSpinsToSpinResult(machineSettings.data.scatterConfiguration.freeSpinsRetrigger);
					machineView.changeSpinResult(spinResultAfterModification);
					freeSpins = machineSettings.data.scatterConfiguration.freeSpinsRetrigger;
				}
				else
				{
					machineGUI.addedFreeSpinsAnimation((int)win.getWinAmount(), false);
					freeSpins = (int)win.getWinAmount();
				}
				machineGUI.setFreeSpins(spinService.getCurrentFreeSpins() + 1, false);
				Dictionary<string, string> parameters = new Dictionary<string, string>() 
				{
					{"free_spins", freeSpins.ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER", parameters);
				// After half a second the GUI shows the service's count, unless the pending
				// follow-up is a side-experience spin.
				yield return new WaitForSeconds(0.5f);
				if(spinService.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN)
					machineGUI.setFreeSpins(spinService.getCurrentFreeSpins(), false);
                machineView.Continue();
			}
			else
			{
				if (machineSettings.data.useScenesInsteadOfScreens)
                {
					AsyncOperation scatterWinOperation = Application.LoadLevelAdditiveAsync(machineSettings.data.scatterConfiguration.scatterSceneName);
					yield return scatterWinOperation;
				}

				// When the screen closes, the scatter's DecreaseFreeSpins are removed, its
				// AdditionalFreeSpins are added, and the reported amount is the win minus the
				// decrease.
				ScatterWinScreenFactory.Create(machineSettings, win, gameObject, () => {
					spinService.decreaseFreeSpinsFromSpinResult (((ScatterWin)win).DecreaseFreeSpins);
					ISpinResult spinResultAfterModification = spinService.addFreeSpinsToSpinResult((int)((ScatterWin)win).AdditionalFreeSpins);
					machineView.changeSpinResult(spinResultAfterModification);
					freeSpins = (int)((ScatterWin)win).getWinAmount () - ((ScatterWin)win).DecreaseFreeSpins;
					Dictionary<string, string> parameters = new Dictionary<string, string>() 
					{
						{"free_spins", freeSpins.ToString()}
					};
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("SCATTER", parameters);
					machineGUI.setFreeSpins(spinService.getCurrentFreeSpins(), false);
					IBackgroundChanger backgroundChanger = getIBackgroundChanger();
					if (backgroundChanger != null)
					{
						backgroundChanger.ChangeBackground();
					}
					machineView.Continue();
				
				});
			}
		}
	
		/// <summary>
		/// Only classic machines with sticky wilds enabled use this. While the spin service says
		/// wilds stick, every new symbol index 10 gets an overlay. When sticking stops, all
		/// overlays are destroyed and cleared.
		/// </summary>
		void setStickyWildEffects()
		{
			bool sfxPlayedLastWild = false;
			if (machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
			{
				if (machineSettings.ENABLE_STICKY_WILDS && StickyWildSymbols != null)
				{
					// The cast works because Start creates a SpinService for every non-cascade
					// machine.
					SpinService thisSpinService = (spinService as SpinService);
					List<Reel> reels = machineView.getReelSystem().reelsList;

					List<string> WildSymbolSprites = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);

					if (thisSpinService.stickWilds)
					{
						for (int i = 0; i < reels.Count; i++)
						{
							for (int j = 0; j < reels[i].symbolList.Count; j++)
							{
								// Positions that already have an overlay are skipped, so each cell
								// gets at most one.
								if (StickyWildSymbols.ContainsKey(new Vector2(i, j)))
								{
									continue;
								}
								if (reels[i].symbolList[j].symbolIndex == 10)
								{
									AudioClip stickyWildSfx = null;
									// The sound clip is loaded only for the first new wild in this
									// call. Later ones in the same call pass a null clip.
									if (!sfxPlayedLastWild)
									{
										stickyWildSfx =
											ResourceManager.sharedManager.LoadSound("sticky_wild_sound",
												machineSettings.MACHINE_TAG);
										sfxPlayedLastWild = true;
									}
									Symbol stickyWild = machineView.getReelSystem().InstantiateSymbol(machineSettings.MACHINE_TAG);
									GameObject stickyWildObject = stickyWild.gameObject;

									// The overlay sits one unit closer to the camera on z than the
									// symbol it covers.
									stickyWildObject.transform.position = reels[i].symbolList[j].transform.position + new Vector3(0,0,-1);
									stickyWild.setSymbol(10, WildSymbolSprites, machineSettings.HEIGHT_CONFIGURATION);
									
									SymbolAnimator.StickyWildSpinEffect(stickyWildObject);
									SymbolAnimator.AddStickyWildLightEffect(stickyWildObject, machineSettings.MACHINE_TAG);

									StickyWildSymbols.Add(new Vector2(i, j), stickyWildObject);

									SoundManager.sharedManager().playEffectFromClip(stickyWildSfx);
								}
							}
						}

						foreach (GameObject StickyWild in StickyWildSymbols.Values)
						{
							SymbolAnimator.StickyWildSpinEffect(StickyWild);
						}
					}
					else
					{
						foreach (GameObject StickyWild in StickyWildSymbols.Values)
						{
							machineView.getReelSystem().DestroySymbol(StickyWild);
						}
						StickyWildSymbols.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Small sacks and big (diamond) sacks use different prefabs. Any other type logs an error
		/// and releases the flying-sack pause, so the spin can continue.
		/// </summary>
		void showFlyingSack(long winAmount, SackWinType sackType)
		{
			GameObject flyingSackPrefab = null;
			if (sackType == SackWinType.SMALL)
			{
				flyingSackPrefab = ResourceManager.sharedManager.LoadPrefab("flyingSackScreen", machineSettings.MACHINE_TAG);
			}
			else if (sackType == SackWinType.BIG)
			{
				flyingSackPrefab = ResourceManager.sharedManager.LoadPrefab("diamondSackScreen", machineSettings.MACHINE_TAG);
			}
			if (flyingSackPrefab == null)
			{
				LogManager.sharedManager.LogError("Could not show flying sack");
				machineView.Continue(FLYING_SACK_PAUSE_KEY);
				return;
			}
			GameObject flyingSackObject = Instantiate(flyingSackPrefab) as GameObject;
			IFlyingSackScreen flyingSack = (IFlyingSackScreen) flyingSackObject.GetComponent(typeof(IFlyingSackScreen));
			flyingSack.setOnClosedAction(onFlyingSackEnd);
			// The sack gets the untaxed bet × lines along with the win amount.
			flyingSack.setInitialCoinAmount(winAmount, (long) (getBet() * getLines()));
			flyingSack.informAboutCoinTargetPosition(machineGUI.getWinTextPosition());
			flyingSack.StartMoving();

		}

		/// <summary>
		/// The spin result is updated with whether the sack was caught, the amount is added to the
		/// win label, and the keyed pause is released.
		/// </summary>
		void onFlyingSackEnd(long flyingSackWinAmount, bool didCatch)
		{
			var spinResultAfterModification = spinService.addFlyingSackToSpinResult(didCatch, flyingSackWinAmount);
			machineView.changeSpinResult(spinResultAfterModification);
			currentWinAmount += flyingSackWinAmount;
			machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
			machineView.Continue(FLYING_SACK_PAUSE_KEY);
		}

		/// <summary>
		/// The bonus win is added to the win label only when the player closes the screen, and the
		/// view resumes at the same time.
		/// </summary>
		void showBonusWin(long i_BonusWin)
		{
			WinBonusScreen winBonusScreen = WinBonusScreen.Create(machineSettings.MACHINE_TAG, gameObject);
			winBonusScreen.BonusWin = i_BonusWin;
			winBonusScreen.onClosePressed += () => {
				currentWinAmount += i_BonusWin;
				machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				machineView.Continue();
			};
		}

		/// <summary>
		/// In scene mode the matching big, mega or ultra scene is loaded first. For any other type
		/// the operation stays null and the coroutine waits one frame instead.
		/// </summary>
		IEnumerator showBigWin(long i_WinAmount, BIG_WIN_TYPE bigWinType)
		{
			if (machineSettings.data.useScenesInsteadOfScreens)
            {
				AsyncOperation winOperation = null;
				switch (bigWinType)
				{
					case BIG_WIN_TYPE.BIG_WIN:
						winOperation = Application.LoadLevelAdditiveAsync("SceneWinBig");
						break;
					case BIG_WIN_TYPE.MEGA_WIN:
						winOperation = Application.LoadLevelAdditiveAsync("SceneWinMega");
						break;
					case BIG_WIN_TYPE.ULTRA_WIN:
						winOperation = Application.LoadLevelAdditiveAsync("SceneWinUltra");
						break;
				}
				
				yield return winOperation;
			}

			IBigWinScreen winBigScreen = BigWinScreenFactory.Create(machineSettings, bigWinType, i_WinAmount, gameObject, getTotalBetWithFeatureTax (), isAutoSpinOn);
			// Closing the screen resumes the view and logs a rating event.
			winBigScreen.Show(() => {
				machineView.Continue();
				UniRate.Instance.LogEvent(true);
			});
			switch (bigWinType)
			{
				case BIG_WIN_TYPE.BIG_WIN:
					AdManager.instance.showPromotion (AdManager.BIG_WIN_PLACEMENT);
					break;
				case BIG_WIN_TYPE.MEGA_WIN:
					AdManager.instance.showPromotion (AdManager.MEGA_WIN_PLACEMENT);
					break;
				case BIG_WIN_TYPE.ULTRA_WIN:
					AdManager.instance.showPromotion (AdManager.ULTRA_WIN_PLACEMENT);
					break;
				default:
					break;
			}
		}

		void openSettings()
		{
			ISettingsScreen settingsScreen = SettingsScreen.Create(machineSettings.MACHINE_TAG, player.getDeviceId(), gameObject, player);
			settingsScreen.onMoreCoins += openFreeCoinsPromotionScreen;
			AnalyticsManager.sharedManager().reportEvent("Opened Settings");
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("SETTINGS_OPENED");
		}

		/// <summary>
		/// Opens the fan page with the device id and app id added as query parameters.
		/// </summary>
		void openFanPage()
		{
			string address = LANVIREL_URL_ADDRESS;
			address += "?";

			address += "device_id=" + player.getDeviceId();

			address += "&";

			address += "app_id=" + GameConfig.data.APP_ID;

			Tools.openUrl(address);
		}

		void openContactUs()
		{
			var prefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", machineSettings.MACHINE_TAG);
			var prefabObject = Instantiate(prefab) as GameObject;
			var contactScreen = prefabObject.GetComponent<ContactUsScreen>();
			contactScreen.resourceTag = machineSettings.MACHINE_TAG;

			contactScreen.setSupportFormData(player);

			AnalyticsManager.sharedManager().reportEvent("Opened Contact Us", null);
		}
		
		/// <summary>
		/// The more-coins screen gets the collect amount for the player's level, the Facebook
		/// reward and a gem reward fixed at 0.
		/// </summary>
		void openFreeCoinsPromotionScreen()
		{
			int playerCollectAmount = AppEnvironment.instance.getCollectAmountForLevel(player.getLevel());
			int facebookRewardAmount = GameConfig.data.getFBConnectRewardForPlayer(player);
			int freeGemsReward = 0;

			var promotionScreen = MoreCoinsScreen.Create(machineSettings.MACHINE_TAG, player, playerCollectAmount, facebookRewardAmount, freeGemsReward, (int coinsReward) => {
				onFreeCoinsVideoPromotionSeen(coinsReward);
			}, onFacebookConnectFBPromotionScreen);

			AnalyticsManager.sharedManager().reportEvent("Opened Free Coins Promotion Screen", null);
		}

		void openPayTable()
		{
			GameObject infoPrefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", machineSettings.MACHINE_TAG);
			GameObject infoScreenObj = Instantiate(infoPrefab) as GameObject;
			IInfoScreen infoScreen = (IInfoScreen)infoScreenObj.GetComponent(typeof(IInfoScreen));
			if (infoScreen != null)
			{
				// The pay table takes its sprite collection from the first symbol of the first
				// reel.
				infoScreen.setSymbolSprites(machineView.getReelSystem().reelsList[0].symbolList[0].sprite.Collection);
				infoScreen.setPayValues(spinService.getPayTable);
			}
			AnalyticsManager.sharedManager().reportEvent("Info Pressed", null);
		}

		/// <summary>
		/// Pauses the view and stops the win-line display before queueing the gamble screen.
		/// onGambleEnd resumes the view.
		/// </summary>
		void openGambleScreen()
		{
			machineView.Pause();
			machineView.StopWinCoroutine();
			addPauseLauncher("GambleScreen", (Screen screen) => {
				GameObject gambleObject = screen.gameObject;
				IGambleScreen gambleScreen = (IGambleScreen)gambleObject.GetComponent(typeof(IGambleScreen));
				if (gambleScreen != null)
				{
					gambleScreen.Show(spinService.LastWinAmount, machineSettings.CONSTANT_GAMBLE_PAYOUT);
					gambleScreen.onGamble += gamble;
					gambleScreen.onScreenClose += onGambleEnd;
				}
				AnalyticsManager.sharedManager().reportEvent("GAMBLE_PRESSED", Reporter.makeStandardReport(player));
			});
			
		}

		IGambleResult gamble(float odds, long bet)
		{
			return spinService.gamble(odds, bet);
		}

		/// <summary>
		/// A result with bet 0 changes nothing. Otherwise the gamble result replaces the win amount
		/// instead of adding to it.
		/// </summary>
		void onGambleEnd(IGambleResult result)
		{
			if (machineView.isPaused()) { machineView.Continue(); }
			if(result.bet != 0)
			{
				currentWinAmount = result.winAmount;
				machineGUI.setWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				machineGUI.setBalance(player.getBalance());
			}
		}

		/// <summary>
		/// The chosen speed is stored before spin runs. The first premium spin goes through the
		/// approval prompt instead.
		/// </summary>
		void spinPressed(SPIN_SPEED_SETTINGS speed)
		{
			e_spinSpeed = speed;
			if(shouldPromptPremiumCoinSpin())
			{
				promptSpinPremiumCoinsFirstTime();
			}
			else
			{
				spin();
			}
		}

		void onSpinspeedChanged(SPIN_SPEED_SETTINGS newSpeed)
		{
			// Saves the quick-spin preference that Start reads on the next visit.
			player.quickSpinSelected = newSpeed == SPIN_SPEED_SETTINGS.QUICK;
			Dictionary<string, string> parameters = new Dictionary<string, string>() 
			{
				{"spinSpeedSettings", newSpeed.ToString()}
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SPIN_SPEED_CHANGED", parameters);
			e_spinSpeed = newSpeed;
		}

		/// <summary>
		/// Sets the index to the top of the same bet list getMaximalBetIndex uses, without calling
		/// it.
		/// </summary>
		void raiseBetToMaximum()
		{
			if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
				currentBetIndex = machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count - 1;
			else
				currentBetIndex = machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count - 1;
		}

		/// <summary>
		/// Moves up one step only when the index is below the top of the allowed list.
		/// </summary>
		public void raiseBet()
		{
            if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
            {
	            if ( currentBetIndex < machineSettings.GetPossiblePremiumBets( player.getPremiumBalance() ).Count - 1 )
                {
		            ++currentBetIndex;
	            }
            }
            else
            {
	            if ( currentBetIndex < machineSettings.GetPossibleBets( player.getLevel(), minimumBetForMachine ).Count - 1 )
	            {
		            ++currentBetIndex;
	            }
            }
		}

		public void lowerBet()
		{
			if(currentBetIndex > 0)
			{
				--currentBetIndex;
			}
		}

		/// <summary>
		/// Premium bets come from a list built from the current premium balance, so the same index
		/// can map to a different bet as the balance changes. An index outside the list gives 1.
		/// </summary>
		public long getBet()
		{
			if(machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
            {
                if (currentBetIndex >= 0 && currentBetIndex < machineSettings.GetPossiblePremiumBets(player.getPremiumBalance()).Count)
                {
                    return machineSettings.GetPossiblePremiumBets(player.getPremiumBalance())[currentBetIndex];
                }
            }
			else
            {
				if (currentBetIndex >= 0 && currentBetIndex < machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine).Count)
				{
					return machineSettings.GetPossibleBets(player.getLevel(), minimumBetForMachine)[currentBetIndex];
				}
			}

		 
			return 1;
		}

		/// <summary>
		/// With line control off, every line is played regardless of m_nActiveLines.
		/// </summary>
		public int getLines()
		{
			if(f_isLineControlEnabled)
			{
				return m_nActiveLines;
			}
			return (int)machineSettings.NUMBER_OF_LINES;
		}

		bool isReelsStartedMoving()
		{
			return machineView.IsSpinAnimationInProgress();
		}

		/// <summary>
		/// Ignored unless the reels are still spinning. eReel.All stops every column, and any other
		/// value stops that one reel index.
		/// </summary>
		void StopSpin(eReel reel)
		{
			if (!isReelsStartedMoving())
			{
				return;
			}
			LogManager.sharedManager.Log("Spin stopped");
			machineGUI.DisableSpinButton();
			isStopSpinPressed = true;
			if (reel == eReel.All)
			{
				for(int i = 0; i < machineDimensions.numOfColumns; i++)
				{
					machineView.StopReelMovement((int)i);
				}
			}
			else
			{
				machineView.StopReelMovement((int)reel);
			}
		}

		bool IsOKToSpin()
		{
			return machineView.IsDisplayingLineResults();
		}

		/// <summary>
		/// One button handles spin, stop and auto-spin off. With stop-spin enabled, a manual press
		/// during a spin stops the reels and a press during auto-spin only ends auto-spin. Without
		/// stop-spin, presses during a manual spin are ignored.
		/// </summary>
		void spin()
		{
			machineGUI.DisableGambleButton();
			if (isStopSpinEnabled)
			{
				if (isDuringSpin && isStopSpinPressed && !IsOKToSpin())
				{
					// Do nothing
				}
				else if (isDuringSpin && !isStopSpinPressed && isAutoSpinOn)
				{
					isStopSpinPressed = true;
					StopAutoSpin();
					if (isStopSpinEnabled && machineView.IsSpinAnimationInProgress())
					{
						machineGUI.DisableSpinButton();
					}
				}
				else if (isStopSpinEnabled && isDuringSpin && !isStopSpinPressed && !isAutoSpinOn)
				{
                    if(machineSettings.MACHINE_TYPE != MachineType.CASCADE)
                    {
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("MANUAL_STOP_SPIN");
					}
					StopSpin(eReel.All);
				}
				else if (!isDuringSpin)
				{
					performSpin();
				}
			}
			else
			{
				if (isDuringSpin && !isAutoSpinOn)
				{
					// Do nothing
				}
				else if (isDuringSpin && isAutoSpinOn)
				{
					isStopSpinPressed = true;
					StopAutoSpin();
				}
				else
				{
					performSpin();
				}
			}
		}

		/// <summary>
		/// Starts a new spin when the player can pay for it or a gifted spin is used. Otherwise it
		/// ends auto-spin and opens the no-more-coins flow.
		/// </summary>
		void performSpin()
		{
			machineGUI.onPerformSpin();
			setStickyWildEffects();
			if(machineSettings.HAS_SPIN_START_SOUND)
            {
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("spin_start_sound", machineSettings.MACHINE_TAG), null);
			}

			long bet = getBet();
			bool playerCanPlay = false;

			bool didUseGiftSpin = false;
			// A gifted spin is used before the affordability check, so it never charges the
			// player.
			if (giftedFreeSpins > 0)
            {
				didUseGiftSpin = true;
				giftedFreeSpins--;
            }

			// Bet 50 on 10 lines with a tax of 0.2 costs 500 + 100 = 600 coins.
			long currentBetAmountBeforeTax = bet * getLines();
			long currentBetAmountAfterTax = (long)(currentBetAmountBeforeTax
							  + currentBetAmountBeforeTax * machineSettings.FEATURE_TAX_PERCENTAGE);

			if (!didUseGiftSpin)
            {
                if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
                {
                    // Premium machines check only the per-line bet, without lines or tax. For any
                    // currency other than premium and coins, playerCanPlay stays false.
                    playerCanPlay = player.canPremiumBet(bet);
                }
                else if (machineSettings.data.currencyType == CurrencyType.MELRIRIA_COINS)
                {
                    playerCanPlay = player.canBet(currentBetAmountAfterTax);
                }
            }

            if (playerCanPlay || didUseGiftSpin)
			{
				isStopSpinPressed = false;
				if (isStopSpinEnabled && !isAutoSpinOn)
				{
					if (machineSettings.MACHINE_TYPE == MachineType.CASCADE || machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
					{
						machineGUI.spinButton.SetButtonText("STOP");
					}
				}

                if (!didUseGiftSpin)
                {
                    if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS)
                    {
                        // The label shows the balance after the bet straight away.
                        // spinService.spin removes the real amount according to
                        // removeTotalBetFromBalance.
                        machineGUI.setPremiumBalance(player.getPremiumBalance() - bet);
                    }
                    else
                    {
                        machineGUI.setBalance(player.getBalance() - currentBetAmountAfterTax);
                    }
                }

                SpinOptions spinOptions = new SpinOptions();
                spinOptions.removeTotalBetFromBalance = !didUseGiftSpin;

                ISpinResult result = spinService.spin(bet, getLines(), spinOptions);

				if(jackpotComponent != null)
					jackpotComponent.updateOnSpin(bet);

				// Set to 0 before the view starts, so win handlers for this spin add onto zero.
				currentWinAmount = 0;

				if (lineWinGainAnimation != null)
				{
					lineWinGainAnimation.Reset();
				}

				// A reset still pending from the previous spin is cancelled, and the label is
				// reset now instead.
				if (null != _resetWinAmountCoroutine)
				{
					StopCoroutine(_resetWinAmountCoroutine);

					machineGUI.resetWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
				}

				// The win label is reset after one second.
				_resetWinAmountCoroutine = StartCoroutine(ResetWinAmountCoroutine());

				if(machineSettings.data.jackpotConfiguration.hasQuickHitJackpot)
				{
					machineGUI.shouldEnableQuickHitTooltips(false);
				}

				machineGUI.setButtonsToInSpinState(true, machineSettings.MACHINE_TYPE, machineSettings.ENABLE_STOP_SPIN);
				// Set only after the view has its result. From here until spinEnded, pause screens
				// wait in the queue.
				isDuringSpin = true;
				if(isAutoSpinOn)
				{
					machineView.show(result, DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY, e_spinSpeed);
				}
				else
				{
					machineView.show(result, e_spinSpeed);
				}

				SoundManager.sharedManager().playSpinSound(machineSettings.MACHINE_TAG, machineSettings.data.RandomSpinSounds);
				AnalyticsManager.sharedManager().reportEvent("Spin Pressed");
				foreach(ISideExperienceDisplayer displayer in sideExperienceDisplayers)
				{
					displayer.DisplaySideExperienceOnSpinStart(result);
				}

				// The sliding offer stays disabled until spinEnded enables it.
				if(slidingOfferScreen != null)
				{
					slidingOfferScreen.Disable();
				}
			}
			else
			{
				if (isAutoSpinOn)
				{
					StopAutoSpin();
				}

				LogManager.sharedManager.Log("player cannot bet this amount");
				openNoMoreCoins();
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("NO_MORE_COINS");
			}
		}

		/// <summary>
		/// Clears its own handle when done, so performSpin knows no reset is pending.
		/// </summary>
		IEnumerator ResetWinAmountCoroutine()
		{
			yield return new WaitForSeconds(1.0f);
			machineGUI.resetWinAmount(currentWinAmount, getTotalBetWithFeatureTax());
			_resetWinAmountCoroutine = null;
		}

		/// <summary>
		/// The view calls this to get the next result of a follow-up spin such as free spins. It
		/// returns null when none is pending.
		/// </summary>
		ISpinResult onNextSpinRequest()
		{
			ISpinResult returnedResult = null;
			int currentNumberOfLines = getLines();
			long currentBet = getBet();

			if(spinService.hasFollowUpSpin() != FOLLOW_UP_SPIN_TYPE.NOT_FOLLOW_UP_SPIN)
			{
				if(spinService.isFollowUpSpinScatter())
				{
					machineGUI.setFreeSpins(spinService.getCurrentFreeSpins(), false);
				}

				foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
				{
					displayer.DisplaySideExperienceOnFollowUpSpin(returnedResult);

					// A displayer can force default speed for this follow-up spin only. It can
					// also turn off stop-spin until spinEnded restores it.
					if(displayer.shouldDisableQuickSpin)
					{
						machineView.overrideSpinSpeedThisSpin(SPIN_SPEED_SETTINGS.DEFAULT);
					}

					if(displayer.shouldDisableStopSpin)
					{
						isStopSpinEnabled = false;
						machineGUI.DisableSpinButton();
					}
				}

				returnedResult = spinService.spin(currentBet, currentNumberOfLines, null);
			}

			return returnedResult;
		}

		/// <summary>
		/// Marks the indication as seen while checking, so it returns true at most once per player.
		/// </summary>
		bool shouldPromptPremiumCoinSpin()
		{
			if (machineSettings.data.currencyType.Equals(CurrencyType.PREMIUM_COINS)
				&& !player.seenPremiumCoinsSpinIndication)
			{
				player.seenPremiumCoinsSpinIndication = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// The prompt's approval calls onPremiumSpinDecisionAutoSpin or onPremiumSpinDecision. A
		/// decline leaves the machine idle.
		/// </summary>
		void promptSpinPremiumCoinsFirstTime(bool isAutoSpin=false)
		{
			var spawnedPrefab = Instantiate(ResourceManager.sharedManager.LoadPrefab("premiumspinprefab", machineSettings.MACHINE_TAG));
			PremiumCoinSpinIndicationScript indicationScript = spawnedPrefab.GetComponent<PremiumCoinSpinIndicationScript>();
			if (isAutoSpin)
			{
				indicationScript.onPremiumSpinApprovalClick += onPremiumSpinDecisionAutoSpin;
			}
			else
			{ 
				indicationScript.onPremiumSpinApprovalClick += onPremiumSpinDecision;
			}
		}

		void onPremiumSpinDecision(bool spinDecision)
		{
			if(spinDecision)
			{
				spin();
			}
		}

		/// <summary>
		/// On approval it turns on auto-spin the same way onAutoSpin does and starts the first
		/// spin.
		/// </summary>
		void onPremiumSpinDecisionAutoSpin(bool spinDecision)
		{
			if (spinDecision)
			{
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("AUTO_SPIN");
				isAutoSpinOn = true;
				foreach (ISideExperienceDisplayer displayer in sideExperienceDisplayers)
				{
					displayer.OnAutoSpinStatusChanged(isAutoSpinOn);
				}
				machineView.setIsAutoSpinOn(true);
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("auto_spin_sound", machineSettings.MACHINE_TAG), null);
				machineGUI.showAutoSpin();
				spin();
			}
		}
		
		/// <summary>
		/// Advances jackpot timers, pops out the jackpot bar, and keeps the spin button enabled
		/// while the reels move in a manual spin with stop-spin on.
		/// </summary>
		void Update()
		{
			if (GameConfig.data != null && machineSettings.JACKPOT_CONFIGURATION.hasJackpot)
			{
				jackpotTickCounter[0] += Time.deltaTime;
				// Subtracting the interval keeps the leftover time. With a 0.5 s interval and 0.52
				// s accumulated, the jackpot rises once and 0.02 s carries over. At most one rise
				// happens per frame.
				if (jackpotTickCounter[0] > machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds)
				{
					jackpotTickCounter[0] -= machineSettings.JACKPOT_CONFIGURATION.jackpotRiseIntervalSeconds;
					machineData.Jackpot += machineSettings.JACKPOT_CONFIGURATION.jackpotRisePerTick;
					machineGUI.setJackpot(machineData.Jackpot);
				}

				if (machineSettings.JACKPOT_CONFIGURATION.shouldPeekJackpot)
				{
					jackpotPeekCounter += Time.deltaTime;
					if (jackpotPeekCounter > machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds)
					{
						jackpotPeekCounter -= machineSettings.JACKPOT_CONFIGURATION.jackpotPeekIntervalSeconds;
						machineGUI.popOutJackpotBar(10f);
					}
				}
			}
			if (isStopSpinEnabled && isDuringSpin && !isAutoSpinOn)
			{
				// The button is disabled once the reels have stopped and a special result is about
				// to be shown, and enabled while they are still moving.
				if (!isStopSpinPressed && !machineView.IsSpinAnimationInProgress() && machineView.hasSpecialResultToDisplay())
				{
					machineGUI.DisableSpinButton();
				}
				else if(!isStopSpinPressed && machineView.IsSpinAnimationInProgress())
				{
					machineGUI.EnableSpinButton();
				}
			}

			if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
			{
				jackpotTickCounter[0] += Time.deltaTime;
				jackpotTickCounter[1] += Time.deltaTime;
				jackpotTickCounter[2] += Time.deltaTime;
                // Stored jackpots are base values. The display multiplies them by the bet
                // multiplier when it is configured, otherwise by 1.
                long currentJackpotMultiplier = machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.hasBetMultiplier ? ProgressiveJackpot.GetJackpotMultiplierByBet(getBet(), machineSettings.data.jackpotConfiguration.progressiveJackpotConfig) : 1;

                foreach (ProgressiveJackpotParams progressiveJackpot in machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots)
                {
					switch(progressiveJackpot.jackpotType)
					{
						case eJackpotType.BRONZE:
							// Bronze rises by the full amount every interval, silver by half every
							// half interval, and gold by a quarter every quarter interval. With
							// 100 per 2 s: bronze +100 every 2 s, silver +50 every 1 s, gold +25
							// every 0.5 s.
							if (jackpotTickCounter[0] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds)
							{
								player.setBronzeProgressiveJackpot(machineSettings.MACHINE_TAG, player.getBronzeJackpot(machineSettings.MACHINE_TAG) + progressiveJackpot.jackpotRisePerTick);
								machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType, player.getBronzeJackpot(machineSettings.MACHINE_TAG) * currentJackpotMultiplier);
								jackpotTickCounter[0] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds;
							}	
							break;
						case eJackpotType.SILVER:
							if (jackpotTickCounter[1] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 2f)
							{
								player.setSilverProgressiveJackpot(machineSettings.MACHINE_TAG, player.getSilverJackpot(machineSettings.MACHINE_TAG) + progressiveJackpot.jackpotRisePerTick / 2);
								machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType, player.getSilverJackpot(machineSettings.MACHINE_TAG) * currentJackpotMultiplier);
								jackpotTickCounter[1] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 2f;
							}	
							break;
						case eJackpotType.GOLD:
							if (jackpotTickCounter[2] > machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 4f)
							{
								player.setGoldProgressiveJackpot(machineSettings.MACHINE_TAG, player.getGoldJackpot(machineSettings.MACHINE_TAG) + progressiveJackpot.jackpotRisePerTick / 4);
								machineGUI.setProgressiveJackpotAmount(progressiveJackpot.jackpotType, player.getGoldJackpot(machineSettings.MACHINE_TAG) * currentJackpotMultiplier);
								jackpotTickCounter[2] -= machineSettings.data.jackpotConfiguration.progressiveJackpotConfig.jackpotRiseIntervalSeconds / 4f;
							}	
							break;
						default:
							break;
					}
                }
			}
            else if (jackpotComponent != null)
			{
				jackpotTickCounter[0] += Time.deltaTime;
				// The quick-hit component decides whether a tick happened. Only then is its
				// interval subtracted from the timer.
				bool shouldSubtractJackpots = jackpotComponent.updateOnTick(jackpotTickCounter[0]);
				if (shouldSubtractJackpots)
					jackpotTickCounter[0] -= machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.jackpotRiseIntervalSeconds;
			}
		}

		/// <summary>
		/// On resume, the no-more-coins offer is polled again unless it is already ready.
		/// </summary>
		private void OnApplicationPause(bool isApplicationPaused)
		{
			if (!isApplicationPaused)
			{
				if (dynamicNoMoreCoins != null)
				{
					if (!dynamicNoMoreCoins.isReadyToDisplay)
					{
						dynamicNoMoreCoins.pollServer(player);
					}
				}
				else
				{
					LogManager.sharedManager.LogError("Tried to poll null dynamic no more coins!");
				}
			}
		}

		/// <summary>
		/// Removes the handlers Start added. Inbox handlers are removed only when the inbox service
		/// was set up. Ad and rating handlers are skipped when those singletons were already
		/// destroyed.
		/// </summary>
		void OnDisable()
		{
			AppEnvironment.instance.onCollectChange -= collectChange;
			AppEnvironment.instance.onCoinStoreCollectChange -= onCoinStoreCollectChange;
			AppEnvironment.instance.onSpecialGift -= onSpecialGift;
			AppEnvironment.instance.onSyncedFromServer -= OnSyncFromServer;

			if (!AdManager.wasDestroyed)
			{
				AdManager.instance.onShowNetworkInterstital -= onShowInterstital;
				AdManager.instance.onSalePromoDisplay -= onSalePromoDisplay;
				AdManager.instance.onShowPromotion -= onShowPromotion;
			}
			if (!UniRate.wasDestroyed)
			{
				UniRate.Instance.OnPromptedForRating -= ShowRateWindow;
			}

			ResourceManager.sharedManager.onLanguageChange -= onLanguageChange;
			machineView.onDisplayResult -= onSpinResultDisplay;
			machineView.onWin -= onWin;
			machineView.onSpinEnd -= spinEnded;
			machineView.onSpinStart -= spinStarted;
			machineView.onNextSpinRequest -= onNextSpinRequest;
			machineView.onStopSpinAvailable -= onStopSpinAvailableToPerform;
			machineView.onSpinAnimationEnd -= spinAnimationEnded;
			machineView.onPauseSpot -= onPauseSpot;
			machineGUI.onBetDownPressed -= betDownPressed;
			machineGUI.onBetUpPressed -= betUpPressed;
			machineGUI.onMaxBetPressed -= maxBetPressed;
			machineGUI.onSpinPressed -= spinPressed;
			machineGUI.onSpinSpeedChanged -= onSpinspeedChanged;
			machineGUI.onCollectPressed -= collectPressed;
			machineGUI.onMoreGamesPressed -= moreGamesPressed;
			machineGUI.onOpenStorePressed -= pressCoinStore;
			machineGUI.onSettingsPressed -= openSettings;
			machineGUI.onAutoSpin -= onAutoSpin;
			machineGUI.onAutoSpinStopped -= StopAutoSpin;
			machineGUI.onMoreCoinsPressed -= openFreeCoinsPromotionScreen;

            if (GameConfig.data.HAS_INBOX_SERVICE)
            {
                inboxService.onBalanceAdd -= InboxService_onBalanceAdd;
                inboxService.onMessageCountChange -= InboxService_onMessageCountChange;
                inboxService.OnOpenStore -= InboxService_OnOpenStore;
                inboxService.onSendGift -= InboxService_OnSendGift;
                inboxService.onFreeSpinsGiftAdd -= InboxService_onFreeSpinsGiftAdd;
            }
		}
	}
}
