/*
 * Drives a Facebook prompt with Invite, Connect and Close buttons. Awake hooks the buttons and
 * caches the Screen, and SetupScreen stores three caller-supplied actions and shows Invite when
 * already logged in, otherwise Connect. Connect and Invite each hand a continuation to the
 * caller's action: after connecting, the buttons swap if login succeeded, and after inviting, the
 * screen closes. Closing runs the dismiss action once the Screen has finished closing.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaDailyBonusFBScreen : MonoBehaviour
    {
        [SerializeField]
        private tk2dUIItem m_InviteButton = null;
        [SerializeField]
        private tk2dUIItem m_ConnectButton = null;
        [SerializeField]
        private tk2dUIItem m_CloseButton = null;

        private System.Action<System.Action> m_OnConnect;
        private System.Action<System.Action> m_OnInvite;
        private System.Action m_OnDismiss;
        private Screen m_Screen;

        public void SetupScreen(System.Action<System.Action> onConnect, System.Action<System.Action> onInvite, System.Action onDismiss)
        {
            m_OnConnect = onConnect;
            m_OnInvite = onInvite;
            m_OnDismiss = onDismiss;
            
            bool loggedIn = FacebookManager.instance.isLoggedIn();
            m_InviteButton.gameObject.SetActive(loggedIn);
            m_ConnectButton.gameObject.SetActive(!loggedIn);
        }

        private void Awake()
        {
            m_InviteButton.OnClick += onInviteButtonClick;
            m_ConnectButton.OnClick += onConnectButtonClick;
            m_CloseButton.OnClick += onCloseButtonClick;
            m_Screen = GetComponent<Screen>();
        }

        private void onCloseButtonClick()
        {
            m_Screen.Close(() =>
            {
                if (m_OnDismiss != null)
                {

                    m_OnDismiss();
                }
            });
        }

        private void onConnectButtonClick()
        {
            if (m_OnConnect != null)
            {
                // Login state is read again when the caller invokes the continuation, so the
                // buttons swap only if a login actually took effect.
                m_OnConnect(()=>
                {
                    if (FacebookManager.instance.isLoggedIn())
                    {
                        m_InviteButton.gameObject.SetActive(true);
                        m_ConnectButton.gameObject.SetActive(false);
                    }
                }); 
            }
        }

        private void onInviteButtonClick()
        {
            if (m_OnInvite != null)
            {
                // Invite closes through the same path as the Close button, so m_OnDismiss still
                // runs afterward.
                m_OnInvite(() => 
                { 
                    onCloseButtonClick(); 
                });
            }

        }
    }
}
