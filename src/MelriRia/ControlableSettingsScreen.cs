/*
 * Settings panel that wires buttons for support, an optional what's-new screen, closing,
 * notification and Facebook toggles, and two volume sliders. Construct supplies the resource tag,
 * device id, player and what's-new flag, and must run before Start, because Start reads the
 * player. Start seeds the sliders from SoundManager and only then sets wasSoundCalibrated. From
 * then on, Update pushes slider values back every frame, and OnDestroy copies the final volumes
 * onto the player. The toggles flip the stored notification state and schedule or cancel
 * notifications, or log in or out of Facebook. Two setter methods keep the toggle visuals in step.
 * Ten taps on the version label spawn an FPS counter when none exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using TMPro;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class ControlableSettingsScreen : MonoBehaviour, IBackButtonListener, ISettingsScreen
	{
		/// <summary>
		/// Values passed to the OneSignal helper when notifications are switched.
		/// </summary>
		private const string ENABLED = "enabled", DISABLED = "disabled";
		
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public tk2dUIItem whatsNewButton;

		public tk2dUIItem toggleNotificationButton;
		public tk2dUIItem toggleFacebookButton;
		public tk2dTextMesh versionLabelInvisibleButton;

		public GameObject versionTextObject;
		public GameObject FBButtonObject;

		public Action OnClose;
		public GameObject facebookLabel;
		public GameObject notificationLabel;
		public GameObject versionLabel;

		public tk2dUIScrollbar musicSlider;
		public tk2dUIScrollbar effectsSlider;
	
		public GameObject FBConnectObject;
		public GameObject FBLogOutObject;
	
		public GameObject notificationOnObject;
		public GameObject notificationOffObject;
	
		private ITextComponent toggleNotificationButtonText;
		private ITextComponent toggleFacebookButtonText;
		
		private Screen screen;
		private string resourceRequestTag;
		private string device_id;
	
		private IPlayer player;

		/// <summary>
		/// Defaults to showing the what's-new button unless Construct passes false.
		/// </summary>
		private bool hasWhatsNewScreen = true;
		
		/// <summary>
		/// Counts taps on the hidden version-label collider; see the handler added in Start.
		/// </summary>
		private int _numOfClicksOnVersionLabel = 0;
		

		//---------oneSignal ---------------
		private OneSignalHelper oneSignal;
		//---------oneSignal ---------------

		private bool wasSoundCalibrated = false;

		public void onBackButtonPress ()
		{
			// The device back button behaves exactly like the close button.
			onClose ();
		}

		/// <summary>
		/// This screen offers no more-coins action: the getter returns null and the setter discards
		/// its value.
		/// </summary>
		public Action onMoreCoins {
			get {
				return null;
			}

			set {

			}
		}

		public void Construct (string resourceRequestTag, string device_id, IPlayer player, bool hasWhatsNewScreen = true)
		{
			this.device_id = device_id;
			this.resourceRequestTag = resourceRequestTag;
			this.player = player;
			this.hasWhatsNewScreen = hasWhatsNewScreen;
		}

		// Use this for initialization
		void Start ()
		{
			toggleNotificationButtonText = (ITextComponent)toggleNotificationButton.gameObject.GetComponentInChildren (typeof(ITextComponent));
			toggleFacebookButtonText = (ITextComponent)toggleFacebookButton.gameObject.GetComponentInChildren (typeof(ITextComponent));
			// Requires the player to be the concrete Player type; the initial toggle visuals come
			// from its stored notification state.
			setCorrectNotificationToggle (((Player)player).getNotificationState ());
			setCorrectFacebookToggle (FacebookManager.instance.isLoggedIn ());

			//---oneSignal---
			oneSignal = GameObject.Find ("OneSignalHelper").GetComponent<OneSignalHelper> ();
			//---oneSignal---

			screen = GetComponent<Screen> ();

			this.supportButton.OnClick += this.OpenSupport;

			// The handler is attached only when the what's-new screen is enabled and the button is
			// assigned.
			if (hasWhatsNewScreen) {
				if (whatsNewButton != null) {
					this.whatsNewButton.OnClick += OpenWhatsNewScreen;
				}
			}

			tk2dUIItem FBButtonUIItem = FBButtonObject.GetComponent<tk2dUIItem> ();
			this.closeButton.OnClick += this.onClose;
			toggleNotificationButton.OnClick += this.OnNotificationClick;
			toggleFacebookButton.OnClick += this.onFacebookClick;
			
			// Sliders take SoundManager's values before the flag is set, so Update never writes
			// the sliders' default values into SoundManager.
			calibrateSound ();

			wasSoundCalibrated = true;

			versionTextObject.GetComponent<TextMeshPro> ().text = GameConfig.data.APP_VERSION;

			if (whatsNewButton != null) {
				// Hides the button entirely when this screen has no what's-new page.
				whatsNewButton.gameObject.SetActive (hasWhatsNewScreen);
			}

			if (FindObjectOfType<FPSCounter> () == null) { //only if we dont have the FPSCounter prefab...
				versionLabelInvisibleButton.Commit ();
				// Adding a tk2dUIItem makes the otherwise plain version label receive taps.
				tk2dUIItem tapOnInvisibleColliderWithTenTaps = versionLabelInvisibleButton.gameObject.AddComponent<tk2dUIItem> ();
				tapOnInvisibleColliderWithTenTaps.OnClick += () => {
					_numOfClicksOnVersionLabel++;
					// Exact equality means only the tenth tap spawns a counter; taps eleven and
					// beyond do nothing.
					if (_numOfClicksOnVersionLabel == 10) {
						GameObject fpsCounter = ResourceManager.sharedManager.LoadPrefab("FPSCounter");
						GameObject.Instantiate(fpsCounter);
					}
				};
			}
		}

		void Update ()
		{
			if (wasSoundCalibrated) {
				updateVolumeFromSliders ();
			}
		}

		private void OpenSupport ()
		{
			// The loaded ContactUs screen gets the resource tag for its error alert and the player
			// for building its request.
			GameObject contactScreenPrefab = ResourceManager.sharedManager.LoadPrefab ("ContactUs", resourceRequestTag);
			GameObject dialog = (GameObject)Instantiate (contactScreenPrefab);
			ContactUsScreen contactUsScreen = dialog.GetComponent<ContactUsScreen> ();
			contactUsScreen.resourceTag = resourceRequestTag;
			contactUsScreen.setSupportFormData (player);
			AnalyticsManager.sharedManager ().reportEvent ("Opened Contact Us");
		}

		private void OpenWhatsNewScreen ()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab ("WhatsNewScreen", resourceRequestTag);
			// A missing prefab is skipped silently.
			if (prefab != null) {
				GameObject whatsNew = (GameObject)Instantiate (prefab);
			}
		}

		public void onClose ()
		{
			// The screen closes first, then the optional OnClose callback, set through
			// OnCloseAction, runs.
			screen.Close ();
			if (OnClose != null) {
				OnClose ();
			}
		}

		private void OnNotificationClick ()
		{
			// The stored flag is flipped right away, but side effects depend on the old value: if
			// it was on, notifications are disabled and cancelled; if it was off, they are enabled
			// and scheduled.
			bool state = ((Player)player).getNotificationState ();
			//put the toggled state to the player preferences
			((Player)player).setNotificationState (!state);
			if (state) {
				//---one signal: change the actual notification in the player----
				oneSignal.setNotificationState (DISABLED);
				NotificationManager.CancelRegularCollectNotifications ((Player)player);
				NotificationManager.CancelCoinStoreCollectNotifications ();
				AppEnvironment.instance.removeForgotToTakeCollectBonusNotification ();
				//---------------------end onsignal --------------------------------
			} else {
				//---one signal: change the actual notification in the player----
				oneSignal.setNotificationState (ENABLED);
				AppEnvironment.instance.setAllCollectionNotifications ();
				AppEnvironment.instance.setForgotToTakeCollectBonusNotification ();
				// Coin-store collect notifications are scheduled only when the game config enables
				// that component.
				if (GameConfig.data.HAS_COIN_STORE_COLLECT_COMPONENT) {
					AppEnvironment.instance.setCoinStoreCollectNotifications ();
				}
				//---------------------end onsignal --------------------------------

			}
			// The visuals follow the new state, the inverse of the old one.
			setCorrectNotificationToggle (!state);
		}

		private void onFacebookClick ()
		{
			// Logout updates the toggle immediately; login updates it only via its success or
			// failure callbacks, and a failure resets it to "connect".
			if (FacebookManager.instance.isLoggedIn ()) {
				FacebookManager.instance.logout ();
				setCorrectFacebookToggle (false);
			} else {
				List<string> permissions = new List<string> ();
				permissions.Add ("email");
				permissions.Add ("user_friends");
				FacebookManager.instance.login ((IFacebookData)player, permissions, 
					() => {
						onFacebookConnectSuccess ();
					}, 
					(result) => {
						setCorrectFacebookToggle (false);
					}, true);
			}
		}

		/// <summary>
		/// true means notifications are on; the optional on/off objects are null-checked, but the
		/// button must have a child tk2dSprite.
		/// </summary>
		private void setCorrectNotificationToggle (bool toggle)
		{
			if (notificationOffObject != null) {
				notificationOffObject.SetActive (!toggle);
			}
			if (notificationOnObject != null) {
				notificationOnObject.SetActive (toggle);
			}
			tk2dSprite toggleSprite = toggleNotificationButton.GetComponentInChildren<tk2dSprite> ();
			if (!toggle) {
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName ("notification-off");
			} else {
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName ("notification-on");
			}
		}

		/// <summary>
		/// true means logged in, so the log-out visuals show; false shows the connect visuals.
		/// </summary>
		private void setCorrectFacebookToggle (bool toggle)
		{
			if (FBConnectObject != null) {
				FBConnectObject.SetActive (!toggle);
			}
			if (FBLogOutObject != null) {
				FBLogOutObject.SetActive (toggle);
			}
			tk2dSprite toggleSprite = toggleFacebookButton.GetComponentInChildren<tk2dSprite> ();
			if (toggle) {
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName ("facebook-log-out");
			} else {
				toggleSprite.spriteId = toggleSprite.GetSpriteIdByName ("facebook-connect");
			}

		}

		/// <summary>
		/// After login the toggle flips to log-out, prefs are synced, the login is reported with
		/// "settings" as its source, and profile details are fetched.
		/// </summary>
		private void onFacebookConnectSuccess ()
		{
			setCorrectFacebookToggle (true);
			AppEnvironment.instance.syncPlayerPrefs ();
			FacebookManager.instance.reportFBLogin (player, "settings");
			FacebookManager.instance.getFacebookDetails (player);
		}

		private void updateVolumeFromSliders ()
		{
			// Runs every frame once calibrated, so dragging a slider changes volume live.
			SoundManager.sharedManager ().musicValueCoefficient = musicSlider.Value;
			SoundManager.sharedManager ().effectsValueCoefficient = effectsSlider.Value;
		}

		private void calibrateSound ()
		{
			musicSlider.Value = SoundManager.sharedManager ().musicValueCoefficient;
			effectsSlider.Value = SoundManager.sharedManager ().effectsValueCoefficient;
		}

		#region ISettingsScreen implementation

		/// <summary>
		/// Write-only; the stored action is invoked by onClose.
		/// </summary>
		public Action OnCloseAction {
			set {
				OnClose = value;
			}
		}

		#endregion

		void OnDestroy ()
		{
			// Persists whatever volumes the sliders left in SoundManager onto the player when the
			// screen goes away.
			player.soundEffectVolume = SoundManager.sharedManager ().effectsValueCoefficient;
			player.musicVolume = SoundManager.sharedManager ().musicValueCoefficient;
		}
	}
}
