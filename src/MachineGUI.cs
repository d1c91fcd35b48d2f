/*
 * Runs the slot machine's on-screen controls. It binds tk2d buttons and drop-down menu callbacks
 * to private handlers, which re-raise each press as a public event or Action field for the game
 * logic. It also exposes setters that push bet, win, balance, level, jackpot and free-spin values
 * into text components and helper objects. Awake resolves the text components and builds the
 * balance and level helpers, setMachineSettings adds optional jackpot and free-spin prefabs, and
 * Start wires the buttons. Spin, collect and bet-button state is kept in fields so
 * setButtonsToInSpinState can restore controls after a spin, and OnDestroy stops the tracked
 * tweens.
 */
using UnityEngine;
using System.Collections;

using MelriRia.GUI;
using MelriRia;

public class MachineGUI : MonoBehaviour
{


		/// <summary>
		/// Parameterless delegate types that back the press events declared below. Some events
		/// reuse another's type: onMoreCoinsPressed uses moreGamesPressed, and
		/// onGambleButtonPressed uses payTablePressed.
		/// </summary>
		public delegate void betUpPressed ();

		public delegate void betDownPressed ();

		public delegate void LinesUpPressed();

		public delegate void LinesDownPressed();

		public delegate void LinesPressed();

		public delegate void maxBetPressed ();

		/// <summary>
		/// Carries the speed currently chosen on the spin button, so subscribers know which reel
		/// speed the press asked for.
		/// </summary>
		public delegate void spinPressed (SPIN_SPEED_SETTINGS speed);

		public delegate void OnSpinSpeedChanged (SPIN_SPEED_SETTINGS speed);

		public delegate void collectPressed ();

		public delegate void infoPressed ();

		public delegate void moreGamesPressed ();

		public delegate void openStorePressed ();

		public delegate void settingsPressed ();

		public delegate void contactUsPressed ();

		public delegate void fanPagePressed ();

		public delegate void payTablePressed ();

		public delegate void gamblePressed ();

		public delegate void moreCoinsPressed ();

		/// <summary>
		/// Screen anchors moved by the barsOffset setter and toggled by HideBars and ShowBars. Any
		/// of them may be left unassigned; each use checks for null.
		/// </summary>
		[SerializeField] private tk2dCameraAnchor	m_BottomAnchor;
		[SerializeField] private tk2dCameraAnchor	m_TopAnchor;
		[SerializeField] private tk2dCameraAnchor	m_TopLeftAnchor;
		[SerializeField] private tk2dCameraAnchor	m_TopRightAnchor;

		/// <summary>
		/// Several of these events are raised without a null check (bet up/down, max bet, collect,
		/// settings, store, pay table, gamble, more games/coins, spin). A subscriber must therefore
		/// be attached before the matching button can be pressed.
		/// </summary>
		public event betUpPressed onBetUpPressed;
		public event betDownPressed onBetDownPressed;
		public event LinesUpPressed onLinesUpPressed;
		public event LinesDownPressed onLinesDownPressed;
		public event LinesPressed onLinesPressed;
		public event maxBetPressed onMaxBetPressed;
		public event spinPressed onSpinPressed;
		public event OnSpinSpeedChanged onSpinSpeedChanged;
		public event collectPressed onCollectPressed;
		public event infoPressed onInfoPressed;
		public event moreGamesPressed onMoreGamesPressed;
		public event moreGamesPressed onMoreCoinsPressed;
		public event openStorePressed onOpenStorePressed;

		/// <summary>
		/// Plain delegate fields rather than events, so outside code can assign them directly.
		/// onAutoSpin and onAutoSpinStopped are invoked without a null check and must be set before
		/// auto-spin starts or stops. onOpenPremiumStorePressed is added to the button's click list
		/// in Start, so it must already hold its value when Start runs.
		/// </summary>
		public System.Action onAutoSpin;
		public System.Action onAutoSpinStopped;
		public System.Action onOpenPremiumStorePressed;
		public event settingsPressed onSettingsPressed;
		public event contactUsPressed onContactUsPressed;
		public event fanPagePressed onFanPagePressed;
		public System.Action OnFacebookConnectPressed;
		public System.Action onInboxPressed;
		public event payTablePressed onPayTableButtonPressed;
		public event payTablePressed onGambleButtonPressed;

		
		/// <summary>
		/// Resolved in Awake from a child of m_messageLabelGameObject. While it is null,
		/// showButtomBarMessageStrip does nothing.
		/// </summary>
		private ITextComponent m_messageLabel;
		public GameObject m_messageLabelGameObject;

		/// <summary>
		/// Colour tweened into the bet-up sprite material's "_HLColor" property by
		/// enableBetUpButtonHighLight.
		/// </summary>
		[SerializeField]
		private Color betButtonHighlightColor = new Color (0.8F, 0.8F, 0.8F, 0.2F);

		[SerializeField] private UnityEngine.GameObject m_MaxBetSelectedParticlePrefab;

		/// <summary>
		/// Optional header label whose text setTotalBet switches between the max-bet and total-bet
		/// captions.
		/// </summary>
		[SerializeField] private GameObject m_TotalBetLabelObject;

		[SerializeField] private UnityEngine.AudioClip m_MaxBetSelectSound;

		private ITextComponent m_TotalBetLabel;

		/// <summary>
		/// Line count stored by setLines; betUpPress and betDownPress read it for the bottom-bar
		/// message.
		/// </summary>
		private int m_lines { get; set; }


		private tk2dUIItem m_MoreCoinsButton;
		public GameObject m_MoreCoinsObject;

		/// <summary>
		/// Its onSpin, onAutoSpin, stopAutoSpin and spinSpeedChanged callbacks are wired in
		/// initSpinButton.
		/// </summary>
		public SpinButton spinButton;
		public GambleButton gambleButton;

		public tk2dUIItem reelsSpinButton;
		public tk2dUIItem moreGamesButton;
		public tk2dUIItem openStoreButton;
		public tk2dUIItem openPremiumStoreButton;
		public tk2dUIItem settingsButton;
		public tk2dUIItem payTableButton;

		public tk2dUIItem menuButton;
		public CollectButton collectButton;
		/// <summary>
		/// Each label below comes as a tk2dTextMesh plus an optional GameObject. Awake stores
		/// whichever ITextComponent applies in the matching private "Text" field, and the setters
		/// write only to that field.
		/// </summary>
		public tk2dTextMesh winLabel;
		private ITextComponent winLabelText;

		public GameObject winLabelObject;
		public tk2dTextMesh balanceLabel;
		private ITextComponent balanceLabelText;
		public GameObject balanceLabelObject;
		private ITextComponent premiumBalanceLabelText;
		public GameObject premiumBalanceLabelObject;
		public tk2dTextMesh premiumBalanceLabel;
		/// <summary>
		/// Used to build the default FreeSpinsContainer when the machine data has no custom
		/// container.
		/// </summary>
		public GameObject freeSpinsContainer;
		public GameObject SparkelsOnFreeSpinsContainer;
		public tk2dTextMesh freeSpinsAmount;
		public GameObject levelLabelObject;
		private ITextComponent levelLabelText;
		public tk2dTextMesh levelLabel;
		public tk2dTextMesh scoreLabel;
		private ITextComponent scoreLabelText;
		public GameObject scoreLabelObject;

		public GameObject jackpotBar;
		public tk2dTextMesh jackpotLabel;
		private ITextComponent jackpotLabelText;
		public GameObject jackpotLabelObject;

		public tk2dTextMesh betLabel;
		private ITextComponent betLabelText;
		public GameObject betLabelObject;
		public tk2dTextMesh totalBetLabel;
		private ITextComponent totalBetLabelText;
		public GameObject totalBetLabelObject;
		public tk2dTextMesh premiumTotalBetLabel;
		private ITextComponent premiumTotalBetLabelText;
		public GameObject premiumTotalBetLabelObject;
		public tk2dUIItem betUpButton;
		public tk2dSprite betUpButtonSprite;
		public tk2dUIItem betDownButton;
		public tk2dUIItem maxBetButton;
		public tk2dUIItem maxBetToggleButton;
		public tk2dUIItem FBButton;
		public tk2dUIItem premiumBetUpButton;
		public tk2dUIItem premiumBetDownButton;
		public tk2dUIItem linesUp;
		public tk2dUIItem linesDown;
		public tk2dUIItem btn_lines;
		
		public tk2dTextMesh LineLabel;

		public GameObject SparkelsOnBetUpObject;
		/// <summary>
		/// Passed to GUILevelComponent together with the level and score texts.
		/// </summary>
		public tk2dUIProgressBar scoreProgressBar;
		public GameObject backgroundImage;

		public GameObject symbolsCollection;

		/// <summary>
		/// Bet display boxes. For premium-coin machines setMachineSettings hides the first two and
		/// shows PremiumBetAmountBox; BetAmountBox also parents the max-bet particle.
		/// </summary>
		public GameObject BetAmountBox;
		public GameObject TotalBetAmountBox;
		public GameObject PremiumBetAmountBox;

		public GameObject coinStoreCollectIndication;

		private ILocalisedText moreGamesButtonText;

		public GameObject betLockObject;

		/// <summary>
		/// Local y distance the jackpot bar moves. It goes down by this amount on pop-out and back
		/// up by it on retract, 170 units with the default.
		/// </summary>
		public float JACKPOT_BAR_Y_OFFSET_TWEEN = 170f;

		/// <summary>
		/// When false, setWinAmount skips spawning the sparkle prefab on a new win.
		/// </summary>
		public bool hasWinLabelSparkle = true;
		/// <summary>
		/// Lets a scene suppress the coin-store collect indication even when a collect is
		/// available.
		/// </summary>
		public bool m_ShouldDisplayStoreCollectIndication = true;

		/// <summary>
		/// Optional marker objects whose world positions the more-games and settings buttons jump
		/// to when the machine has progressive jackpots.
		/// </summary>
		public GameObject progJackpotMoreGamesReposition;
		public GameObject progJackpotSettingsReposition;

		public GameObject winBoxComponentObject;

		private JackpotBarGUI m_jackpotBarGUI;
		/// <summary>
		/// True while the bottom-bar message tween chain runs. New messages are dropped until the
		/// chain's completion handler clears it.
		/// </summary>
		private bool m_isAnimated = false;
		/// <summary>
		/// True from popOutJackpotBar until the retract tween finishes. It stops
		/// showJackpotEligibiltyBanner from starting a second pop-out during that time.
		/// </summary>
		private bool m_isJackpotBarAnimated = false;
		private GameObject storeButtonGraphic;
		/// <summary>
		/// Set by showNewMaxBet and cleared when bet-up is disabled. It gates whether
		/// enableBetUpButtonHighLight starts the looping highlight.
		/// </summary>
		private bool m_ShouldHighLightBetButton = false;
		/// <summary>
		/// Kept so OnDestroy can complete a running message-strip chain; completing it runs the
		/// handler that resets m_isAnimated.
		/// </summary>
		private GoTweenChain m_currentTweenChain;


		/// <summary>
		/// When set, the reels tap area is hidden for the length of auto-spin, so only the spin
		/// button is shown.
		/// </summary>
		[SerializeField]
		private bool disableReelButtonOnAutoSpin = false;

		/// <summary>
		/// Resolves components before any Start runs. Win box and drop-down menu are looked up
		/// through their interfaces. For each label, an ITextComponent on the label's GameObject
		/// wins; otherwise the tk2dTextMesh field is used directly.
		/// </summary>
		void Awake ()
		{
			// The win box is optional. When absent, win text is written straight to winLabelText
			// in Start, setWinAmount and resetWinAmount.
			if (winBoxComponentObject != null) {
				winBoxComponent = (IMachineGUIWinBoxComponent)winBoxComponentObject.GetComponent (typeof(IMachineGUIWinBoxComponent));
			}

			// moreGamesButton and jackpotBar are used without null checks here, so both must be
			// assigned in the scene.
			moreGamesButtonText = (ILocalisedText)moreGamesButton.GetComponentInChildren (typeof(ILocalisedText));
			
			m_jackpotBarGUI = jackpotBar.GetComponent<JackpotBarGUI> ();

			if (m_messageLabelGameObject != null) {
				m_messageLabel = (ITextComponent)m_messageLabelGameObject.GetComponentInChildren (typeof(ITextComponent));
			}

			if (m_TotalBetLabelObject != null) {
				m_TotalBetLabel = m_TotalBetLabelObject.GetComponent<ITextComponent> ();
			}
			
			// When both the object and the mesh fields are unassigned, the text field stays null
			// and setTotalBet and setBet skip writing.
			if (totalBetLabelObject == null) {
				totalBetLabelText = totalBetLabel;
			} else {
				totalBetLabelText = (ITextComponent)totalBetLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (betLabelObject == null) {
				betLabelText = betLabel;
			} else {
				betLabelText = (ITextComponent)betLabelObject.GetComponent (typeof(ITextComponent));
			}
			// Unlike most labels, win and level also backfill their GameObject field from the
			// mesh. getWinTextPosition, getLevelStarTransform and the win sparkle can then rely on
			// it.
			if (winLabelObject == null) {
				winLabelObject = winLabel.gameObject;
				winLabelText = winLabel;
			} else {
				winLabelText = (ITextComponent)winLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (balanceLabelObject == null) {
				balanceLabelText = balanceLabel;
			} else {
				balanceLabelText = (ITextComponent)balanceLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (premiumBalanceLabelObject == null) {
				premiumBalanceLabelText = premiumBalanceLabel;
			} else {
				premiumBalanceLabelText = (ITextComponent)premiumBalanceLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (scoreLabelObject == null) {
				scoreLabelText = scoreLabel;
			} else {
				scoreLabelText = (ITextComponent)scoreLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (jackpotLabelObject == null) {
				jackpotLabelText = jackpotLabel;
			} else {
				jackpotLabelText = (ITextComponent)jackpotLabelObject.GetComponent (typeof(ITextComponent));
			}
			if (levelLabelObject == null) {
				levelLabelObject = levelLabel.gameObject;
				levelLabelText = levelLabel;
			} else {
				levelLabelText = (ITextComponent)levelLabelObject.GetComponent (typeof(ITextComponent));
			}

			if (m_MoreCoinsObject != null) {
				m_MoreCoinsButton = m_MoreCoinsObject.GetComponent<tk2dUIItem> ();
			}

			// Both balance helpers are created on this GameObject, so every balance setter below
			// depends on Awake having run.
			guiBalanceComponent = GUIBalanceComponent.Create (balanceLabelText, gameObject);
			guiPremiumBalanceComponent = GUIBalanceComponent.Create (premiumBalanceLabelText, gameObject);
			guiLevelComponent = new GUILevelComponent (scoreProgressBar, levelLabelText, scoreLabelText);

			// The drop-down menu is optional. When present, its settings, contact, fan page,
			// Facebook connect and inbox callbacks are routed through the same private handlers as
			// the buttons.
			dropDownGUIMenu = (IDropDownMenuGUI)GetComponent (typeof(IDropDownMenuGUI));
			if (dropDownGUIMenu != null) {
				dropDownGUIMenu.onSettingsScreenOpen += SettingsPressed;
				dropDownGUIMenu.onContactScreenOpen += ContactUsPressed;
				dropDownGUIMenu.onFanPageClick += FanPagePressed;
				dropDownGUIMenu.onFacebookConnectClick += onFacebookConnectPressed;
				dropDownGUIMenu.onInboxClick += OnInboxPress;
			}

			if (settingsButton != null) {
				// When the menu reports hasOverrideSettingsButton, the settings button is left
				// unwired here and settings opens only through the menu's callback.
				if (dropDownGUIMenu == null || !dropDownGUIMenu.hasOverrideSettingsButton) {
					settingsButton.OnClick += SettingsPressed;
				}
			}
		}



		/// <summary>
		/// Holds the speed given to setInitialSpinSpeed. Start passes it to initSpinButton, so a
		/// call after Start has no effect. Without a call, the enum's default value is used.
		/// </summary>
		private SPIN_SPEED_SETTINGS m_InitialSpinSpeed;

		public void setInitialSpinSpeed (SPIN_SPEED_SETTINGS spin_speed)
		{
			m_InitialSpinSpeed = spin_speed;
		}

		/// <summary>
		/// Wires button clicks to the private handlers and sets the starting win text. Because
		/// betUpButton and betDownButton may have been swapped to their premium versions by
		/// setMachineSettings, the handlers attach to whichever buttons those fields hold when
		/// Start runs.
		/// </summary>
		protected virtual void Start ()
		{
			// storeButtonGraphic is only set here, so setCoinStoreCollectState must not run before
			// Start.
			storeButtonGraphic = openStoreButton.GetComponentInChildren<tk2dSprite> ().gameObject;
			initSpinButton (m_InitialSpinSpeed);
			reelsSpinButton.OnClick += onReelsSpinPressed;
			
			moreGamesButton.OnClick += MoreGamesPressed;
			
			openStoreButton.OnClick += OpenStorePressed;
			if (openPremiumStoreButton != null) {
				openPremiumStoreButton.OnClick += onOpenPremiumStorePressed;
			}
			if (payTableButton != null) {
				payTableButton.OnClick += payTableButtonPressed;
			}
			
			if (gambleButton != null) {
				gambleButton.onClick += gambleButtonPressed;
			}

			if (menuButton != null) {
				menuButton.OnDown += MenuPressed;
			}
			
			if (FBButton != null) {
				FBButton.OnDown += FBPressed;
			}
			
			betUpButton.OnClick += betUpPress;
			betDownButton.OnClick += betDownPress;
			if (linesUp != null) {
				linesUp.OnClick += linesUpPressed;
			}
			if (linesDown != null) {
				linesDown.OnClick += linesDownPressed;
			}
			if (btn_lines != null) {
				btn_lines.OnClick += buttonLinesPressed;
			}
			
			// Two handlers run in subscription order on one click. maxBetPress raises
			// onMaxBetPressed first, then onReelsSpinPressed starts a spin, so the spin uses the
			// new bet.
			if (maxBetButton != null) {
				maxBetButton.OnClick += maxBetPress;
				maxBetButton.OnClick += onReelsSpinPressed;
			}
			if (maxBetToggleButton != null) {
				maxBetToggleButton.OnClick += maxBetPress;
			}
			if (collectButton != null) {
				collectButton.OnCollectPress += onCollectPress;
			}

			if (m_MoreCoinsButton != null) {
				m_MoreCoinsButton.OnClick += MoreCoinsPressed;
			}

			// Uses machineSettings from setMachineSettings. If that has not been called yet, the
			// win box is initialised with null.
			if (winBoxComponent != null) {
				winBoxComponent.initializeWinBoxComponent (this.machineSettings);
				winBoxComponent.setWinTextComponent (winLabelText);
			}
			// Resets the sparkle tracker so the first positive win after start always spawns a
			// sparkle.
			previousWinAmount = 0;
			if (winBoxComponent != null) {
				winBoxComponent.setInitialWinLabelText ();
			} else {
				winLabelText.text = "0";
			}
		}

		/// <summary>
		/// Forwards straight to the drop-down menu, which must exist for this call.
		/// </summary>
		public void SetInboxCount (int inboxCount)
		{
			dropDownGUIMenu.setInboxCount (inboxCount);
		}
		
		/// <summary>
		/// Prefers the mesh's position, then the object's. Vector3.zero is returned when neither is
		/// assigned.
		/// </summary>
		public Vector3 getBalanceLabelPosition ()
		{
			if (balanceLabel != null) {
				return balanceLabel.transform.position;
			} else if (balanceLabelObject != null) {
				return balanceLabelObject.transform.position;
			}
			return Vector3.zero;
		}
			
		public Vector3 getPremiumBalanceLabelPosition ()
		{
			if (premiumBalanceLabel != null) {
				return premiumBalanceLabel.transform.position;
			} else if (premiumBalanceLabelObject != null) {
				return premiumBalanceLabelObject.transform.position;
			}
			return Vector3.zero;
		}


		/// <summary>
		/// canCollect and isInSpin are kept so a collect availability reported mid-spin is applied
		/// when the spin ends. isInAutoSpin decides how setButtonsToInSpinState treats the spin
		/// button.
		/// </summary>
		private bool canCollect;
		private bool isInSpin;
		private bool isInAutoSpin;

		/// <summary>
		/// Last positive win amount for which a sparkle was considered; setWinAmount compares
		/// against it.
		/// </summary>
		private long previousWinAmount;
		private MachineSettings machineSettings;
		private GUILevelComponent guiLevelComponent;
		private GUIBalanceComponent guiBalanceComponent;
		private GUIBalanceComponent guiPremiumBalanceComponent;
		private IFreeSpinsContainer freeSpinsContainerScript;
		private IDropDownMenuGUI dropDownGUIMenu;

		private IMachineGUIWinBoxComponent winBoxComponent;

		/// <summary>
		/// Builds the per-machine parts of the GUI from the settings: the free-spins container, the
		/// progressive jackpot panel, the quick-hit panel, and the premium-currency bet controls.
		/// It uses spinButton's position, so spinButton must be assigned.
		/// </summary>
		public void setMachineSettings (MachineSettings machineSettings)
		{
			this.machineSettings = machineSettings;
			// A custom container is loaded by tag, placed on the spin button and reset with
			// setFreeSpins(0). That call also re-shows the spin button if the container hides it.
			if (machineSettings.data.hasCustomFreeSpinsContainer) {
				// load custom container
				GameObject resource = ResourceManager.sharedManager.LoadPrefab ("FreeSpinsContainer", machineSettings.MACHINE_TAG);
				GameObject freeSpinsContainerObject = (GameObject)Object.Instantiate (resource);
				freeSpinsContainerScript = (IFreeSpinsContainer)freeSpinsContainerObject.GetComponent (typeof(IFreeSpinsContainer));
				freeSpinsContainerScript.setPosition (spinButton.transform.position);
				freeSpinsContainerObject.transform.parent = gameObject.transform;
				setFreeSpins (0);
			} else {
				freeSpinsContainerScript = new FreeSpinsContainer (freeSpinsContainer, SparkelsOnFreeSpinsContainer, freeSpinsAmount);
			}

			if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots) {
				if (progJackpotMoreGamesReposition != null)
					moreGamesButton.gameObject.transform.position = progJackpotMoreGamesReposition.transform.position;
				if (progJackpotSettingsReposition != null && settingsButton != null)
					settingsButton.gameObject.transform.position = progJackpotSettingsReposition.transform.position;

				// Ends up holding the parent of the last non-null label among balance, score and
				// premium balance. Each found parent is moved to local y of -22.
				Transform optionalParent = null;
				if (balanceLabelObject != null) {
					optionalParent = balanceLabelObject.transform.parent;
					optionalParent.localPosition = new Vector3 (optionalParent.localPosition.x, -22f, optionalParent.localPosition.z);
				}
				if (scoreLabelObject != null) {
					optionalParent = scoreLabelObject.transform.parent;
					optionalParent.localPosition = new Vector3 (optionalParent.localPosition.x, -22f, optionalParent.localPosition.z);
				}
				if (premiumBalanceLabelObject != null) {
					optionalParent = premiumBalanceLabelObject.transform.parent;
					optionalParent.localPosition = new Vector3 (optionalParent.localPosition.x, -22f, optionalParent.localPosition.z);
				}

				GameObject resource = ResourceManager.sharedManager.LoadPrefab ("ProgressiveJackpots", machineSettings.MACHINE_TAG);
				GameObject progressiveJackpotsObject = (GameObject)Object.Instantiate (resource);

				m_ProgressiveJackpotsGUI = progressiveJackpotsObject.GetComponent<ProgressiveJackpotsGUI> ();
				// Worked placement: if any label parent was moved, yOffset becomes -22 and the
				// panel sits at local (20, -55) under that parent's parent. If none exist, it goes
				// under this transform at (20, 30 - 33 = -3). Setting localPosition after
				// reparenting makes the values relative to the new parent.
				float yOffset = 30.0f;
				float xOffset = 20.0f;
				if (optionalParent != null) {
					yOffset = optionalParent.localPosition.y;
					progressiveJackpotsObject.transform.parent = optionalParent.parent;
				} else {
					progressiveJackpotsObject.transform.parent = this.transform;
				}
					
				m_ProgressiveJackpotsGUI.transform.localPosition = new Vector3 (xOffset, yOffset - 33, m_ProgressiveJackpotsGUI.transform.localPosition.z);
			}

			if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {
				GameObject resource = ResourceManager.sharedManager.LoadPrefab ("QuickHitJackpot", machineSettings.MACHINE_TAG);
				GameObject quickhitJackpotObject = (GameObject)Object.Instantiate (resource);
				// The quick-hit panel is placed beside this GUI under the same parent, so this
				// object must have a parent.
				quickhitJackpotObject.transform.parent = transform.parent.transform; 

				m_QuickHitJackpotGUI = quickhitJackpotObject.GetComponent<QuickHitJackpotGUI> ();

				if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {

					// Gives the panel the configured jackpots, the machine's line count truncated
					// to int, and the feature tax percentage.
					m_QuickHitJackpotGUI.setJackpotsBetRequirements (
						machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots,
						(int)machineSettings.NUMBER_OF_LINES,
						machineSettings.FEATURE_TAX_PERCENTAGE
					);
				}
			}

			// For premium-coin machines, setBet writes to the premium total-bet label from now on.
			// The bet buttons are replaced by the premium ones, and they get click handlers only
			// if this runs before Start.
			if (machineSettings.data.currencyType == CurrencyType.PREMIUM_COINS) {
				if (PremiumBetAmountBox != null) {
					TotalBetAmountBox.SetActive (false);
					BetAmountBox.SetActive (false);
					PremiumBetAmountBox.SetActive (true);
				}
				if (premiumTotalBetLabelObject == null) {
					betLabelText = premiumTotalBetLabel;
				} else {
					betLabelText = (ITextComponent)premiumTotalBetLabelObject.GetComponent (typeof(ITextComponent));
				}

				betUpButton = premiumBetUpButton;
				betDownButton = premiumBetDownButton;
			}
		}

		/// <summary>
		/// Tap on the reels area. It tells the spin button it was triggered from elsewhere, then
		/// goes through SpinPressed with the button's chosen speed, so both inputs share one path.
		/// </summary>
		void onReelsSpinPressed ()
		{
			spinButton.onSpinPressedOutsideThisButton ();
			SpinPressed (spinButton.getChosenSpinSpeed ());
		}

		/// <summary>
		/// Virtual so a subclass can set up a different spin button. Called once from Start.
		/// </summary>
		protected virtual void initSpinButton (SPIN_SPEED_SETTINGS initial_spin_speed)
		{
			spinButton.Init (initial_spin_speed);
			spinButton.onSpin += SpinPressed;
			spinButton.onAutoSpin	+=	OnAutoSpin;
			spinButton.stopAutoSpin	+=	stopAutoSpin;
			spinButton.spinSpeedChanged += SpinSpeedChanged;
		}

		void OnAutoSpin ()
		{
			onAutoSpin();
		}

		void stopAutoSpin ()
		{
			onAutoSpinStopped();
		}
		
		/// <summary>
		/// Marks auto-spin so setButtonsToInSpinState leaves the spin button usable during
		/// auto-spins.
		/// </summary>
		public virtual void showAutoSpin ()
		{
			isInAutoSpin = true;

			spinButton.ShowAutoSpin ();

			if (disableReelButtonOnAutoSpin) {
				reelsSpinButton.gameObject.SetActive (false);
			}
		}
		
		public virtual void disableAutoSpin ()
		{
			isInAutoSpin = false;

			spinButton.StopAutoSpin ();

			if (disableReelButtonOnAutoSpin) {
				reelsSpinButton.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Switches the controls between spinning and idle. During a manual spin, the spin buttons
		/// are disabled only for cascade machines or when stopping a spin is not allowed; otherwise
		/// they stay live. When idle again, the bet buttons go back to the states last given to
		/// setBetDownButtonState and setBetUpButtonState, not to plain enabled.
		/// </summary>
		public virtual void setButtonsToInSpinState (bool isInSpin, MachineType machineType, bool enableStopSpin)
		{
			this.isInSpin = isInSpin;
			if (isInSpin) {
				if (!isInAutoSpin) {
					if (machineType == MachineType.CASCADE || !enableStopSpin) {
						spinButton.disableButton ();
						Tools.disableButton (reelsSpinButton);
					}
				} else {
					// During auto-spin, a SpinButtonBonanza is explicitly re-enabled with its own
					// sprite name.
					if (spinButton is SpinButtonBonanza) {
						Tools.enableButton(spinButton.UIButton, "Bt_spin02");
					}
				}

				// The toggle is skipped when updateMaxBetToggle has disabled it at max bet, so it
				// keeps that sprite through the spin.
				if (maxBetToggleButton != null && maxBetToggleButton.enabled) {
					Tools.disableButton (maxBetToggleButton, "Bt_maxBet_00");
				}
				Tools.disableButton (openStoreButton, "Bt_buy00");
				Tools.disableButton (openPremiumStoreButton, "Bt_buy00");
				Tools.disableButton (settingsButton, "Bt_settings-00");
				Tools.disableButton (moreGamesButton, "Bt_more_games-00");
				Tools.disableButton (betDownButton, "Bt_minus-00");
				Tools.disableButton (betUpButton, "Bt_plus-00");
				Tools.disableButton (maxBetButton, "Bt_max_bet-00");
				Tools.disableButton (linesUp, "Bt_plus-00");
				Tools.disableButton (linesDown, "Bt_minus-00");
				Tools.disableButton (payTableButton, "Bt_info-00");

				// The looping highlight is removed while spinning. enableBetUpButtonHighLight
				// below brings it back only if m_ShouldHighLightBetButton is still set.
				disableBetUpButtonHighLight ();

				if (collectButton != null) {
					collectButton.setEnabled (false);
				}
			} else {
				spinButton.enableButton ();
				Tools.enableButton (reelsSpinButton);
				Tools.enableButton (openStoreButton, "Bt_buy01");
				Tools.enableButton (openPremiumStoreButton, "Bt_buy01");
				Tools.enableButton (settingsButton, "Bt_settings-01");
				Tools.enableButton (moreGamesButton, "Bt_more_games-01");
				setBetDownButtonState (betDownDefaultState);
				setBetUpButtonState (betUpDefaultState, betUpLockedDefaultState);
				
				Tools.enableButton (maxBetButton, "Bt_max_bet-01");
				Tools.enableButton (linesUp, "Bt_plus-01");
				Tools.enableButton (linesDown, "Bt_minus-01");
				Tools.enableButton (payTableButton, "Bt_info-01");
				enableBetUpButtonHighLight ();
				
				// Only enables collect. When collect is not available, the button keeps the state
				// setCollectState gave it.
				if (canCollect && collectButton != null) {
					collectButton.setEnabled (true);
				}
			}
		}

		public void DisableSpinButton ()
		{
			spinButton.disableButton ();
			Tools.disableButton (reelsSpinButton);
		}

		public void EnableSpinButton ()
		{
			spinButton.enableButton ();
			Tools.enableButton (reelsSpinButton);
		}

		public void DisableGambleButton ()
		{
			if (gambleButton != null) {
				gambleButton.DisableButton ();
				Tools.disableButton (gambleButton.UIButton, "Bt_gamble-00");
			}
		}

		public void EnableGambleButton ()
		{
			if (gambleButton != null) {
				gambleButton.EnableButton ();
				Tools.enableButton (gambleButton.UIButton, "Bt_gamble-00");
			}

		}
		
		/// <summary>
		/// Stores availability for use after a spin. While a spin runs, only the display text
		/// changes, and the button's enabled state waits for setButtonsToInSpinState(false).
		/// </summary>
		public void setCollectState (bool canCollect, string collectTimeString)
		{
			this.canCollect = canCollect;
			if (collectButton != null) {
				collectButton.Display (canCollect, collectTimeString);
				if (!isInSpin) {
					collectButton.setEnabled (canCollect);
				}
			}

		}
		
		/// <summary>
		/// Shows the collect indication in place of the store button's sprite when the store can be
		/// shown, a collect is available and the scene allows it. The start animation runs only
		/// when the indication goes from inactive to active, so repeated calls do not restart it.
		/// </summary>
		public void setCoinStoreCollectState (bool canCollect, string collectTimeString, bool hasTakenCoinStoreBonus)
		{
			if (CoinStoreManager.instance.canStoreBeDsiplayed && canCollect && m_ShouldDisplayStoreCollectIndication) {
				if (!coinStoreCollectIndication.activeSelf) {
					CoinStoreCollectIndicationAnimation coinStoreCollectIndicationAnimation = coinStoreCollectIndication.GetComponent<CoinStoreCollectIndicationAnimation> ();
					coinStoreCollectIndicationAnimation.runStartAnimation (hasTakenCoinStoreBonus);

					coinStoreCollectIndication.SetActive (true);
				
				}
				storeButtonGraphic.SetActive (false);
			} else {
				coinStoreCollectIndication.SetActive (false);
				storeButtonGraphic.SetActive (true);
			}
		}

		/// <summary>
		/// Last requested bet-down state, restored when a spin ends. It starts false until
		/// setBetDownButtonState is called.
		/// </summary>
		private bool betDownDefaultState;

		public void setBetDownButtonState (bool enabled)
		{
			betDownDefaultState = enabled;

			if (enabled) {
				Tools.enableButton (betDownButton, "Bt_minus-01");
			} else {
				Tools.disableButton (betDownButton, "Bt_minus-00");
			}
		}

		/// <summary>
		/// The single looping highlight tween on the bet-up sprite. Null means none is running.
		/// </summary>
		private GoTween m_HighLightTweenOnBetUpButton;
		
		/// <summary>
		/// Creates the tween at most once: a 1-second ping-pong on the material colour with
		/// iterations -1, so it loops until destroyed. A second call while it runs does nothing.
		/// </summary>
		private void enableBetUpButtonHighLight ()
		{
			if (m_ShouldHighLightBetButton) {
				if (m_HighLightTweenOnBetUpButton == null) {
					UnityEngine.Material m = betUpButtonSprite.GetComponent<Renderer> ().material;
					GoTweenConfig goTweenConfig = new GoTweenConfig ()
						.materialColor (betButtonHighlightColor, "_HLColor");
					goTweenConfig.loopType = GoLoopType.PingPong;
					goTweenConfig.easeType = GoEaseType.ExpoEaseOut;
					goTweenConfig.iterations = -1;
					m_HighLightTweenOnBetUpButton = Go.to (m, 1.0F, goTweenConfig);
				}
			}
		}
		
		/// <summary>
		/// Destroys and nulls the tween so the next enable can create a fresh one.
		/// </summary>
		private void disableBetUpButtonHighLight ()
		{
			if (m_HighLightTweenOnBetUpButton != null) {
				m_HighLightTweenOnBetUpButton.destroy ();
				m_HighLightTweenOnBetUpButton = null;
			}
		}
		


		/// <summary>
		/// Last requested bet-up state and lock display, reapplied when a spin ends. Bet-up starts
		/// enabled.
		/// </summary>
		private bool betUpDefaultState = true;
		private bool betUpLockedDefaultState;

		/// <summary>
		/// Enabling hides the lock and may start the highlight. Disabling shows the lock only when
		/// displayLock is set, and also clears the highlight request. After a disable, the
		/// highlight returns only once showNewMaxBet sets the flag again.
		/// </summary>
		public void setBetUpButtonState (bool enabled, bool displayLock)
		{
			betUpDefaultState = enabled;
			betUpLockedDefaultState = displayLock;

			if (enabled) {
				if (betLockObject != null)
					betLockObject.SetActive (false);
				Tools.enableButton (betUpButton, "Bt_plus-01");
				enableBetUpButtonHighLight ();
			} else {
				if (betLockObject != null && displayLock)
					betLockObject.SetActive (true);
				Tools.disableButton (betUpButton, "Bt_plus-00");
				m_ShouldHighLightBetButton = false;
				disableBetUpButtonHighLight ();
			}
		}
		
		public void setMoreCoinsButtonState (bool enabled)
		{
			if (enabled) {
				Tools.enableButton (m_MoreCoinsButton, "bt_more-coins-01");
			} else {
				Tools.disableButton (m_MoreCoinsButton, "bt_more-coins-00");
			}
		}
		
		public void setLineDownButtonState (bool enabled)
		{
			if (enabled) {
				Tools.enableButton (linesDown, "Bt_minus-01");
			} else {
				Tools.disableButton (linesDown, "Bt_minus-00");
			}
		}
		public void setLineUpButtonState (bool enabled)
		{
			if (enabled) {
				Tools.enableButton (linesUp, "Bt_plus-01");
			} else {
				Tools.disableButton (linesUp, "Bt_plus-00");
			}
		}
		
		public void setMaxBetButtonState (bool enabled)
		{
			if (enabled) {
				Tools.enableButton (maxBetButton, "Bt_max_bet-01");
			} else {
				Tools.disableButton (maxBetButton, "Bt_max_bet-00");
			}
		}

		/// <summary>
		/// Needs the progressive panel created by setMachineSettings.
		/// </summary>
		public void setProgressiveJackpotStatus (eJackpotType jackpotType, bool status)
		{
			m_ProgressiveJackpotsGUI.setProgressiveJackpotStatus (jackpotType, status);
		}

		/// <summary>
		/// Returns the progressive panel when configured, else the quick-hit panel, else null.
		/// </summary>
		public GameObject getJackpotGUI ()
		{
			if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots) {
				return m_ProgressiveJackpotsGUI.gameObject;
			} else if (machineSettings.JACKPOT_CONFIGURATION.hasQuickHitJackpot) {
				return m_QuickHitJackpotGUI.gameObject;
			}
			return null;
		}

		private ProgressiveJackpotsGUI m_ProgressiveJackpotsGUI;
		private QuickHitJackpotGUI m_QuickHitJackpotGUI;

		private GameObject m_ActiveMaxBetSelectedParticle = null;

		/// <summary>
		/// Keeps at most one particle: any previous instance is destroyed first. The new one is
		/// parented to BetAmountBox at local (0, 0, -1). Nothing happens without a prefab, and the
		/// sound plays only if one is assigned.
		/// </summary>
		public void showMaxBetSelected ()
		{
			if (m_MaxBetSelectedParticlePrefab != null) {
				if (m_ActiveMaxBetSelectedParticle != null) {
					Destroy (m_ActiveMaxBetSelectedParticle);
				}

				m_ActiveMaxBetSelectedParticle = Instantiate (m_MaxBetSelectedParticlePrefab);
				
				m_ActiveMaxBetSelectedParticle.transform.SetParent (BetAmountBox.transform);
				m_ActiveMaxBetSelectedParticle.transform.localPosition = -Vector3.forward;

				if (m_MaxBetSelectSound != null) {
					MelriRia.SoundManager.sharedManager ().playEffect (m_MaxBetSelectSound);
				}
			}
		}

		/// <summary>
		/// The sparkle object is loaded and placed over the bet-up sprite only when none exists.
		/// Later calls just reactivate it until destroySparklesOnBet removes it. The highlight flag
		/// is set here, but the tween itself starts on the next enableBetUpButtonHighLight call,
		/// e.g. when a spin ends or bet-up is enabled.
		/// </summary>
		public void showNewMaxBet ()
		{
			if (SparkelsOnBetUpObject == null) {
				//play FX
				GameObject resource = (GameObject)Resources.Load ("Prefabs/Effect/SparkelsOnBetUp");
				SparkelsOnBetUpObject = (GameObject)Object.Instantiate (resource);
				SparkelsOnBetUpObject.gameObject.transform.position = betUpButton.GetComponentInChildren<tk2dSprite> ().gameObject.transform.position;
				SparkelsOnBetUpObject.transform.parent = gameObject.transform;
			}
			
			
			if (SparkelsOnBetUpObject != null) {
				SparkelsOnBetUpObject.gameObject.SetActive (true);
			}

			if (!machineSettings.SpecialEffects.disableBetUpHighlight) {
				m_ShouldHighLightBetButton = true;
			}
		}
		
		public void destroySparklesOnBet ()
		{
			if (SparkelsOnBetUpObject != null) {
				Destroy (SparkelsOnBetUpObject);
				SparkelsOnBetUpObject = null;
			}
		}

		/// <summary>
		/// When the container asks to hide the spin button, it is hidden while freeSpins is above 0
		/// and shown again at 0. For example, 5 hides it and a later setFreeSpins(0) restores it.
		/// </summary>
		public void setFreeSpins (int freeSpins, bool isGift = false)
		{
			freeSpinsContainerScript.setFreeSpins (freeSpins, isGift);
			if (freeSpinsContainerScript.shouldHideSpinButton) {
				if (freeSpins > 0) {
					spinButton.gameObject.SetActive (false);
				} else {
					spinButton.gameObject.SetActive (true);
				}
			}
		}



		public void addedFreeSpinsAnimation (int freeSpins, bool isGift = false)
		{
			freeSpinsContainerScript.playAddedFreeSpinsAnimation (freeSpins, machineSettings.MACHINE_TAG, isGift);
		}
		
		
		/// <summary>
		/// Also used by the bet buttons' message: setLines(20) makes a later bet-up show "PLAYING
		/// 20 LINES".
		/// </summary>
		public void setLines (int lines)
		{
			m_lines = lines;
			if (LineLabel != null) {
				LineLabel.text = string.Format ("{0}", lines);
			}
		}
		public void setBet (long bet)
		{
			if (betLabelText != null) {
				betLabelText.text = Tools.getNumericFormatString (bet);

			}
		}
		/// <summary>
		/// isMaxBet only changes the optional header caption; the number is formatted the same way
		/// either way.
		/// </summary>
		public void setTotalBet (long totalBet, bool isMaxBet = false)
		{
			if (totalBetLabelText != null) {
				totalBetLabelText.text = Tools.getNumericFormatString (totalBet);
			}
			
			if (m_TotalBetLabel != null) {
				if (isMaxBet) {
					m_TotalBetLabel.text = "MAX BET";
				} else {
					m_TotalBetLabel.text = "TOTAL BET";
				}
			}
		}

		/// <summary>
		/// A sparkle spawns only for a positive amount that differs from the last positive one.
		/// Trace: starting from 0, 500 sparkles and stores 500, another 500 does not, 0 does not
		/// and keeps 500, and 500 again does not. The sparkle is raised by the label renderer's
		/// half height, so winLabelObject needs a Renderer.
		/// </summary>
		public void setWinAmount (long winAmount, long totalBet)
		{
			if (previousWinAmount != winAmount) {
				if (winAmount > 0) {
					if (previousWinAmount != winAmount) { //PLAY FX
						previousWinAmount = winAmount;

						if (hasWinLabelSparkle) {
							GameObject resource = (GameObject)Resources.Load ("Prefabs/Effect/SparkelsOnWin");
							GameObject GOR = (GameObject)Object.Instantiate (resource);
							GOR.transform.position = new Vector3 (
								winLabelObject.gameObject.transform.position.x, 
								winLabelObject.gameObject.transform.position.y + winLabelObject.gameObject.GetComponent<Renderer> ().bounds.extents.y, 
								winLabelObject.gameObject.transform.position.z);
						}
					}
				}
			}

			// The win box, when present, takes over all win text; the plain label is used only
			// without one.
			if (winBoxComponent != null) {
				winBoxComponent.setWinAmount (winAmount, totalBet);
			} else {
				winLabelText.text = Tools.getNumericFormatString (winAmount);
			}
		}

		/// <summary>
		/// Same as setBalance with a 1-second rise.
		/// </summary>
		public void setBalance (long balance)
		{
			setBalance (balance, 1.0f);
		}

		public void setBalanceImmediate (long balance)
		{
			guiBalanceComponent.setImmediate (balance);
		}

		public void setBalance (long balance, float riseAnimationDuration)
		{
			guiBalanceComponent.setBalance (balance, riseAnimationDuration);
		}

		public void addToDisplayedBalance (long change)
		{
			guiBalanceComponent.addToDisplayedBalance (change);
		}

		public void setPremiumBalanceImmediate (long balance)
		{
			guiPremiumBalanceComponent.setImmediate (balance);
		}

		public void setPremiumBalance (long balance, float riseAnimationDuration)
		{
			guiPremiumBalanceComponent.setBalance (balance, riseAnimationDuration);
		}

		public void setPremiumBalance (long balance)
		{
			guiPremiumBalanceComponent.setBalance (balance, 1.0f);
		}
		
		public void addToDisplayedPremiumBalance (long change)
		{
			guiPremiumBalanceComponent.addToDisplayedBalance (change);
		}
		
		public void setScore (long score, int currentLevel)
		{
			guiLevelComponent.setScore (score, currentLevel);
		}
		
		public void setLevel (int level)
		{
			guiLevelComponent.setLevel (level);
		}
		
		/// <summary>
		/// Above 10,000,000 the label is scaled to 0.9, e.g. 12,000,000 shrinks it. Smaller values
		/// leave the scale as it is.
		/// </summary>
		public void setJackpot (long jackpot)
		{
			jackpotLabelText.text = Tools.getNumericFormatString (jackpot);
			if (jackpot > 10000000) {
				jackpotLabelText.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
			}
		}
		
		public void setProgressiveJackpotAmount (eJackpotType jackpotType, long amount)
		{
			m_ProgressiveJackpotsGUI.setProgressiveJackpotAmount (jackpotType, amount);
		}
		
		
		public Vector3 getSpinButtonPosition ()
		{
			return spinButton.gameObject.transform.position;
		}
		
		public Transform getLevelStarTransform ()
		{
			return levelLabelObject.transform;
		}
		
		public Vector3 getWinTextPosition ()
		{
			return winLabelObject.transform.position;
		}

		/// <summary>
		/// Acts only when the eligibility actually changes. The pop-out starts only if the bar is
		/// not already out, though the status still changes in that case.
		/// </summary>
		public void showJackpotEligibiltyBanner (float duration, bool isEligible = true)
		{

			if (m_jackpotBarGUI != null && m_jackpotBarGUI.IsEligible != isEligible) {
				m_jackpotBarGUI.ChangeEligibilityStatus (isEligible);
				if (!m_isJackpotBarAnimated) {
					popOutJackpotBar (duration);
				}
			}
		}

		/// <summary>
		/// Drops the bar by JACKPOT_BAR_Y_OFFSET_TWEEN over 0.5 seconds, then schedules the retract
		/// after duration seconds. The flag stays set until the retract tween completes.
		/// </summary>
		public void popOutJackpotBar (float duration)
		{
			
			m_isJackpotBarAnimated = true;
			GoTweenConfig goTweenBaground = new GoTweenConfig ();
			PositionTweenProperty posPropBackGround = new PositionTweenProperty (new Vector3 (0f, -JACKPOT_BAR_Y_OFFSET_TWEEN, 0), true, isLocalSpace: true);
			goTweenBaground.addTweenProperty (posPropBackGround);
			goTweenBaground.setEaseType (GoEaseType.ElasticOut);
			GoTween popOutBar = new GoTween (jackpotBar.transform, 0.5f, goTweenBaground);
			Go.addTween (popOutBar);
			StartCoroutine (retractJackpotAfterDelay (duration));
		}

		/// <summary>
		/// Coroutine on this MonoBehaviour, so it stops if the object is disabled or destroyed
		/// before the delay ends.
		/// </summary>
		IEnumerator retractJackpotAfterDelay (float delay)
		{
			yield return new WaitForSeconds (delay);
            retractJackpotBar();
		}
		
		
		/// <summary>
		/// The source is pulled 1 unit toward negative z. The target takes the balance label's x
		/// and y but the source's z, so the coins travel in a single z plane. Nothing happens
		/// without balanceLabelObject.
		/// </summary>
		public void shootCoinsAnimationFromPosition (Vector3 shootingSourcePosition)
		{
			if (balanceLabelObject != null) {
				Vector3 vectorSource = shootingSourcePosition - new Vector3 (0, 0, 1f);
				Vector3 localTarget = new Vector3 (balanceLabelObject.transform.position.x, balanceLabelObject.transform.position.y, vectorSource.z);
				MelriRia.Tools.ShootCoinsAt (vectorSource, localTarget, 1.0f, 7, this);
			}
		}

		public void shootPremiumCoinsAnimationFromPosition (Vector3 shootingSourcePosition)
		{
			if (premiumBalanceLabelObject != null) {
				Vector3 vectorSource = shootingSourcePosition - new Vector3 (0, 0, 1f);
				Vector3 localTarget = new Vector3 (premiumBalanceLabelObject.transform.position.x, premiumBalanceLabelObject.transform.position.y, vectorSource.z);
				MelriRia.Tools.ShootPremiumCoinsAt (vectorSource, localTarget, 1.0f, 7, this);
			}
		}
		
		/// <summary>
		/// Raises the bar by the same offset the pop-out lowered it. The completion handler clears
		/// m_isJackpotBarAnimated so a later banner can pop the bar out again.
		/// </summary>
		public void retractJackpotBar ()
		{
			GoTweenConfig goTweenBaground = new GoTweenConfig ();
			PositionTweenProperty posPropBackGround = new PositionTweenProperty (new Vector3 (0f, JACKPOT_BAR_Y_OFFSET_TWEEN, 0), true, isLocalSpace: true);
			goTweenBaground.addTweenProperty (posPropBackGround);
			
			goTweenBaground.setEaseType (GoEaseType.ElasticOut);
			
			GoTween retractBar = new GoTween (jackpotBar.transform, 0.5f, goTweenBaground);
			retractBar.setOnCompleteHandler (t =>
			{
				m_isJackpotBarAnimated = false;
				
			});
			Go.addTween (retractBar);
		}
		
		
		
		private void OnInboxPress ()
		{
			if (onInboxPressed != null) {
				onInboxPressed();
			}
		}
	
		private void infoPress ()
		{
			onInfoPressed ();
		}
		
		/// <summary>
		/// Shows the lines message when a strip exists, and removes the new-max-bet sparkle before
		/// raising the event.
		/// </summary>
		private void betUpPress ()
		{
			if (m_messageLabelGameObject != null) {
				showButtomBarMessageStrip (string.Format ("PLAYING {0} LINES", m_lines));
			}

			destroySparklesOnBet ();
			onBetUpPressed ();
		}
		private void betDownPress ()
		{
			if (m_messageLabelGameObject != null) {
				showButtomBarMessageStrip (string.Format ("PLAYING {0} LINES", m_lines));
			}
			onBetDownPressed ();
		}
		private void linesUpPressed() {
			if (onLinesUpPressed != null) {
				onLinesUpPressed();
			}
		}
		
		private void linesDownPressed() {
			if (onLinesDownPressed != null) {
				onLinesDownPressed();
			}
		}
		private void buttonLinesPressed() {
			if (onLinesPressed != null) {
				onLinesPressed();
			}
		}
		private void onCollectPress ()
		{
			onCollectPressed ();
		}
		private void maxBetPress ()
		{
			destroySparklesOnBet ();
			onMaxBetPressed ();
		}




		/// <summary>
		/// At max bet the toggle shows its selected sprite and its component is disabled, which
		/// also makes setButtonsToInSpinState skip it. Any other index re-enables it.
		/// </summary>
		public void updateMaxBetToggle (int maxBetIndex, int currentBetIndex)
		{
			if (maxBetToggleButton != null) {
				if (maxBetIndex == currentBetIndex) {
					maxBetToggleButton.gameObject.GetComponentInChildren<tk2dSprite> ().SetSprite ("Bt_maxBet_02");
					maxBetToggleButton.enabled = false;
				} else {
					maxBetToggleButton.gameObject.GetComponentInChildren<tk2dSprite> ().SetSprite ("Bt_maxBet_01");
					maxBetToggleButton.enabled = true;
				}
			}
		}


		/// <summary>
		/// Makes the spin button's text positions update once, on the first spin only.
		/// </summary>
		private bool isFirstSpin = true;

		public virtual void SpinPressed (SPIN_SPEED_SETTINGS speed)
		{
			if (isFirstSpin) {
				isFirstSpin = false;
				spinButton.updateTextualPositions ();
			}
			onSpinPressed (speed);
		}

		public virtual void SpinSpeedChanged (SPIN_SPEED_SETTINGS speed)
		{
			if (onSpinSpeedChanged != null) {
				onSpinSpeedChanged (speed);
			}
		}
		
		private void MoreGamesPressed ()
		{
			onMoreGamesPressed();
		}

		private void MoreCoinsPressed ()
		{
			onMoreCoinsPressed();
		}
		
		private void SettingsPressed ()
		{
			onSettingsPressed ();
		}

		private void ContactUsPressed ()
		{
			onContactUsPressed ();
		}

		private void FanPagePressed ()
		{
			onFanPagePressed ();
		}

		private void onFacebookConnectPressed ()
		{
			if (OnFacebookConnectPressed != null) {
				OnFacebookConnectPressed ();
			}
		}
		
		private void payTableButtonPressed ()
		{
			onPayTableButtonPressed ();
		}

		private void gambleButtonPressed ()
		{
			onGambleButtonPressed ();
		}
				
		private void OpenStorePressed ()
		{
			onOpenStorePressed ();
		}
		
		private void MenuPressed ()
		{
		}
		
		private void FBPressed ()
		{
		}
		
		/// <summary>
		/// Detaches the OnDown subscriptions for the reels, store, more-games, menu and premium
		/// store buttons. menuButton is used here without a null check.
		/// </summary>
		private void disableEvents ()
		{
			reelsSpinButton.OnDown -= onReelsSpinPressed;
			openStoreButton.OnDown -= OpenStorePressed;
			moreGamesButton.OnDown -= MoreGamesPressed;
			menuButton.OnDown -= MenuPressed;
			if (openPremiumStoreButton != null) {
				openPremiumStoreButton.OnDown -= onOpenPremiumStorePressed;
			}
		}
		
		void Update ()
		{
			
		}
		

		public void setMoreGamesButtonText (string text)
		{
			if (moreGamesButtonText != null) {
				moreGamesButtonText.SetText (text);
			}
		}

		public IBackgroundChanger getIBackgroundChanger ()
		{
			if(backgroundImage != null)
				return (IBackgroundChanger)(backgroundImage.GetComponent (typeof(IBackgroundChanger)));
			return null;
		}

		/// <summary>
		/// Hides the quick-spin button, forces DEFAULT speed, and shifts the spin button left by
		/// half its collider's extents, i.e. a quarter of its width. With a 200-unit-wide collider
		/// the shift is 50.
		/// </summary>
		public void disableQuickSpin ()
		{
			spinButton.btn_quick.gameObject.SetActive (false);
			spinButton.e_spinSpeed = SPIN_SPEED_SETTINGS.DEFAULT;
			spinButton.transform.localPosition = new Vector3 (spinButton.transform.localPosition.x - spinButton.transform.GetComponent<BoxCollider> ().bounds.extents.x * 0.5f, spinButton.transform.localPosition.y, spinButton.transform.localPosition.z);
		}

		public void shouldEnableQuickHitTooltips(bool shouldEnableTooltips)
		{
			if (m_QuickHitJackpotGUI != null) {
				m_QuickHitJackpotGUI.shouldEnableToolTips (shouldEnableTooltips);
			}
		}

		/// <summary>
		/// Slides the strip's parent up 25 units in 0.5 seconds, moves the label from x 1200 to x
		/// -1200 over 5 seconds, then returns the parent in 0.5 seconds, about 6 seconds in all.
		/// Calls made during that time are ignored. The label is reset to x 1200 at the start of
		/// each run.
		/// </summary>
		private void showButtomBarMessageStrip (string message)
		{
			if (m_messageLabel != null && !m_isAnimated) {
				m_isAnimated = true;
				m_messageLabel.text = message;

				float offset = 25;

				Transform messageLabelParent = m_messageLabel.transform.parent;
				Vector3 finalMessageLabelParentPosition = messageLabelParent.transform.localPosition + new Vector3 (0, offset, 0);
				Vector3 finalMessageStripPosition = messageLabelParent.transform.localPosition;
				Vector3 initialPosition = new Vector3 (1200, m_messageLabel.gameObject.transform.localPosition.y, m_messageLabel.gameObject.transform.localPosition.z);
				Vector3 middlePosition = new Vector3 (-1200, m_messageLabel.gameObject.transform.localPosition.y, m_messageLabel.gameObject.transform.localPosition.z);

				m_messageLabel.transform.localPosition = initialPosition;

				m_currentTweenChain = new GoTweenChain ();
				GoTween tween = messageLabelParent.transform.localPositionTo (0.5f, finalMessageLabelParentPosition);
				tween.easeType = GoEaseType.BackOut;
				m_currentTweenChain.append (tween);
				GoTween tweenOfMessage = m_messageLabel.gameObject.transform.localPositionTo (5.0f, middlePosition);
				tweenOfMessage.easeType = GoEaseType.Linear;
				m_currentTweenChain.append (tweenOfMessage);
				GoTween tweenToBack = messageLabelParent.transform.localPositionTo (0.5f, finalMessageStripPosition);
				tweenToBack.easeType = GoEaseType.BackOut;
				m_currentTweenChain.append (tweenToBack);
				m_currentTweenChain.setOnCompleteHandler (completedTween => {
					m_isAnimated = false;
				});
				m_currentTweenChain.play ();
			}
		}

		/// <summary>
		/// Tweened by name through GoKit's floatProp in HideBars and ShowBars, so the property name
		/// must stay "barsOffset". At a value of 100, bottom gets (0, -100), top (0, 100), top-left
		/// (-100, 100) and top-right (100, 100).
		/// </summary>
		public float barsOffset
		{
			get { return m_BarsOffset; }
			set
			{
				m_BarsOffset = value;

				if (m_BottomAnchor != null) {
					m_BottomAnchor.AnchorOffsetPixels = new Vector3 (0, -value);
				}

				if (m_TopAnchor != null) {
					m_TopAnchor.AnchorOffsetPixels = new Vector3 (0, value);
				}

				if (m_TopLeftAnchor != null) {
					m_TopLeftAnchor.AnchorOffsetPixels = new Vector3 (-value, value);
				}

				if (m_TopRightAnchor != null) {
					m_TopRightAnchor.AnchorOffsetPixels = new Vector3 (value, value);
				}
			}
		}

		/// <summary>
		/// Guards HideBars and ShowBars so each acts only when the state actually flips.
		/// </summary>
		private bool m_HiddenBars = false;

		/// <summary>
		/// Tweens barsOffset to 100 while deactivating the anchor objects in the same call.
		/// </summary>
		public void HideBars (float duration = 1.0f)
		{
			if (!m_HiddenBars) {
				m_HiddenBars = true;
				GoTweenConfig gto = new GoTweenConfig ();
				gto.floatProp ("barsOffset", 100.0f, false);
				GoTween go = Go.to (this, duration, gto);
				Go.addTween (go);

				if (m_BottomAnchor != null) {
					m_BottomAnchor.gameObject.SetActive (false);
				}
				if (m_TopAnchor != null) {
					m_TopAnchor.gameObject.SetActive (false);
				}
				if (m_TopLeftAnchor != null) {
					m_TopLeftAnchor.gameObject.SetActive (false);
				}
				if (m_TopRightAnchor != null) {
					m_TopRightAnchor.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Tweens barsOffset back to 0 and reactivates the anchor objects.
		/// </summary>
		public void ShowBars (float duration = 1.0f)
		{
			if (m_HiddenBars) {
				m_HiddenBars = false;
				GoTweenConfig gto = new GoTweenConfig ();
				gto.floatProp ("barsOffset", 0.0f, false);
				GoTween go = Go.to (this, duration, gto);
				Go.addTween (go);

				if (m_BottomAnchor != null) {
					m_BottomAnchor.gameObject.SetActive (true);
				}
				if (m_TopAnchor != null) {
					m_TopAnchor.gameObject.SetActive (true);
				}
				if (m_TopLeftAnchor != null) {
					m_TopLeftAnchor.gameObject.SetActive (true);
				}
				if (m_TopRightAnchor != null) {
					m_TopRightAnchor.gameObject.SetActive (true);
				}
			}
		}

		private float m_BarsOffset;

		/// <summary>
		/// Stops the highlight tween, completes the message chain so its handler runs, and kills
		/// tweens aimed at this object, such as the barsOffset tweens. It then detaches the click
		/// handlers wired in Start and Awake.
		/// </summary>
		void OnDestroy()
		{
			if (m_HighLightTweenOnBetUpButton != null) {
				m_HighLightTweenOnBetUpButton.destroy ();
			}
			if (m_currentTweenChain != null) {
				m_currentTweenChain.complete ();
			}
			Go.killAllTweensWithTarget (this);

			reelsSpinButton.OnClick -= onReelsSpinPressed;
			moreGamesButton.OnClick -= MoreGamesPressed;
			if (openPremiumStoreButton != null) {
				openPremiumStoreButton.OnClick -= onOpenPremiumStorePressed;
			}
			openStoreButton.OnClick -= OpenStorePressed;
			if (settingsButton != null) {
				settingsButton.OnClick -= SettingsPressed;
			}
			if (payTableButton != null) {
				payTableButton.OnClick -= payTableButtonPressed;
			}
			
			if (gambleButton != null) {
				gambleButton.onClick -= gambleButtonPressed;
			}
			
			if (menuButton != null) {
				menuButton.OnDown -= MenuPressed;
			}
			
			if (FBButton != null) {
				FBButton.OnDown -= FBPressed;
			}
			
			betUpButton.OnClick -= betUpPress;
			betDownButton.OnClick -= betDownPress;
			
			if (maxBetButton != null) {
				maxBetButton.OnClick -= maxBetPress;
				maxBetButton.OnClick -= onReelsSpinPressed;
			}
			
			if (collectButton != null) {
				collectButton.OnCollectPress -= onCollectPress;
			}
		}

		public void onPerformSpin ()
		{
			if (winBoxComponent != null) {
				winBoxComponent.onSpinStart ();
			}
		}

		/// <summary>
		/// Without a win box this goes through setWinAmount, so a changed positive amount can still
		/// spawn a sparkle. With a win box only its own reset runs.
		/// </summary>
		public void resetWinAmount (long currentWinAmount, long totalBet)
		{
			if (winBoxComponent == null) {
				setWinAmount (currentWinAmount, totalBet);
			} else {
				winBoxComponent.resetWinAmount (currentWinAmount);
			}
		}
}
