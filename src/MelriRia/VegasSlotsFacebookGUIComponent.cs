/*
 * Switches a Facebook panel between connected and not-connected layouts. UpdateState chooses the
 * layout. When connected, it fetches the profile details if none are cached, then shows the
 * greeting, switching it to the gifts label if the gifts response is already in, and loads the
 * profile picture asynchronously. Pressing the login button while logged out calls the callback
 * given to Create.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsFacebookGUIComponent : MonoBehaviour
    {
        [SerializeField] private GameObject m_ConnectedStateObj;
        [SerializeField] private GameObject m_NotConnectedStateObj;
        [SerializeField] private GameObject m_UserNameTextObj;
        private ITextComponent m_UserNameText;
        [SerializeField] private GameObject m_RewardTextObj;
        private ITextComponent m_RewardText;
        [SerializeField] private GameObject m_ConnectInfoTextObj;
        [SerializeField] private GameObject m_ConnectInfoAndWinTextObj;
        [SerializeField] private Renderer m_UserPicture;
        [SerializeField] private tk2dUIItem m_LogInBtn;
        [SerializeField] private GameObject ConnectTextObject;
        [SerializeField] private GameObject ribbonObject;
        [SerializeField] private tk2dUIItem m_GiftsButton;


        private Action m_OnRequestLogIn;

        /// <summary>
        /// Must be called before the login button is pressed, because onClick invokes the callback
        /// without a null check.
        /// </summary>
        public void Create(System.Action requestLogIn)
        {
            m_OnRequestLogIn = requestLogIn;
        }

        private void Awake()
        {
            m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
            m_RewardText = m_RewardTextObj.GetComponent<ITextComponent>();
            m_LogInBtn.OnClick += onClick;
            // Stays disabled until onSuccessfulGiftsResponse runs.
            m_GiftsButton.enabled = false;
        }

        private void onClick()
        {
            if (!FacebookManager.instance.isLoggedIn())
            {
                m_OnRequestLogIn();
            }
        }

        private void setUserDetails(string name, string imgUrl)
        {
            // this != null uses Unity's overloaded check, which is false once the component is
            // destroyed; the method can run from the asynchronous details callback.
            if( m_UserNameText!=null && this!=null)
            {
                m_UserNameText.text = "Welcome " + name;
                // If the gifts response already arrived, the label shows "GIFTS" straight away;
                // otherwise the greeting stays until onSuccessfulGiftsResponse is called.
                if (FBGiftsService.instance.GotResponse)
                {
                    onSuccessfulGiftsResponse();
                }
            }

            // A fresh object serves as the sender token for this load.
            object tweenCallbackObject = new object();
            CachingManager.instance.LoadImageFromCacheOrWeb(FacebookManager.instance.cachedFaceBookDetails.profilePicUrl, tweenCallbackObject,
            (_tex, _sender) =>
            {
                // Checked again because the texture arrives later, possibly after this object is
                // destroyed.
                if (m_UserPicture != null && this!=null)
                {
                    m_UserPicture.material.SetTexture("_ScrollTex", _tex);
                }
            },
            (_obj) =>
            {
            });
        }

        public void onSuccessfulGiftsResponse()
        {
            if (m_UserNameText != null && this != null)
            {
                m_UserNameText.text = "GIFTS";
                m_GiftsButton.enabled = true;
            }
        }

        public void UpdateState(bool connected, Player player)
        {
            if (connected)
            {
                // The callback reads cachedFaceBookDetails rather than its argument, relying on
                // the fetch having filled the cache.
                if (FacebookManager.instance.cachedFaceBookDetails == null)
                {
                    FacebookManager.instance.getFacebookDetails(player, _data =>
                    {
                        setUserDetails(FacebookManager.instance.cachedFaceBookDetails.firstName, FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
                    });
                }
                else
                {
                    setUserDetails(FacebookManager.instance.cachedFaceBookDetails.firstName, FacebookManager.instance.cachedFaceBookDetails.profilePicUrl);
                }
                m_ConnectedStateObj.SetActive(true);
                m_NotConnectedStateObj.SetActive(false);
            }
            else
            {
                // A player who connected before but is now logged out sees the connect prompt; one
                // who never connected sees the connect reward amount and the ribbon.
                if (player.didConnectToFB())
                {
                    m_ConnectInfoTextObj.SetActive(true);
                    m_RewardTextObj.SetActive(false);
                    ConnectTextObject.SetActive(true);
                    ribbonObject.SetActive(false);
                }
                else
                {
                    m_RewardTextObj.SetActive(true);
                    m_ConnectInfoTextObj.SetActive(false);
                    ConnectTextObject.SetActive(false);
                    m_RewardText.text = Tools.getNumericFormatString(GameConfig.data.getFBConnectRewardForPlayer(player));
                    ribbonObject.SetActive(true);
                }
                m_ConnectedStateObj.SetActive(false);
                m_NotConnectedStateObj.SetActive(true);
            }
        }
    }
}
