/*
 * Shows a coin store in which the player first picks one of several coin packs and then presses a
 * single buy button to purchase it. Create instantiates the prefab, hands it the pack list and
 * default pack from CoinStoreManager, and can replace the background and selector sprites. Start,
 * which Unity runs later, reads those values to bind each pack to a button, fill in its labels and
 * choose the first selection. Selecting a pack moves the selector and records the pack's ID and
 * its button's position, and onBuy passes that ID to BillingManager. On a completed purchase, the
 * matching CoinPackData and the receipt go to onStorePurchase, and the position is kept for
 * PurchasedItemPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class HorizontalOffersCoinStoreScreen : MonoBehaviour, ICoinStoreScreen
	{
		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public tk2dUIItem closeButton;
		public tk2dUIItem buyButton;
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;

		public SpriteRenderer background;
		public SpriteRenderer selector;

		public CoinStoreType type { get; private set; }

		private Screen screen;
		/// <summary>
		/// Zero doubles as "no pack clicked yet"; onBuy replaces it with the position of the
		/// preselected pack's button.
		/// </summary>
		private Vector3 m_SelectedPackPosition = Vector3.zero;
		private Vector3 m_purchasedItemPosition;
		private string selectedPackID;
		/// <summary>
		/// Suffix that Start matches against pack tags; it only counts when it starts with
		/// "coinpack" and at least one tag ends with it.
		/// </summary>
		private string defaultCoinPack = string.Empty;
		private string resourceRequestTag = string.Empty;

		public Vector3 PurchasedItemPosition { get { return m_purchasedItemPosition; } }

		public static HorizontalOffersCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D selectorTexture)
		{
			AnalyticsManager.sharedManager().reportEvent("Opened Horizontal Offers Coin Store");
		
			GameObject coinStoreScreenPrefab = ResourceManager.sharedManager.LoadPrefab("HorizontalOffersCoinStoreScreen", resourceRequestTag);

			GameObject coinStore = GameObject.Instantiate(coinStoreScreenPrefab) as GameObject;

			HorizontalOffersCoinStoreScreen horizontalOfferCoinStoreScreen = coinStore.GetComponent<HorizontalOffersCoinStoreScreen>();

			horizontalOfferCoinStoreScreen.coinPacks = CoinStoreManager.instance.getCoinPacks();
			horizontalOfferCoinStoreScreen.defaultCoinPack = CoinStoreManager.instance.getDefaultCoinPack();
			coinStore.transform.parent = parent.transform;
			horizontalOfferCoinStoreScreen.resourceRequestTag = resourceRequestTag;

			// Both textures must be present; if either is null, the prefab's own background and
			// selector sprites stay.
			if (backgroundTexture != null && selectorTexture != null) {
				horizontalOfferCoinStoreScreen.background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f));
				horizontalOfferCoinStoreScreen.selector.sprite = Sprite.Create(selectorTexture, new Rect(0, 0, selectorTexture.width, selectorTexture.height), new Vector2(0.5f, 0.5f));
			}

			// Hidden until setSelected places it over a pack button.
			horizontalOfferCoinStoreScreen.selector.gameObject.SetActive(false);

			return horizontalOfferCoinStoreScreen;
		}

		void Start()
		{
			type = CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE;

			buyButton.OnClickUIItem += onBuy;

			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;

			// Checked once up front so the loop knows whether to look for the default pack or fall
			// back to the first pack.
			bool validCoinPackToSelect = isValidCoinPack(defaultCoinPack);
			for(int i = 0; i < coinPacks.Count; i++)
			{
				// Packs beyond the number of buttons get no button, so they can't be shown or
				// selected.
				if(i >= coinPackButtons.Length)
					continue;
			
				tk2dUIItem coinPackButton = coinPackButtons[i];
				HorizontalCoinPackButton horizontalCoinPackButton = coinPackButton.GetComponent<HorizontalCoinPackButton>();
			
				CoinPackData coinPack = coinPacks[i];
				horizontalCoinPackButton.setCoinPackID(coinPack.coinPackTag);
			
				if(validCoinPackToSelect)
				{
					// This is a suffix match, so if several tags end with the default, the last
					// one in list order ends up selected.
					if(coinPack.coinPackTag.EndsWith(defaultCoinPack))
					{
						selectedPackID = coinPack.coinPackTag;
						setSelected(horizontalCoinPackButton);
					}
				}
				else if(i == 0) //If no valid pack is selected we default to the first.
				{
					selectedPackID = coinPack.coinPackTag;
					setSelected(horizontalCoinPackButton);
				}


				string amount = Tools.getNumericFormatString(coinPack.totalCoins);
				string freeAmount = Tools.getNumericFormatString(coinPack.freeCoins);
				string dollars = "$" + coinPack.dollars.ToString();
				long coins = coinPack.coins;
				string coinsAmount = Tools.getNumericFormatString(coins);
				// The button gets the base, free and total coin counts in numeric format, plus the
				// price with "$" in front.
				horizontalCoinPackButton.setDisplay(coinsAmount, freeAmount, amount, dollars);

				coinPackButton.OnClickUIItem += onSelect;
			}
		}

		void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData purchasedPack = coinPacks.Find((CoinPackData pack) =>
			{
				return pack.coinPackTag == purchasedItemID;
			});

			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedPack);
			onStorePurchase(purchasedPack, reciept);
		}

		void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData purchasedPack = coinPacks.Find((CoinPackData pack) =>
			{
				return pack.coinPackTag == purchasedItem.Id;
			});

			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedPack);
			onStorePurchase(purchasedPack, reciept);
		}

		void onSelect(tk2dUIItem sender)
		{
			HorizontalCoinPackButton horizontalCoinPackButton = sender.GetComponent<HorizontalCoinPackButton>();
			setSelected(horizontalCoinPackButton);
			selectedPackID = horizontalCoinPackButton.coinPackID;
			m_SelectedPackPosition = sender.transform.position;
		}

		void onBuy(tk2dUIItem sender)
		{
			// The purchase callback plays the collect sound and reports the bought pack with the
			// position of the clicked button.
			BillingManager.sharedManager().Buy(selectedPackID, delegate(PurchasableItem purchasedItem, string reciept)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag));
				// Still zero means no onSelect has run since Start's preselection, so the position
				// is looked up from the pack list instead.
				if(m_SelectedPackPosition == Vector3.zero)
				{
					m_SelectedPackPosition = getDefaultPurchaseItemPosition();
				}
				onItemPurchased(purchasedItem, reciept, m_SelectedPackPosition);
			});

			// Analytics are reported on every press, right after the Buy request is issued.
			Dictionary<string, string> parameters = new Dictionary<string, string>{{"packID", selectedPackID},{"source", "horizontalOffersStore"}};
			AnalyticsManager.sharedManager().reportEvent("Buy Pressed From Horizontal Offers Store", parameters);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_BUY_PRESS", parameters);
		}

		/// <summary>
		/// Returns true only for a non-null ID that starts with "coinpack" and is a suffix of at
		/// least one pack tag.
		/// </summary>
		bool isValidCoinPack(string coinPack)
		{
			if(coinPack == null || !coinPack.StartsWith("coinpack"))
			{
				return false;
			}

			foreach(CoinPackData data in coinPacks)
			{
				if(data.coinPackTag.EndsWith(coinPack))
				{
					return true;
				}
			}

			return false;
		}

		void setSelected(HorizontalCoinPackButton button)
		{
			selector.transform.position = button.getPositionForSelectionBar();
			selector.gameObject.SetActive(true);
		}

		/// <summary>
		/// Closes the Screen component first, then notifies the listener.
		/// </summary>
		void onClose()
		{
			screen.Close();
			onCoinStoreClosed();
		}

		/// <summary>
		/// Walks packs and buttons in step and returns the first button whose pack tag ends with
		/// selectedPackID. Returns Vector3.zero if no pack within the button count matches.
		/// </summary>
		private Vector3 getDefaultPurchaseItemPosition()
		{
			for(int i = 0; i < coinPacks.Count; i++)
			{
				if(i >= coinPackButtons.Length)
					continue;
			
				tk2dUIItem coinPackButton = coinPackButtons[i];
				HorizontalCoinPackButton horizontalCoinPackButton = coinPackButton.GetComponent<HorizontalCoinPackButton>();
			
				CoinPackData coinPack = coinPacks[i];
				if(coinPack.coinPackTag.EndsWith(selectedPackID))
				{
					return coinPackButton.transform.position;
				}
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Clears the closed callback so the destroyed screen no longer holds its listener.
		/// </summary>
		void OnDestroy()
		{
			onCoinStoreClosed = null;
		}

		public GameObject getCoinstoreScreenObject()
		{
			return gameObject;
		}
	}
}
