/*
 * Runs a horizontal coin store screen. Construct loads the pack list and default pack from
 * CoinStoreManager and skins the background and selector. Start then binds each pack to the button
 * at the same index, picks an initial selection and fills the labels, and the screen's slide-in
 * finish triggers the discount animations. Selecting a pack moves the selector and records its ID
 * and position; buying goes through BillingManager, whose callback maps the bought item back to a
 * CoinPackData and hands it to onStorePurchase. Construct has to run before Start, since Start
 * reads the packs and display textures it stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = System.Random;


namespace MelriRia
{
	public class CombinedCoinStoreHorizontal : MonoBehaviour, ICoinStoreScreen
	{
		public tk2dUIItem buyButton;
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;
		public SpriteRenderer background;
		public SpriteRenderer selector;
		public GameObject discountObject;
		/// <summary>
		/// Set at the end of Start when any pack has a nonzero discount, and read when the slide-in
		/// finishes.
		/// </summary>
		private bool m_ShouldDisplayDiscount;
		private string defaultCoinPack = string.Empty;
		private string resourceRequestTag = string.Empty;
		private Screen m_Screen;
		/// <summary>
		/// Stays zero until the player taps a pack; InitiatePurchase treats zero as "no tap yet"
		/// and looks the position up instead.
		/// </summary>
		private Vector3 m_SelectedPackPosition = Vector3.zero;
		private Vector3 m_purchasedItemPosition;
		private Dictionary<string, Texture2D> displayOptions;
		public Vector2 DisplayOptionsPivotPoint = new Vector2(0f,0.5f);
		public bool UsePriceAmountFractionFormating = true;
		
		public bool oneClickPurchase = false;
		private string selectedPackID;
		
		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public CoinStoreType type { get; private set; }

		public Vector3 PurchasedItemPosition
		{
			get { return m_purchasedItemPosition; }
		}

		public void Construct(string resourceRequestTag, Texture2D backgroundTexture, Texture2D selectorTexture, Dictionary<string, Texture2D> displayOptions, Screen screen)
		{
			coinPacks = CoinStoreManager.instance.getCoinPacks();
			defaultCoinPack = CoinStoreManager.instance.getDefaultCoinPack();
			this.resourceRequestTag = resourceRequestTag;

			this.displayOptions = displayOptions;

			if(backgroundTexture != null && selectorTexture != null)
			{
				background.sprite = Sprite.Create(backgroundTexture, new Rect(0f,0f, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
				selector.sprite = Sprite.Create(selectorTexture, new Rect(0f,0f,selectorTexture.width, selectorTexture.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
			}

			m_Screen = screen;
			// onScreenAnimationFinish runs the discount effects only after the screen's slide-in
			// finishes.
			m_Screen.onFinishSlideIn += onScreenAnimationFinish;
		}

		private void onScreenAnimationFinish()
		{
			if(m_ShouldDisplayDiscount && discountObject != null)
			{
				discountObject.SetActive(true);
				// The banner fades from clear to white over 0.25 s, then its _ScrollTexColor
				// material colour tweens to clear over 0.75 s.
				GoTweenChain chain = new GoTweenChain();
				discountObject.GetComponent<SpriteRenderer>().color = Color.clear;
				chain.append(Go.to(discountObject.GetComponent<SpriteRenderer>(), .25f, new GoTweenConfig().colorProp("color",Color.white)));
				chain.append(Go.to(discountObject.GetComponent<Renderer>(), .75f, new GoTweenConfig().materialColor(Color.clear, "_ScrollTexColor")));
				chain.play();
			}

			// Packs pair with buttons by index; packs past the last button are skipped.
			for(int i = 0; i < coinPacks.Count; i++)
			{
				if(i >= coinPackButtons.Length)
				{
					continue;
				}

				CoinPackData packData = coinPacks[i];
				if(packData.discountPercent != 0)
				{
					tk2dUIItem button = coinPackButtons[i];
					HorizontalCoinPackButton packBtn = button.GetComponent<HorizontalCoinPackButton>();
					packBtn.StartCoroutine(packBtn.showDiscountTransitionAnimation());
				}
			}
		}

		// Use this for initialization
		private void Start()
		{
			type = CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE;

			buyButton.OnClickUIItem += onBuy;

			// A valid default must start with "coinpack" and be a suffix of some pack tag;
			// otherwise the first pack is selected.
			bool isDefaultCoinPackValid = isValidCoinPack(defaultCoinPack);
			bool shouldDisplayDiscountImage = false;
			for(int i = 0; i < coinPacks.Count; i++)
			{
				if(i >= coinPackButtons.Length)
				{
					continue;
				}

				tk2dUIItem button = coinPackButtons[i];
				HorizontalCoinPackButton packButton = button.GetComponent<HorizontalCoinPackButton>();
				CoinPackData packData = coinPacks[i];

				packButton.setCoinPackID(packData.coinPackTag);

				if(packData.DisplayProperties.Contains("SURPRISE"))
				{
					packButton.freeCoinsTextObj.SetActive(false);
					packButton.totalCoinsTextObj.SetActive(false);
				}

				Sprite spriteForDisplayProperty = getSpriteForDisplayProperties(packData.DisplayProperties);
				if(spriteForDisplayProperty != null)
				{
					packButton.setDisplayOptionSprite(spriteForDisplayProperty);
				}

				if(isDefaultCoinPackValid)
				{
					// Matching is by suffix, so if several tags end with the default, each one
					// moves the selector in turn and the last match stays selected; for example,
					// "a.coinpack1" and "b.coinpack1" both match "coinpack1" and the second wins.
					if(packData.coinPackTag.EndsWith(defaultCoinPack))
					{
						selectedPackID = packData.coinPackTag;
						setSelected(packButton);
					}
				}
				else
				{
					if(i == 0)
					{
						selectedPackID = packData.coinPackTag;
						setSelected(packButton);
					}
				}


				string coinsString = Tools.getNumericFormatString(packData.totalCoins);
				string freeCoinsString = Tools.getNumericFormatString(packData.freeCoins);
				// $9.99, $999.99 etc
				string dollarString = "$" + packData.dollars.ToString();
				// With fraction formatting the cents go into a superscript tag, so dollars 9.99
				// gives "$9<sup>99</sup>"; this relies on the dollars' string form having a '.'
				// with the cents after it.
				if(UsePriceAmountFractionFormating)
				{
					string[] pricePieces = packData.dollars.ToString().Split(new char[]{'.'});
					dollarString = "$"+pricePieces[0]+"<sup>"+pricePieces[1]+"</sup>";
				}
				long coins = packData.coins;
				string coinPackString = Tools.getNumericFormatString(coins);

				button.OnClickUIItem += onSelect;

				// For a discounted pack the total label gets the pre-discount count, while the
				// discounted total and the old count go into the hidden discount labels that the
				// slide-in animation reveals.
				if(packData.discountPercent != 0)
				{
					string coinsBeforeDiscount = Tools.getNumericFormatString(packData.coinsBeforeDiscount);
					packButton.ShowDiscount(coinsBeforeDiscount, coinsString);
					packButton.setDisplay(coinPackString, freeCoinsString, coinsBeforeDiscount, dollarString);
					shouldDisplayDiscountImage = true;
				}
				else
				{
					packButton.setDisplay(coinPackString, freeCoinsString, coinsString, dollarString);
				}
			}

			m_ShouldDisplayDiscount = shouldDisplayDiscountImage;
		}

		private Sprite getSpriteForDisplayProperties(List<string> displayProperties)
		{
			// The first property in list order that has a texture wins; a new sprite is built on
			// each call, pivoted at DisplayOptionsPivotPoint (left-centre by default).
			foreach(string property in displayProperties)
			{
				if(displayOptions.ContainsKey (property))
				{
					Texture2D sale = displayOptions[property];
					return Sprite.Create(displayOptions[property], new Rect(0f, 0f, sale.width, sale.height), DisplayOptionsPivotPoint, 1f, 0, SpriteMeshType.FullRect);
				}
			}
			
			return null;
		}

		private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
			// Call purchased on store
			CoinPackData purchasedItem = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == purchasedItemID;});
			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedItem);
			onStorePurchase(purchasedItem, reciept);
		}

		/// <summary>
		/// The billing callback uses this variant; it matches on the item's Id and records the
		/// position for PurchasedItemPosition before calling onStorePurchase.
		/// </summary>
		private void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			// Call purchased on store
			CoinPackData purchasedPack = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == purchasedItem.Id;});
			m_purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(purchasedPack);
			onStorePurchase(purchasedPack, reciept);
		}

		private void onSelect(tk2dUIItem sender)
		{
			HorizontalCoinPackButton package = sender.GetComponent<HorizontalCoinPackButton>();
			setSelected(package);

			selectedPackID = package.coinPackID;
			m_SelectedPackPosition = sender.transform.position;

			// With oneClickPurchase a tap both selects and buys.
			if(oneClickPurchase)
			{
				InitiatePurchase();
			}
		}

		private void onBuy(tk2dUIItem sender)
		{
			InitiatePurchase();
		}
		
		private void InitiatePurchase()
		{
			// Buys whatever pack is selected, including the initial one chosen in Start if the
			// player never tapped.
			BillingManager.sharedManager().Buy(selectedPackID, delegate(PurchasableItem purchasedItem, string reciept) {
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", this.resourceRequestTag));
				
				// The initial selection in Start records no position, so the button whose tag ends
				// with selectedPackID supplies it.
				if(m_SelectedPackPosition == Vector3.zero)
				{
					m_SelectedPackPosition = getDefaultPurchaseItemPosition();
				}

				onItemPurchased(purchasedItem, reciept, m_SelectedPackPosition);
			});
			
			// Analytics are sent on the press itself, outside the purchase callback.
			Dictionary<string, string> parameters = new Dictionary<string, string>() {
				{"packID", selectedPackID },
				{"source", "combinedStoreHorizontal" }
			};
			AnalyticsManager.sharedManager ().reportEvent ("Buy Pressed From Horizontal Offers Store", parameters);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("COIN_STORE_BUY_PRESS",parameters);
		}
		
		private bool isValidCoinPack(string coinPack)
		{
			if(coinPack == null || !coinPack.StartsWith("coinpack"))
			{
				return false;
			}

			foreach(CoinPackData pack in coinPacks)
			{
				if(pack.coinPackTag.EndsWith(coinPack))
				{
					return true;
				}
			}
			
			return false;
		}

		private void setSelected(HorizontalCoinPackButton button)
		{
			selector.transform.position = button.getPositionForSelectionBar();
		}
		
		private void onClose()
		{
			m_Screen.Close();
			onCoinStoreClosed();
		}

		/// <summary>
		/// Walks the pack/button pairs the way Start does and returns the first button whose pack
		/// tag ends with selectedPackID, or zero if none does.
		/// </summary>
		private Vector3 getDefaultPurchaseItemPosition()
		{
			for(int i =0; i< coinPacks.Count; i++)
			{
				if(i >= coinPackButtons.Length)
				{
					continue;
				}
				
				tk2dUIItem button = coinPackButtons[i];
				HorizontalCoinPackButton packButton = button.GetComponent<HorizontalCoinPackButton>();
				CoinPackData packData = coinPacks[i];
				if(packData.coinPackTag.EndsWith(selectedPackID))
				{
					return button.transform.position;
				}
			}

			return Vector3.zero;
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
