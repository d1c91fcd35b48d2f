/*
 * Runs a one-tap coin store. Construct loads the premium coin packs and skins the background.
 * Start then binds each pack to the button at the same index, fills its ID, price, coin label and
 * optional sale sprite, and makes a click on that button buy the pack at once. The billing
 * callback plays the collect sound, looks the bought item up among the packs and passes it to
 * onStorePurchase, after recording the clicked button's position for PurchasedItemPosition.
 * Construct must run before Start, which reads the pack list and display textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random=System.Random;


namespace MelriRia
{
	public class CombinedStoreOneClick : MonoBehaviour, ICoinStoreScreen
	{
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;
		public SpriteRenderer background;

		
		private Texture2D coinTexture;
		private Screen screen;
		private string resourceRequestTag = string.Empty;
		private Vector3 m_purchasedItemPosition;
		private Dictionary<string, Texture2D> displayOptions;
		
		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
		
		public CombinedStoreOneClick ()
		{
		}
		
		public CoinStoreType type { get; private set; }

		public Vector3 PurchasedItemPosition
		{
			get{ return m_purchasedItemPosition; }
		}
		
		public void Construct(string resourceRequestTag, Texture2D backgroundTexture, Dictionary<string, Texture2D> displayOptions)
		{
			coinPacks = CoinStoreManager.instance.getPremiumCoinPacks();
			this.resourceRequestTag = resourceRequestTag;

			this.displayOptions = displayOptions;

			if(backgroundTexture != null)
			{
				background.sprite = Sprite.Create(backgroundTexture, new Rect(0f,0f, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);	
			}
		}
		
		private void Start()
		{
			type = CoinStoreType.ONE_CLICK_COIN_STORE;
			// The Screen is fetched from this same GameObject.
			screen = GetComponent<Screen>();

			for(int i = 0; i < coinPacks.Count; i++)
			{
				// Packs beyond the number of buttons are skipped; extra buttons are left as they
				// are.
				if(i >= coinPackButtons.Length)
				{
					continue;
				}

				tk2dUIItem button = coinPackButtons[i];
				OneClickCoinPackButton package = button.GetComponent<OneClickCoinPackButton>();
				CoinPackData packData = coinPacks[i];

				Sprite spriteForDisplayProperty = getSpriteForDisplayProperties(packData.DisplayProperties);
				if(spriteForDisplayProperty != null)
				{
					package.setSaleDisplaySprite(spriteForDisplayProperty);
				}

				package.setCoinPackID(packData.coinPackTag);
				package.SetDollars(packData.dollars);
				
				// The label shows premiumCoins, not the coins field the horizontal store uses.
				string coinsString = Tools.getNumericFormatString(packData.premiumCoins);
				package.setDisplay(coinsString);
				

				button.OnClickUIItem	+= onBuy;
			}
		}

		private Sprite getSpriteForDisplayProperties(List<string> displayProperties)
		{
			foreach(string property in displayProperties)
			{
				// The first property in list order with a texture wins; the sprite is centred and
				// uses a tight mesh, unlike the horizontal store's full-rect sprites.
				if(displayOptions.ContainsKey (property))
				{
					Texture2D sale = displayOptions[property];
					return Sprite.Create(displayOptions[property], new Rect(0f, 0f, sale.width, sale.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.Tight);
				}
			}
			
			return null;
		}

		private void setCoinImages()
		{
			for(int i = 0; i < coinPacks.Count; i++)
			{
				tk2dUIItem button = coinPackButtons[i];
				OneClickCoinPackButton package = button.GetComponent<OneClickCoinPackButton>();
				package.setImage(coinTexture);
			}
		}
		
		private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
			// Call purchased on store
			CoinPackData purchasedItem = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == purchasedItemID;});
			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedItem);
			onStorePurchase(purchasedItem, reciept);
		}

		private void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			// Call purchased on store
			CoinPackData purchasedPack = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == purchasedItem.Id;});
			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedPack);
			onStorePurchase(purchasedPack, reciept);
		}
		
		private void onBuy(tk2dUIItem sender)
		{
			OneClickCoinPackButton package = sender.GetComponent<OneClickCoinPackButton>();
			// The purchase targets the tapped button's pack ID and, on success, uses that button's
			// position as the purchased item position.
			BillingManager.sharedManager().Buy(package.coinPackID, delegate(PurchasableItem purchasedItem, string reciept) {
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.resourceRequestTag));
				onItemPurchased(purchasedItem, reciept, sender.transform.position);
			});
			
			// Analytics fire on the tap itself, outside the purchase callback.
			Dictionary<string, string> parameters = new Dictionary<string, string>() {
				{"packID", package.coinPackID },
				{"source", "combinedStoreOneClick" }
			};
			AnalyticsManager.sharedManager().reportEvent("Buy Pressed From One Click Coin Store", parameters);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_BUY_PRESS", parameters);
		}
		
		private void onClose()
		{
			screen.Close();
			onCoinStoreClosed();
		}

		void OnDestroy()
		{
			// Drops the close listener reference held by this component.
			onCoinStoreClosed = null;
		}

		public GameObject getCoinstoreScreenObject()
		{
			return gameObject;
		}
	}
}
