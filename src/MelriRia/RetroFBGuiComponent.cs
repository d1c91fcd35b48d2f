/*
 * Switches between connected and not-connected visuals for Facebook. The login button runs the
 * callback from Create only when the user is not logged in. When connected, it asks the Graph API
 * for the first name and writes it into the label once the reply arrives.
 */
using UnityEngine;
using Facebook.Unity;

namespace MelriRia {
	public class RetroFBGuiComponent : MonoBehaviour {
		
		[SerializeField]
		private GameObject m_ConnectedStateObj;
		[SerializeField]
		private GameObject m_NotConnectedStateObj;

		[SerializeField]
		private GameObject m_UserNameTextObj;

		private ITextComponent m_UserNameText;

		[SerializeField]
		private tk2dUIItem  m_LogInBtn;
		private System.Action m_OnRequestLogIn;


		public void Create(System.Action requestLogIn){
			m_OnRequestLogIn = requestLogIn;
		}

		void Awake()
		{
			m_UserNameText = m_UserNameTextObj.GetComponent<ITextComponent>();
			m_LogInBtn.OnClick += onClick;
		}

		private void onClick()
		{
			if(!FacebookManager.instance.isLoggedIn())
			{
				m_OnRequestLogIn();
			}
		}

		public void UpdateState(bool connected, Player player){
			if(connected)
			{
				// This request is asynchronous, so the state objects switch right away, and an
				// error reply leaves the name label unchanged.
				FB.API("/me?fields=first_name", HttpMethod.GET, ((_result)=>{
					
					if (_result.Error == null)
					{
						string userName = _result.ResultDictionary["first_name"] as string;
						m_UserNameText.text = userName;
						
					}

				}));
				
				m_ConnectedStateObj.SetActive(true);
				m_NotConnectedStateObj.SetActive(false);

			}
			else
			{
				m_ConnectedStateObj.SetActive(false);
				m_NotConnectedStateObj.SetActive(true);
			}
		}
	}
}
