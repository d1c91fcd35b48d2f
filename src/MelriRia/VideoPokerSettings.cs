/*
 * Builds a settings screen from a prefab, wires its buttons to mute, notification, support,
 * Facebook logout and close handlers, and keeps the two toggle sprites matched to the stored
 * settings. The static Create methods load the prefab through ResourceManager with a request tag
 * and instantiate it. They find the ISettingsScreen component on it, call Construct to inject the
 * tag, device id and player, and then parent the instance. Awake hooks up the buttons, fills in
 * the version text and finds the OneSignal helper. Start paints the sprites, and it depends on
 * Construct having run first.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class VideoPokerSettings : MonoBehaviour, ISettingsScreen
	{
		#region members
		
		/// <summary>
		/// These are the state values passed to OneSignalHelper.setNotificationState when
		/// notifications are switched on or off.
		/// </summary>
		private const string ENABLED = "enabled";
		private const string DISABLED = "disabled";
		public tk2dUIItem toggleMuteButton;
		public tk2dUIItem toggleNotificationsButton;
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public TMPro.TextMeshPro versionText;
		/// <summary>
		/// Optional; when it is left unassigned, Awake wires no Facebook logout handler.
		/// </summary>
		public GameObject FBButtonObject;
		private Action m_onMoreCoins;
		/// <summary>
		/// Invoked after the Screen closes in onClose; OnCloseAction replaces it rather than adding
		/// to it.
		/// </summary>
		public Action OnClose;
		
		private OneSignalHelper oneSignal;
		private Screen screen;
		private string resourceRequestTag;
		private string device_id;
		private IPlayer player;
		private int _numOfClicksOnVersionLabel;

		#endregion
		
		#region constructors
		
		/// <summary>
		/// Stores the request tag, device id and player that later handlers need; the player must
		/// be set before Start, which reads its notification state.
		/// </summary>
		public void Construct(string resourceRequestTag, 
		                      string device_id,
		                      IPlayer player,
		                      bool hasWhatsNewScreen = true)
		{
			this.device_id = device_id;	
			this.resourceRequestTag = resourceRequestTag;
			this.player = player;
		}

		public Action onMoreCoins
		{
			get{ return m_onMoreCoins; }
			set{ m_onMoreCoins = value; }
		}
		
		#endregion
		
		#region static methods
		
		/// <summary>
		/// Create and CreateLobbySettings differ only in the prefab name they pass to the private
		/// Create.
		/// </summary>
		public static ISettingsScreen Create(string resourceRequestTag, 
		                                    string device_id, 
		                                    GameObject parent,
		                                    IPlayer player)
		{
			return Create("SettingsScreen", resourceRequestTag, device_id, parent, player);
		}
		
		public static ISettingsScreen CreateLobbySettings(string resourceRequestTag, 
		                                    string device_id, 
		                                    GameObject parent,
		                                    IPlayer player)
		{
			return Create("LobbySettingsScreen", resourceRequestTag, device_id, parent, player);
		}
		
		/// <summary>
		/// Instantiate runs Awake on an active prefab before Construct is called here, so Awake
		/// cannot use the injected values; Start, which does read the player, runs later.
		/// </summary>
		private static ISettingsScreen Create(string prefabName, string resourceRequestTag, 
		                                    string device_id, 
		                                    GameObject parent,
		                                    IPlayer player)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);
			GameObject settingsScreenObj = Instantiate(prefab) as GameObject;
			// The component is looked up by interface, so any script implementing ISettingsScreen
			// on the prefab's root object can serve.
			ISettingsScreen settingsScreen  = (ISettingsScreen)settingsScreenObj.GetComponent(typeof(ISettingsScreen));
			settingsScreen.Construct(resourceRequestTag, device_id, player, true);
			settingsScreenObj.transform.parent = parent.transform;
			
			return settingsScreen;
		}

		/// <summary>
		/// Same injection as the four-argument overload, without the optional flag.
		/// </summary>
		public void Construct(string resourceRequestTag, 
		                      string device_id,
		                      IPlayer player)
		{
			this.device_id = device_id;	
			this.resourceRequestTag = resourceRequestTag;
			this.player = player;
		}
		
		#endregion
		
		#region methods
		
		private void Awake()
		{
			screen = this.GetComponent<Screen>();
			toggleMuteButton.OnClick += onMute;
			toggleNotificationsButton.OnClick += OnNotificationClick;
			supportButton.OnClick += OpenSupport;
			
			if (FBButtonObject != null)
			{
				tk2dUIItem fbButton = FBButtonObject.GetComponent<tk2dUIItem>();
				fbButton.OnClick += onFBButtonPress;
			}

			closeButton.OnClick += onClose;
			
			versionText.text = "Version: " + GameConfig.data.APP_VERSION;
			// Requires an active scene object named exactly OneSignalHelper that carries this
			// component; GameObject.Find does not return inactive objects.
			oneSignal = GameObject.Find("OneSignalHelper").GetComponent<OneSignalHelper>();
		}
		
		private void Start()
		{
			// Runs after Construct has set player, so the notification sprite can read its state.
			setCorrectMuteImage();
			setCorrectNotificationImage();
		}

        private void onFBButtonPress()
        {
            FacebookManager.instance.logout();
        }
		
		private void onMute()
		{
			// The click sound below plays only when this toggle leaves sound on, so muting is
			// silent and unmuting is audible.
			GameSettingsManager.sharedManager().toggleMute();

			if (!GameSettingsManager.sharedManager().getMuteSetting())
			{
				tk2dUIAudioManager.Instance.Play(toggleMuteButton.GetComponent<tk2dUISoundItem>().clickButtonSound);
			}

			setCorrectMuteImage();
		}

		private void OnNotificationClick()
		{
			// The player is cast to the concrete Player type, so an IPlayer of another class
			// throws InvalidCastException here. The stored state flips first and the branch
			// follows the old value: turning on registers with OneSignal and schedules collection
			// notifications, and turning off cancels them.
			bool oldNotificationValue = ((Player)player).getNotificationState();
			((Player)player).setNotificationState(!oldNotificationValue);
			if (!oldNotificationValue)
			{
				oneSignal.setNotificationState(ENABLED);
				AppEnvironment.instance.setAllCollectionNotifications();
			}
			else
			{
				oneSignal.setNotificationState(DISABLED);
				NotificationManager.CancelRegularCollectNotifications((Player)player);
			}
			
			setCorrectNotificationImage();
		}
		
		/// <summary>
		/// Muted shows the off sprite and unmuted shows the on sprite; GetComponentInChildren takes
		/// the first tk2dSprite found, including one on the button itself.
		/// </summary>
		private void setCorrectMuteImage()
		{
			tk2dSprite sprite = toggleMuteButton.GetComponentInChildren<tk2dSprite>();
			
			if(GameSettingsManager.sharedManager().getMuteSetting())
			{
				sprite.spriteId = sprite.GetSpriteIdByName("off-button_video_poker");
			}
			else
			{
				sprite.spriteId = sprite.GetSpriteIdByName("on-button_video_poker");
			}
		}

		/// <summary>
		/// Uses the same two sprite names as the mute toggle, with on meaning notifications are
		/// enabled.
		/// </summary>
		private void setCorrectNotificationImage()
		{
			tk2dSprite sprite = toggleNotificationsButton.GetComponentInChildren<tk2dSprite>();
			
			if(((Player)player).getNotificationState())
			{
				sprite.spriteId = sprite.GetSpriteIdByName("on-button_video_poker");
			}
			else
			{
				sprite.spriteId = sprite.GetSpriteIdByName("off-button_video_poker");
			}
		}
		
		/// <summary>
		/// The ContactUs screen gets this screen's resource tag and player, and the analytics event
		/// is reported after the form data is set.
		/// </summary>
		private void OpenSupport()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", resourceRequestTag);
			GameObject contactUsObject = Instantiate(prefab) as GameObject;
			ContactUsScreen contactUsScreen = contactUsObject.GetComponent<ContactUsScreen>();
			contactUsScreen.resourceTag = resourceRequestTag;
			contactUsScreen.setSupportFormData(player);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("Opened Contact Us");
		}

		/// <summary>
		/// Instantiates the InfoScreen prefab under this screen's resource tag and reports an Info
		/// Pressed analytics event.
		/// </summary>
		private void onPaytable()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", resourceRequestTag);
			GameObject infoScreenObj = Instantiate(prefab) as GameObject;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("Info Pressed");
		}

		/// <summary>
		/// The Screen is closed before the OnClose callback runs.
		/// </summary>
		public void onClose()
		{
			screen.Close();

			if(OnClose != null)
				OnClose();
		}

		void OnDestroy()
		{
			toggleMuteButton = null;
			supportButton = null;
			closeButton = null;
			FBButtonObject = null;
			OnClose = null;
			closeButton = null;
		    if (FBButtonObject != null)
		    {
		        var fbButton = FBButtonObject.GetComponent<tk2dUIItem>();
		        fbButton.OnClick -= onFBButtonPress;
		    }
		}

		#endregion
		
		/// <summary>
		/// Write-only alias that assigns OnClose outright, dropping any handler set before.
		/// </summary>
		public Action OnCloseAction
		{
			set
			{
				OnClose = value;
			}
		}
				
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
