/*
 * Drives a Facebook panel. It switches between connected and not-connected objects, asks for login
 * through the callback given to Create, and loads the user's first name and picture from the Graph
 * API once connected. Awake finds the name text and hooks up the login button, so the serialized
 * objects must be assigned before then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace MelriRia{
    public class CleopatraFBGuiComponent : MonoBehaviour{
        [SerializeField]
        private GameObject m_ConnectedStateObj;
        [SerializeField]
        private GameObject m_NotConnectedObj;
        [SerializeField]
        private GameObject m_UserNameTextObj;
        private ITextComponent m_UserNameText; 
        [SerializeField]
        private GameObject m_NotConnectedRewardStateObj;

        [SerializeField]
        private GameObject m_NotConnectedStateObj;
        [SerializeField]
        private Renderer m_UserPicture;
        [SerializeField]
        private tk2dUIItem m_LogInBtn;
        private Action m_OnRequestLogIn;

        public void Create(Action requestLogIn){
            m_OnRequestLogIn = requestLogIn; 
        }
        
        void Awake(){
            m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
            m_LogInBtn.OnClick += onClick;
        }
        private void onClick(){
            // The login request is sent only when the user is not already logged in. Create must
            // have supplied the callback before the first click.
            if (!FacebookManager.instance.isLoggedIn()) {
                m_OnRequestLogIn ();
            }
        }
        
        public void UpdateState(bool connected, Player player){
            m_NotConnectedObj.SetActive(!connected);
            m_ConnectedStateObj.SetActive(connected);
            
            // A player who connected before but is now disconnected sees the plain not-connected
            // object. In every other case the reward object is shown instead.
            if (player.didConnectToFB() && !connected) {
                m_NotConnectedStateObj.SetActive(true);
                m_NotConnectedRewardStateObj.SetActive(false);
            } else {
                m_NotConnectedRewardStateObj.SetActive(true);
                m_NotConnectedStateObj.SetActive(false);
            }
            
            if(connected){
                // Both Graph requests run asynchronously. Their callbacks set the name and picture
                // after UpdateState has returned, and a result with an error changes nothing.
                Facebook.Unity.FB.API ("/me?fields=first_name", Facebook.Unity.HttpMethod.GET, delegate(Facebook.Unity.IGraphResult _result) {
                    if (_result.Error == null) {
                        string name = _result.ResultDictionary ["first_name"] as string;
                        m_UserNameText.text = name;
                    }
                });
                // redirect=0 makes the Graph API return JSON holding data.url rather than the
                // image, which is why the callback reads data["url"].
                Facebook.Unity.FB.API("/me/picture?type=square&type=normal&redirect=0", Facebook.Unity.HttpMethod.GET, delegate(Facebook.Unity.IGraphResult _result) {
                    if (_result.Error == null) {
                        // A fresh object serves as the sender token for the cache request. The
                        // failure callback is empty, so a failed load leaves the picture as it
                        // was.
                        object _sender = new object();
                        var data = (IDictionary<string, object>)_result.ResultDictionary["data"];
                        var url = data["url"].ToString();
                        CachingManager.instance.LoadImageFromCacheOrWeb(url, _sender, (UnityEngine.Texture2D _tex, object _sender_) => {
                            // The texture goes into the material's _ScrollTex property, not its
                            // main texture.
                            m_UserPicture.material.SetTexture("_ScrollTex", _tex);
                        }, delegate(object _obj) {
                            
                        });
                    }
                });
            }
        }
        
    }
}
