/*
 * Hosts two store tabs, horizontal offers and one-click offers, inside one screen and switches
 * between them. Create instantiates the prefab, wires both child stores and the tab and close
 * buttons in Construct, then opens the tab matching the requested currency: COINS shows
 * horizontal, anything else one-click. Purchases from either tab are passed unchanged to
 * onStorePurchase, and the purchase position is read from whichever tab is active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class CombinedCoinStore : MonoBehaviour, ICoinStoreScreen, IBackButtonListener
	{

		public GameObject HorizontalOffers;
		public GameObject OneClickOffers;
		string resourceRequestTag;
		TABState currentState;
		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public GameObject oneClickStoreTabButton;
		public GameObject horizontalStoreTabButton;
		public GameObject closeButton;

		/// <summary>
		/// UNSET is the default value of currentState, so the first ChangeState call always differs
		/// from it and takes effect.
		/// </summary>
		private enum TABState
		{
			UNSET,
			ONECLICK,
			HORIZONTAL
		}

		private Screen myScreen;
		private ICoinStoreScreen currentStore;

		/// <summary>
		/// The back button takes the same path as the close button.
		/// </summary>
		public void onBackButtonPress()
		{
			CloseButtonItem_OnClick();
		}

		public static CombinedCoinStore Create(string resourceRequestTag, Dictionary<string, Texture2D> displayOptions, StoreCurrencyType currencyType)
		{
			GameObject resource = ResourceManager.sharedManager.LoadPrefab("CombinedStore", resourceRequestTag);
			GameObject coinStoreGameObject = (GameObject)GameObject.Instantiate(resource);
			CombinedCoinStore script = coinStoreGameObject.GetComponent<CombinedCoinStore>();
			script.resourceRequestTag = resourceRequestTag;
			script.Construct(displayOptions);

			if (currencyType == StoreCurrencyType.COINS)
			{
				script.ChangeState(TABState.HORIZONTAL);
			}
			else
			{
				script.ChangeState(TABState.ONECLICK);
			}
			return script;
		}

		private void Construct(Dictionary<string, Texture2D> displayOptions)
		{
			CombinedCoinStoreHorizontal horizontalOffersScript = HorizontalOffers.GetComponent<CombinedCoinStoreHorizontal>();
			// backgroundImage and selector must be in displayOptions; the Dictionary indexer
			// throws if either key is missing.
			Texture2D backgroundImage = displayOptions["backgroundImage"];
			Texture2D selector = displayOptions["selector"];
			myScreen = GetComponent<Screen>();
			horizontalOffersScript.Construct(resourceRequestTag, backgroundImage, selector, displayOptions, myScreen);
			horizontalOffersScript.onStorePurchase = HorizontalOffersStorePurchase;

			// The one-click tab is wired only when a premium background is supplied; otherwise its
			// purchases never reach onStorePurchase.
			if(displayOptions.ContainsKey("premiumbackgroundImage"))
			{
				Texture2D premiumbackgroulnd = displayOptions["premiumbackgroundImage"];
				CombinedStoreOneClick oneClickOfferScript = OneClickOffers.GetComponent<CombinedStoreOneClick>();
				oneClickOfferScript.Construct(resourceRequestTag, premiumbackgroulnd, displayOptions);
				oneClickOfferScript.onStorePurchase = OnClickOffersStorePurchase;
			}

			if (oneClickStoreTabButton != null)
			{
				tk2dUIItem uiItem = oneClickStoreTabButton.GetComponent<tk2dUIItem>();
				uiItem.OnClick += OneClickTabUIItem_OnClick;
			}

			if (horizontalStoreTabButton != null)
			{
				tk2dUIItem uiItem = horizontalStoreTabButton.GetComponent<tk2dUIItem>();
				uiItem.OnClick += HorizontalOfferStoreUIItem_OnClick;
			}

			tk2dUIItem close = closeButton.GetComponent<tk2dUIItem>();
			close.OnClick += CloseButtonItem_OnClick;

		}

		private void CloseButtonItem_OnClick()
		{
			// onCoinStoreClosed is handed to Close as a callback instead of being called directly.
			myScreen.Close(() => { onCoinStoreClosed(); });
		}

		private void ChangeState(TABState newState)
		{
			// Choosing the active tab again does nothing. Turning one panel on and the other off
			// keeps exactly one visible, and currentStore follows it so PurchasedItemPosition
			// reads the shown tab.
			if (newState != currentState)
			{
				if (newState == TABState.HORIZONTAL)
				{
					HorizontalOffers.SetActive(true);
					OneClickOffers.SetActive(false);
					currentStore = (ICoinStoreScreen)HorizontalOffers.GetComponent(typeof(ICoinStoreScreen));
				}
				else if (newState == TABState.ONECLICK)
				{
					OneClickOffers.SetActive(true);
					HorizontalOffers.SetActive(false);
					currentStore = (ICoinStoreScreen)OneClickOffers.GetComponent(typeof(ICoinStoreScreen));
				}
				currentState = newState;
			}
		}

		private void HorizontalOfferStoreUIItem_OnClick()
		{
			ChangeState(TABState.HORIZONTAL);
		}

		private void OneClickTabUIItem_OnClick()
		{
			ChangeState(TABState.ONECLICK);
		}

		private void HorizontalOffersStorePurchase(CoinPackData packData, string reciept)
		{
			onStorePurchase(packData, reciept);
		}

		private void OnClickOffersStorePurchase(CoinPackData packData, string reciept)
		{
			onStorePurchase(packData, reciept);
		}

		public CoinStoreType type
		{
			get
			{
				return CoinStoreType.COMBINED_STORE;
			}
		}

		/// <summary>
		/// Works only after ChangeState has set currentStore; Create does this before returning.
		/// </summary>
		public Vector3 PurchasedItemPosition
		{
			get
			{
				return currentStore.PurchasedItemPosition;
			}
		}

		public GameObject getCoinstoreScreenObject()
		{
			return this.gameObject;
		}
	}
}
