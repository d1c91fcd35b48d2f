/*
 * Drop-down settings menu that slides in and out from a settings button. The settings button and a
 * full-screen background button share one toggle handler, so a tap outside the open menu closes
 * it. The inbox, fan page, settings screen, contact and Facebook buttons call Action properties
 * that the owner assigns. The Facebook button's sprite follows the Facebook manager's login and
 * logout events. While logged in, the button also carries a logout handler. Mute toggles the
 * global setting and refreshes its sprite, and OnDestroy removes every subscription made in Awake.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsSettingsDropDownMenu : MonoBehaviour, IDropDownMenuGUI
    {
        [SerializeField]
        private tk2dUIItem settingsButton;
        [SerializeField]
        private tk2dUIItem backgroundCloseButton;
        [SerializeField]
        private tk2dSprite settingsButtonGraphics;
        [SerializeField]
        private tk2dUIItem inboxButton;
        [SerializeField]
        private GameObject menuWrapper;
        [SerializeField]
        bool shouldOverrideSettingsButton;
        [SerializeField]
        tk2dUIItem muteToggleButton;
        [SerializeField]
        tk2dUIItem faceBookButton;
        [SerializeField]
        tk2dUIItem fanPageButton;
        [SerializeField]
        tk2dUIItem settingsScreenButton;
        [SerializeField]
        tk2dUIItem contactUsButton;

        private const string FORWARD_CLIP = "SettingsForward";
        private const string BACKWARD_CLIP = "SettingsBackward";
        private const string LOG_IN_FB = "log_in";
        private const string LOG_OUT_FB = "log_out";
        private const string SOUND_OFF = "sound_off";
        private const string SOUND_ON = "sound_on";

        /// <summary>
        /// Tracks whether the menu is shut. It starts true, and onSettingsButtonClick flips it on
        /// each call.
        /// </summary>
        bool settingDropDownClosed = true;

        [SerializeField]
        AudioClip m_SettingsOpenSoundEffect;
        [SerializeField]
        AudioClip m_SettingsCloseSoundEffect;

        [SerializeField]
        GameObject inboxMessageHolder;

        [SerializeField]
        TMPro.TextMeshPro inboxMessageText;

        private void Awake()
        {
            // The background button stays hidden while the menu is closed, so it only catches taps
            // while the menu is open.
            backgroundCloseButton.gameObject.SetActive(false);
            FacebookManager.instance.OnLogOut += onFBLogOut;
            FacebookManager.instance.OnLogIn += onFBLogIn;
            settingsButton.OnClick += onSettingsButtonClick;
            inboxButton.OnClick += InboxButton_OnClick;
            backgroundCloseButton.OnClick += onSettingsButtonClick;
            muteToggleButton.OnClick += onMute;
            fanPageButton.OnClick += fanPageClick;
            settingsScreenButton.OnClick += onSettingsScreenButtonClick;
            contactUsButton.OnClick += onContactClick;
            faceBookButton.OnClick += onFacebookButtonClick;

            // onFBLogIn both sets the logout sprite and adds the logout handler. Calling it here
            // keeps an already-logged-in start consistent with a later login event.
            if (FacebookManager.instance.isLoggedIn())
            {
                onFBLogIn();
            }
            else
            {
                faceBookButton.GetComponentInChildren<tk2dSprite>().SetSprite(LOG_IN_FB);
            }
        }

        /// <summary>
        /// These are assigned by the owner. A null callback makes the matching button do nothing.
        /// </summary>
        public Action onSettingsScreenOpen { get; set; }
        public Action onContactScreenOpen { get; set; }
        public Action onFanPageClick { get; set; }
        public Action onFacebookConnectClick { get; set; }
        public Action onInboxClick { get; set; }

        private void InboxButton_OnClick()
        {
            if (onInboxClick != null)
            {
                onInboxClick();
            }
        }

        void Start()
        {
            updateMuteState();
        }

        public bool hasOverrideSettingsButton
        {
            get
            {
                return shouldOverrideSettingsButton;
            }

            private set
            {
                shouldOverrideSettingsButton = value;
            }
        }

        /// <summary>
        /// Plays the matching sound and sprite clip, then slides the wrapper over 0.25 s. It moves
        /// to x=20 to open and x=320 to close, keeping y and z fixed. It also shows or hides the
        /// background close button.
        /// </summary>
        void onSettingsButtonClick()
        {
            if (settingDropDownClosed)
            {
                SoundManager.sharedManager().playEffect(m_SettingsOpenSoundEffect);

                settingsButtonGraphics.GetComponent<tk2dSpriteAnimator>().Play(FORWARD_CLIP);

                GoTween menuOpen = menuWrapper.transform.localPositionTo(0.25f, new Vector3(20f, -24f, -4f));
                Go.addTween(menuOpen);

                backgroundCloseButton.gameObject.SetActive(true);

                settingDropDownClosed = false;
            }
            else
            {
                SoundManager.sharedManager().playEffect(m_SettingsCloseSoundEffect);

                settingsButtonGraphics.GetComponent<tk2dSpriteAnimator>().Play(BACKWARD_CLIP);

                GoTween menuOpen = menuWrapper.transform.localPositionTo(0.25f, new Vector3(320f, -24f, -4f));
                Go.addTween(menuOpen);

                backgroundCloseButton.gameObject.SetActive(false);

                settingDropDownClosed = true;
            }
        }

        void onMute()
        {
            GameSettingsManager.sharedManager().toggleMute();
            updateMuteState();
        }

        /// <summary>
        /// The sprite shows the current mute state, so it must be refreshed after each toggle.
        /// Start also refreshes it once.
        /// </summary>
        private void updateMuteState()
        {
            if (GameSettingsManager.sharedManager().getMuteSetting())
            {
                this.muteToggleButton.GetComponentInChildren<tk2dSprite>().SetSprite(SOUND_OFF);
            }
            else
            {
                this.muteToggleButton.GetComponentInChildren<tk2dSprite>().SetSprite(SOUND_ON);
            }
        }

        /// <summary>
        /// Counts of zero or below hide the badge. The text is still set, so it holds the last
        /// count.
        /// </summary>
        public void setInboxCount(int inboxCount)
        {
            if (inboxCount <= 0)
                this.inboxMessageHolder.SetActive(false);
            else
                this.inboxMessageHolder.SetActive(true);

            this.inboxMessageText.text = inboxCount.ToString();
        }

        void logOutFacebok()
        {
            FacebookManager.instance.logout();
        }

        void onSettingsScreenButtonClick()
        {
            if (onSettingsScreenOpen != null)
            {
                onSettingsScreenOpen();
            }
        }

        void fanPageClick()
        {
            if (onFanPageClick != null)
            {
                onFanPageClick();
            }
        }

        void onContactClick()
        {
            if (onContactScreenOpen != null)
            {
                onContactScreenOpen();
            }
        }

        /// <summary>
        /// After logout the button no longer logs out. It keeps only the owner's connect callback.
        /// </summary>
        void onFBLogOut()
        {
            faceBookButton.OnClick -= logOutFacebok;
            faceBookButton.gameObject.GetComponentInChildren<tk2dSprite>().SetSprite(LOG_IN_FB);
        }

        /// <summary>
        /// While logged in, a press runs both onFacebookButtonClick and logOutFacebok.
        /// </summary>
        void onFBLogIn()
        {
            faceBookButton.gameObject.GetComponentInChildren<tk2dSprite>().SetSprite(LOG_OUT_FB);
            faceBookButton.OnClick += logOutFacebok;
        }

        void onFacebookButtonClick()
        {
            if (onFacebookConnectClick != null)
            {
                onFacebookConnectClick();
            }
        }

        private void OnDestroy()
        {
            faceBookButton.OnClick -= logOutFacebok;
            // The manager's events are left alone once it has been destroyed, so teardown does not
            // reach into it.
            if (!FacebookManager.wasDestroyed)
            {
                FacebookManager.instance.OnLogOut -= onFBLogOut;
                FacebookManager.instance.OnLogIn -= onFBLogIn;
            }
            settingsButton.OnClick -= onSettingsButtonClick;
            backgroundCloseButton.OnClick -= onSettingsButtonClick;
            muteToggleButton.OnClick -= onMute;
            fanPageButton.OnClick -= fanPageClick;
            settingsScreenButton.OnClick -= onSettingsScreenButtonClick;
            contactUsButton.OnClick -= onContactClick;
            faceBookButton.OnClick -= onFacebookButtonClick;
        }
    }
}
