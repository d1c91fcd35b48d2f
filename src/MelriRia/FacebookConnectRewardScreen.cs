/*
 * Builds the Facebook-connect reward pop-up from its prefab and hooks up its buttons when it
 * starts. Create sets the player and the reward text before Start, and login needs that player, so
 * the screen should come from Create. Both ways of closing go through the Screen component
 * required beside it.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Offers coins for connecting to Facebook. Connect logs the player in; a successful login
	/// closes the screen and calls onFacebookConnectDone, a failed one calls onFacebookConnectFail.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class FacebookConnectRewardScreen : MonoBehaviour
	{
		public tk2dUIItem connectButton;
		public tk2dUIItem closeButton;
		public GameObject rewardTextObject;

		public Action onFacebookConnectDone;
		public Action onFacebookConnectFail;

		private Player player;

		public static FacebookConnectRewardScreen Create(Player player, int rewardCoins)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FacebookConnectRewardScreen");
			FacebookConnectRewardScreen rewardScreen = ((GameObject)Instantiate(prefab)).GetComponent<FacebookConnectRewardScreen>();
			rewardScreen.player = player;
			((ITextComponent)rewardScreen.rewardTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(rewardCoins);
			return rewardScreen;
		}

		void Start()
		{
			connectButton.OnClick += onConnect;
			closeButton.OnClick += onClose;
		}

		private void onConnect()
		{
			FacebookManager.instance.login(player, () => {
				// Only a successful login closes the screen; a failed one leaves it open so the
				// player can try again or close it.
				GetComponent<Screen>().Close(() => { });
				if (onFacebookConnectDone != null)
					onFacebookConnectDone();
			}, (result) => {
				if (onFacebookConnectFail != null)
					onFacebookConnectFail();
			});
		}

		private void onClose()
		{
			GetComponent<Screen>().Close(() => { });
		}
	}
}
