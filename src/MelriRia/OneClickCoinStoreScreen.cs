/*
 * Shows a coin store where tapping a pack's button buys that pack directly, with no separate
 * selection step. Create instantiates the prefab, gives it the pack list from CoinStoreManager,
 * can swap the background, and sets the coin image on every pack button right away. Start, run
 * later by Unity, gives each button its pack ID and coin label and wires it to onBuy. A completed
 * purchase plays the collect sound, looks up the bought pack by ID and passes it with the receipt
 * to onStorePurchase, keeping the tapped button's position for PurchasedItemPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class OneClickCoinStoreScreen : MonoBehaviour, ICoinStoreScreen
	{
		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

		public tk2dUIItem closeButton;
		public tk2dUIItem[] coinPackButtons;
		public List<CoinPackData> coinPacks;

		public SpriteRenderer background;

		/// <summary>
		/// Used only by setCoinImages, which Create calls before returning.
		/// </summary>
		private Texture2D coinTexture;

		public CoinStoreType type { get; private set; }

		private Screen screen;
		private Vector3 m_purchasedItemPosition;
		private string resourceRequestTag = string.Empty;

		public Vector3 PurchasedItemPosition { get { return m_purchasedItemPosition; } }

		public static OneClickCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D coinTexture)
		{
			AnalyticsManager.sharedManager().reportEvent("Opened One Click Coin Store");
		
			GameObject coinStoreScreenPrefab = ResourceManager.sharedManager.LoadPrefab("OneClickCoinStoreScreen", resourceRequestTag);

			GameObject coinStore = GameObject.Instantiate(coinStoreScreenPrefab) as GameObject;

			OneClickCoinStoreScreen oneClickCoinStoreScreen = coinStore.GetComponent<OneClickCoinStoreScreen>();

			oneClickCoinStoreScreen.coinPacks = CoinStoreManager.instance.getCoinPacks();
			coinStore.transform.parent = parent.transform;
			oneClickCoinStoreScreen.resourceRequestTag = resourceRequestTag;

			if (backgroundTexture != null) {
				oneClickCoinStoreScreen.background.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f));
			}

			oneClickCoinStoreScreen.coinTexture = coinTexture;
			// Runs inside Create, before Start, so the images are set before the pack IDs and
			// labels are.
			oneClickCoinStoreScreen.setCoinImages();

			return oneClickCoinStoreScreen;
		}

		void Start()
		{
			type = CoinStoreType.ONE_CLICK_COIN_STORE;

			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;

			// Indexes coinPackButtons by pack position, so there must be at least as many buttons
			// as packs.
			for(int i = 0; i < coinPacks.Count; i++)
			{
				tk2dUIItem coinPackButton = coinPackButtons[i];
				OneClickCoinPackButton oneClickCoinPackButton = coinPackButton.GetComponent<OneClickCoinPackButton>();

				CoinPackData coinPack = coinPacks[i];
				oneClickCoinPackButton.setCoinPackID(coinPack.coinPackTag);
			
				string amount = Tools.getNumericFormatString(coinPack.totalCoins);
				// The button shows a total of exactly "0" as an empty label.
				oneClickCoinPackButton.setDisplay(amount);

				coinPackButton.OnClickUIItem += onBuy;
			}
		}

		private void setCoinImages()
		{
			for(int i = 0; i < coinPacks.Count; i++)
			{
				tk2dUIItem coinPackButton = coinPackButtons[i];
				OneClickCoinPackButton oneClickCoinPackButton = coinPackButton.GetComponent<OneClickCoinPackButton>();
				oneClickCoinPackButton.setImage(coinTexture);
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

		/// <summary>
		/// Finds the pack whose tag equals the purchased item's Id. If none matches, Find returns
		/// the default value, and that is what gets logged and passed on.
		/// </summary>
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

		void onBuy(tk2dUIItem sender)
		{
			OneClickCoinPackButton oneClickCoinPackButton = sender.GetComponent<OneClickCoinPackButton>();

			// The pack ID comes from the tapped button, and the closure captures sender so the
			// purchase reports where that button sits.
			BillingManager.sharedManager().Buy(oneClickCoinPackButton.coinPackID, delegate(PurchasableItem purchasedItem, string reciept)
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag));
				onItemPurchased(purchasedItem, reciept, sender.transform.position);
			});

			// Sent on every press, after the Buy request is made.
			Dictionary<string, string> parameters = new Dictionary<string, string>{{"packID", oneClickCoinPackButton.coinPackID}};
			AnalyticsManager.sharedManager().reportEvent("Buy Pressed From One Click Coin Store", parameters);
		}

		void onClose()
		{
			screen.Close();
			onCoinStoreClosed();
		}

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
