/*
 * Shows a race-joined popup whose close button dismisses it and whose OK button first connects to
 * Facebook when the player is not logged in. The login asks for email and friends permissions; on
 * success it syncs prefs, reports the login for the race and fetches the player's details, and on
 * success or failure the popup then closes.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System;
using Facebook.Unity;

namespace MelriRia
{
	public class RaceStartedPopupScript : MonoBehaviour
	{
		const string DESCRIPTION_PRE_TEXT = "YOU'VE JOINED THE RACE, ";
		const string START_RACING_FB_CONNECTED_SPRITE_NAME = "bt_start-racing_static";
		Screen screen;
		public TextMeshPro raceDescription;
		IPlayer player;
		public tk2dUIItem m_CloseButton;
		public tk2dUIItem m_OkButton;

		void Awake()
		{
			m_CloseButton.OnClick += onCloseButtonClick;
			m_OkButton.OnClick += onConnectAndRace;

			//Change button sprite according to login
			if(FacebookManager.instance.isLoggedIn()) {
				// Logged-in players see the start-racing sprite, since for them OK only closes the
				// popup.
				m_OkButton.GetComponentInChildren<tk2dSprite>().SetSprite(START_RACING_FB_CONNECTED_SPRITE_NAME);
			}
		}

		// Use this for initialization
		void Start () 
		{
			screen = this.GetComponent<Screen>();
		}

		void onCloseButtonClick()
		{
			// Removing both handlers before closing keeps a second click from closing the Screen
			// again.
			m_CloseButton.OnClick -= onCloseButtonClick;
			m_OkButton.OnClick -= onConnectAndRace;
			screen.Close();
		}

		void onConnectAndRace()
		{
			if(FacebookManager.instance.isLoggedIn()) {
				onCloseButtonClick();
			} else {
				//Connect to facebook
				var permissions_list = new List<string>();
				permissions_list.Add("email");
				permissions_list.Add("user_friends");
				Action onSuccess = () => {
					onFacebookConnectSuccess();
					onCloseButtonClick();
				};
				Action<IResult> onFailure = (Facebook.Unity.IResult result) => {
					onCloseButtonClick();
				};
				// The player comes from setPlayer and is cast to IFacebookData for the login call.
				FacebookManager.instance.login((IFacebookData)player, permissions_list, onSuccess, onFailure, true);
			}	
		}

		public void setDescriptionText(string description)
		{
			raceDescription.text = DESCRIPTION_PRE_TEXT + description;
		}

		public void setPlayer(IPlayer player)
		{
			this.player = player;
		}

		void onFacebookConnectSuccess()
		{
			AppEnvironment.instance.syncPlayerPrefs();
			FacebookManager.instance.reportFBLogin(player, "race");
			FacebookManager.instance.getFacebookDetails(player, null, null, null);
		}
	}
}
