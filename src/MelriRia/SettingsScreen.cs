/*
 * Settings popup built from a named prefab by the static factories, which construct it and parent
 * it under a given object. Start wires whichever buttons are assigned to mute toggling, support,
 * paytable, Facebook logout, more-coins and close. It also sets the mute sprites to match the
 * stored setting and shows the app version. When no FPS counter exists, ten taps on the version
 * label spawn one. Closing starts the Screen close and then runs the OnClose callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SettingsScreen : MonoBehaviour, ISettingsScreen
	{
		private Screen screen;
		private string resourceRequestTag;

		public tk2dUIItem muteButton;
		public tk2dUIItem toggleMuteButton;
		public tk2dUIItem paytableButton;
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;
		public tk2dUIItem moreCoinsButton;

		public tk2dTextMesh versionLabel;
		
		public GameObject FBButtonObject;

		public GameObject freeCoinsPromotionScreenPrefab;

		private string device_id;
		IPlayer player;
		
		/// <summary>
		/// Can also be set through the write-only OnCloseAction property.
		/// </summary>
		public Action OnClose;

		
		public Action m_onMoreCoins;
		public Action onMoreCoins 
		{
			get { return m_onMoreCoins; }
			set { m_onMoreCoins = value; }
		}

		public static ISettingsScreen Create( string resourceRequestTag, string device_id, GameObject parent, IPlayer player, bool hasWhatsNewScreen = true)
		{
			return Create("SettingsScreen", resourceRequestTag, device_id, parent, player, hasWhatsNewScreen);
		}

		public static ISettingsScreen CreateLobbySettings( string resourceRequestTag, string device_id, GameObject parent, IPlayer player, bool hasWhatsNewScreen = true)
		{
			return Create("LobbySettingsScreen", resourceRequestTag, device_id, parent, player, hasWhatsNewScreen);
		}

		private static ISettingsScreen Create( string prefabName, string resourceRequestTag, string device_id, GameObject parent, IPlayer player, bool hasWhatsNewScreen = true)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);
			GameObject obj = Instantiate(prefab) as GameObject;
			// The component is found by interface, so the prefab decides which concrete class is
			// used.
			ISettingsScreen ret = obj.GetComponent(typeof(ISettingsScreen)) as ISettingsScreen;
			ret.Construct(resourceRequestTag, device_id, player, hasWhatsNewScreen);
			obj.transform.parent = parent.transform;
			return ret;
		}
		
		public void Construct(string resourceRequestTag, string device_id, IPlayer player, bool hasWhatsNewScreen = true)
		{
			this.device_id = device_id;
			this.resourceRequestTag = resourceRequestTag;
			this.player = player;
		}

		void Start()
		{
			screen = GetComponent<Screen>();
			
			if (muteButton != null) {
				muteButton.OnClick += onMute;
			}
			
			if(toggleMuteButton != null)
			{
				toggleMuteButton.OnClick += onMute;
			}

			if(moreCoinsButton != null)
			{
				moreCoinsButton.OnClick += onMoreCoinsClick;
			}

		    // supportButton and closeButton are subscribed without null checks, so the prefab must
		    // assign both.
		    supportButton.OnClick += OpenSupport;

			if (FBButtonObject != null)
            {
				tk2dUIItem fbButton = FBButtonObject.GetComponent<tk2dUIItem>();
                fbButton.OnClick += onFBButtonPress;
            }

			if(paytableButton != null)
			{
				paytableButton.OnClick += onPaytable;
			}

			closeButton.OnClick += onClose;

			setCorrectMuteImage ();

            string versionStr = LocalizationManager.sharedManager.GetTextValue("Version");
			versionLabel.text = versionStr + " " + GameConfig.data.APP_VERSION;

            if (GameObject.FindObjectOfType<FPSCounter>() == null)  {
                // Commit builds the label's mesh first, so the BoxCollider added next can fit the
                // updated text.
                versionLabel.Commit();
                tk2dUIItem fpsCounterBtn = versionLabel.gameObject.AddComponent<tk2dUIItem>();
                BoxCollider fpsCounterBtnCollider = versionLabel.gameObject.AddComponent<BoxCollider>();
                fpsCounterBtn.OnClick += () => {
                    _numOfClicksOnVersionLabel++;
                    // The equality test means only the tenth tap spawns a counter; later taps add
                    // none.
                    if (_numOfClicksOnVersionLabel == 10) {
                        GameObject counter = ResourceManager.sharedManager.LoadPrefab("FPSCounter");
                        Instantiate(counter);
                    }
                };
            }

        }
        
        private void onFBButtonPress(){
			FacebookManager.instance.logout();
        }

		private void onMute() 
		{
			GameSettingsManager.sharedManager().toggleMute();
			// The click sound plays only when the toggle has just unmuted, using the toggle
			// button's own clip.
			if (!GameSettingsManager.sharedManager().getMuteSetting() && toggleMuteButton != null)
			{
				tk2dUIAudioManager.Instance.Play(toggleMuteButton.GetComponent<tk2dUISoundItem>().clickButtonSound);
			}
			setCorrectMuteImage();
		}

		private void setCorrectMuteImage()
		{
		    tk2dSprite muteSprite = muteButton != null ? muteButton.GetComponentInChildren<tk2dSprite>() : null;
			tk2dSprite toggleMuteSprite = toggleMuteButton != null ? toggleMuteButton.GetComponentInChildren<tk2dSprite>() : null;

			// The sprite names differ per button style: the mute button uses sound-on/off art, and
			// the toggle uses button-on/off art.
			if (GameSettingsManager.sharedManager().getMuteSetting())
			{
				if(muteSprite != null)
				{
					muteSprite.spriteId = muteSprite.GetSpriteIdByName("sound-off-button");
				}

				if(toggleMuteSprite != null)
				{
					toggleMuteSprite.spriteId = toggleMuteSprite.GetSpriteIdByName("button-off");
				}
			}
			else
			{
				if(muteSprite != null)
				{
					muteSprite.spriteId = muteSprite.GetSpriteIdByName("sound-on-button");
				}

				if(toggleMuteSprite != null)
				{
					toggleMuteSprite.spriteId = toggleMuteSprite.GetSpriteIdByName("button-on");
				}
			}
		}

		private void OpenSupport()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ContactUs", resourceRequestTag);
			var instance = Instantiate(prefab) as GameObject;

			ContactUsScreen contactUsScreen = instance.GetComponent<ContactUsScreen>();
			// The contact screen receives this screen's resource tag and the player to fill its
			// form.
			contactUsScreen.resourceTag = resourceRequestTag;
			
			contactUsScreen.setSupportFormData(player);
			
			AnalyticsManager.sharedManager().reportEvent("Opened Contact Us");
		}
		
		private void onPaytable() {
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("InfoScreen", resourceRequestTag);
			GameObject.Instantiate(prefab);
			AnalyticsManager.sharedManager().reportEvent("Info Pressed");
		}

		public void onClose()
		{
			// Screen.Close runs first. With an immediate close, the object is already set to be
			// destroyed when OnClose runs.
			screen.Close();
			
			if(OnClose != null)	{
				OnClose();
			}
		}

		void onMoreCoinsClick()
		{
			if(m_onMoreCoins != null)
			{
				m_onMoreCoins();
			}
		}
		
		void OnDestroy()
		{
			moreCoinsButton = null;
			muteButton = null;
			toggleMuteButton = null;
			paytableButton = null;
			supportButton = null;
			closeButton = null;
			versionLabel = null;
			FBButtonObject = null;
			OnClose = null;
			closeButton = null;
		}

		/// <summary>
		/// Write-only, so callers can replace the close callback but cannot read it.
		/// </summary>
		public Action OnCloseAction
		{
			set
			{
				OnClose = value;
			}
		}
		
		int _numOfClicksOnVersionLabel = 0;
		
		void Update()
		{
		}
	}
}
