/*
 * Promotion popup that rewards connecting to Facebook with coins. Construct needs the promotion
 * data to be FacebookPromotionData and reads both coin amounts from it. It builds the background
 * sprite from a texture, places the close button near the top-right corner, and sizes the connect
 * button to a band across the bottom sixth of the image. Connecting logs in with email and
 * user_friends permissions. On success, if a listener is attached, prefs are synced and both
 * amounts are handed over, then the popup closes. The close button and the close collider both
 * dismiss without reward.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class FacebookPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		private const string permissions = "email";

		private Screen myScreen;
		public GameObject backgroundObject;
		public tk2dUIItem button;
		public GameObject closeButtonObject;
		public GameObject closeColliderObject;
		private IFacebookData facebookData;
		private long coinsAmount;
		private long premiumCoinsAmount;

		public Action<long, long> onFacebookConnectDone;

		void Start ()
		{
			myScreen = GetComponent<Screen> ();
			button.OnClick += this.onConnect;
		}

		public void Construct (Texture2D backgroundImage, IPromotionData promotionData, Player player)
		{
			FacebookPromotionData facebookPromotionData = (FacebookPromotionData)promotionData;
			coinsAmount = facebookPromotionData.coins;
			premiumCoinsAmount = facebookPromotionData.Premiumcoins;
			facebookData = player;
			
			
			SpriteRenderer background = backgroundObject.GetComponent<SpriteRenderer>();
			// The pivot is centred, so the image extends half its width and height on each side of
			// the object.
			background.sprite = Sprite.Create (backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2 (0.5f, 0.5f));
			
			//create the close button
			Vector3 objectLocation = background.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);
			// Centre plus half size is the top-right corner, inset 40 on each axis and pulled to z
			// -5 to sit in front: a 600x400 image puts it at (260, 160) from the background.
			closeButtonObject.transform.localPosition = new Vector3(objectLocation.x - 40f, objectLocation.y - 40f, -5f);
			tk2dUIItem closeButton = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButton.OnClick += () => { this.onClose(); };
			
			// Only the visible button is hidden; the close collider still dismisses the popup.
			if (!facebookPromotionData.showCloseButton) {
				closeButtonObject.SetActive(false);
			}
			
			//create close box
			//close box layer ignores raycast, and the box itself collider by alpha is used
			tk2dUIItem closeBox = closeColliderObject.GetComponent<tk2dUIItem>();
			closeBox.OnClick += () => { this.onClose(); };
			
			// Bottom-centre edge of the image.
			Vector3 buttonLocation = background.transform.position - new Vector3 (0, backgroundImage.height * 0.5f);
			
			//create connect button
			Vector3 buttonCenterLocation = buttonLocation + new Vector3 (0, backgroundImage.height / 6 * 0.5f);	// 2/12 height (5/6)
			// Height/6 is integer division, then halved: a 600-tall image centres the button 50
			// above the bottom edge, the middle of a 100-tall band.
			button.gameObject.transform.position = buttonCenterLocation;
			// The collider spans the full width and one sixth of the height.
			button.gameObject.GetComponent <BoxCollider>().size = new Vector3 (backgroundImage.width, backgroundImage.height/6, 0.01f);
		}

		public void Close ()
		{
			myScreen.Close ();
		}

		private void onConnect ()
		{
			List<string> permissions = new List<string> ();
			permissions.Add (FacebookPromotionScreen.permissions);
			permissions.Add ("user_friends");
			FacebookManager.instance.login (facebookData, permissions, onFacebookLoginSuccess, null, true);
		}

		private void onFacebookLoginSuccess ()
		{
			// Prefs are synced and coins handed over only when a listener is attached, but the
			// popup closes either way.
			if (onFacebookConnectDone != null) {
                AppEnvironment.instance.syncPlayerPrefs();
				onFacebookConnectDone (coinsAmount, premiumCoinsAmount);
			}
			Close ();
		}

		private void onClose ()
		{
			Close ();
		}
	}
}
