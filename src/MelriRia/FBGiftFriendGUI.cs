/*
 * Drives one friend's row in the gift list: name, level, picture, the shared coin and free-spin
 * buttons, and a countdown for each cooldown. Setup binds a friend, and onTabChanged chooses
 * whether the gift or the request cooldown controls the row. A coroutine polls every half second,
 * refreshing the visible countdown and re-applying the tab when a cooldown's state changes. Button
 * clicks report the friend's id through onCoinsPressed or onFreeSpinsPressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace MelriRia
{
	public class FBGiftFriendGUI : MonoBehaviour 
	{
		string m_FbId;
		FBGiftFriend m_FbGiftFriend;
		VegasFBGiftServiceScreen.GIFT_CONTEXT m_CurrentTab;
		
		[SerializeField]
		private TextMeshPro m_FirstName;
		
		[SerializeField]
		private TextMeshPro m_LastName;

		[SerializeField]
		private TextMeshPro m_Level;
		
		[SerializeField]
		private Renderer m_Renderer;

		[SerializeField]
		private tk2dUIItem m_CoinsButton;
		
		[SerializeField]
		private tk2dUIItem m_FreeSpinsButton;

		[SerializeField]
		private GameObject m_GiftTimerGameObject;

		[SerializeField]
		private GameObject m_RequestTimerGameObject;

		[SerializeField]
		private TextMeshPro m_GiftTimerText;

		[SerializeField]
		private TextMeshPro m_RequestTimerText;

		public System.Action<string> onCoinsPressed;
		public System.Action<string> onFreeSpinsPressed;

		/// <summary>
		/// Buttons start disabled and both countdowns hidden until Setup supplies a friend.
		/// </summary>
		private void Awake()
		{
			setButtonsState(false);
			m_GiftTimerGameObject.SetActive(false);
			m_RequestTimerGameObject.SetActive(false);
			
			m_CoinsButton.OnClick += onCoinsClicked;
			m_FreeSpinsButton.OnClick += onFreeSpinsClicked;
		}

		void OnEnable()
		{
			StartCoroutine(DisplayTimers());
		}

		/// <summary>
		/// Polls instead of using the friend's timer events, so buttons and text catch up within
		/// 0.5 s of a cooldown ending.
		/// </summary>
		private IEnumerator DisplayTimers()
		{
			while (true)
			{
				updateGiftTime();
				updateRequestTime();
				
				yield return new WaitForSeconds(.5f);
			}
		}

		/// <summary>
		/// The picture loads asynchronously, so the name and level show before it; this also starts
		/// a refresh loop of its own.
		/// </summary>
		public void Setup(FBGiftFriend fbGiftFriend)
		{
			m_FbGiftFriend = fbGiftFriend;
			
			m_FirstName.text = fbGiftFriend.FirstName;
			m_LastName.text = fbGiftFriend.LastName;
			m_Level.text = fbGiftFriend.Level.ToString();
			m_FbId = fbGiftFriend.FBID;				
			fbGiftFriend.onGiftTimerElapsed += onGiftTimerElapsed;
			fbGiftFriend.onRequestTimerElapsed += onRequestTimerElapsed;
		
			getSpriteFromLink(fbGiftFriend.ImageLink, SetPlayerPicture);
			
			setButtonsState(true);
			
			StartCoroutine(DisplayTimers());
		}

		private void getSpriteFromLink(string imageLink, System.Action<Texture> onComplete)
		{
			CachingManager.instance.LoadImageFromCacheOrWeb(imageLink, null, (Texture2D texture, object sender) =>
			{
				if (texture != null && onComplete != null)
				{
					onComplete(texture);
				}				
			}, null);
		}

		/// <summary>
		/// this != null uses Unity's overloaded equality, so a picture arriving after the component
		/// is destroyed is ignored; Renderer.material gives this renderer its own material
		/// instance.
		/// </summary>
		public void SetPlayerPicture(Texture texture)
		{
			if (texture != null && this != null)
			{
				m_Renderer.material.SetTexture("_GradientTex",texture);
			}
		}

		/// <summary>
		/// Any context other than REQUEST or SEND only records the tab and leaves the display as it
		/// was.
		/// </summary>
		public void onTabChanged(VegasFBGiftServiceScreen.GIFT_CONTEXT currentTab)
		{
			m_CurrentTab = currentTab;

			if(m_CurrentTab == VegasFBGiftServiceScreen.GIFT_CONTEXT.REQUEST)
			{
				changeToRequestTab();
			}else if(m_CurrentTab == VegasFBGiftServiceScreen.GIFT_CONTEXT.SEND)
			{
				changeToGiftTab();
			}
		}
		
		/// <summary>
		/// While a gift can be sent the buttons show; otherwise they hide and the gift countdown
		/// takes their place.
		/// </summary>
		private void changeToGiftTab()
		{
			m_RequestTimerGameObject.SetActive(false);

			if(m_FbGiftFriend.CanSendGift())
			{
				m_CoinsButton.gameObject.SetActive(true);
				m_FreeSpinsButton.gameObject.SetActive(true);
				m_GiftTimerGameObject.SetActive(false);
			}else{
				m_CoinsButton.gameObject.SetActive(false);
				m_FreeSpinsButton.gameObject.SetActive(false);
				m_GiftTimerGameObject.SetActive(true);
			}
		}
		
		private void changeToRequestTab()
		{
			m_GiftTimerGameObject.SetActive(false);
			
			if(m_FbGiftFriend.CanRequest())
			{
				m_CoinsButton.gameObject.SetActive(true);
				m_FreeSpinsButton.gameObject.SetActive(true);
				m_RequestTimerGameObject.SetActive(false);
			}else{
				m_CoinsButton.gameObject.SetActive(false);
				m_FreeSpinsButton.gameObject.SetActive(false);
				m_RequestTimerGameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Passes the id stored by Setup; before Setup it is null.
		/// </summary>
		private void onCoinsClicked()
		{
			if(onCoinsPressed != null)
				onCoinsPressed(m_FbId);
			
		}
		
		private void onFreeSpinsClicked()
		{
			if(onFreeSpinsPressed != null)
				onFreeSpinsPressed(m_FbId);
		}
		
		private void setButtonsState(bool statues)
		{
			m_CoinsButton.enabled = statues;
			m_FreeSpinsButton.enabled = statues;
		}

		/// <summary>
		/// When the countdown text's visibility no longer matches CanSendGift, e.g. the cooldown
		/// ran out while the countdown showed, the current tab is re-applied so the buttons return.
		/// </summary>
		private void updateGiftTime()
		{
			if(m_FbGiftFriend != null)
			{
				if(m_FbGiftFriend.CanSendGift() && m_GiftTimerText.gameObject.activeInHierarchy)
				{
					onTabChanged(m_CurrentTab);
				}else if(!m_FbGiftFriend.CanSendGift() && !m_GiftTimerText.gameObject.activeInHierarchy)
				{		
					onTabChanged(m_CurrentTab);
				}

				// Only a visible countdown is rewritten.
				if(m_GiftTimerText != null && m_GiftTimerText.gameObject.activeInHierarchy) 
				{					
					string giftDueTime = getTimeFormat(m_FbGiftFriend.GiftDueTime);	
					m_GiftTimerText.text = giftDueTime;
				}				
			}
		}

		private void updateRequestTime()
		{
			if(m_FbGiftFriend != null)
			{
				if(m_FbGiftFriend.CanRequest() && m_RequestTimerText.gameObject.activeInHierarchy)
				{
					onTabChanged(m_CurrentTab);
				}else if(!m_FbGiftFriend.CanRequest() && !m_RequestTimerText.gameObject.activeInHierarchy)
				{		
					onTabChanged(m_CurrentTab);
				}

				if(m_RequestTimerText != null && m_RequestTimerText.gameObject.activeInHierarchy) 
				{					
					string requestDueTime = getTimeFormat(m_FbGiftFriend.RequestDueTime);	
					m_RequestTimerText.text = requestDueTime;
				}	
			}
		}

		private void onGiftTimerElapsed()
		{
		}
		
		private void onRequestTimerElapsed()
		{
		}
		
		/// <summary>
		/// Only the Hours, Minutes and Seconds parts are used; e.g. 1 h 5 min 9 s gives "01:05:09".
		/// </summary>
		private string getTimeFormat(System.TimeSpan timeSpan)
		{
			return string.Format("{0:D2}:{1:D2}:{2:D2}",
			                     timeSpan.Hours, 
			                     timeSpan.Minutes, 
			                     timeSpan.Seconds);
		}
	}
}
