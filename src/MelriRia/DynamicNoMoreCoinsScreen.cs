/*
 * Builds a "no more coins" popup from a prefab and lays invisible click areas over a single
 * background image. One area covering the whole image closes the popup, an optional strip along
 * the bottom opens the coin store, and one column per coin pack buys that pack. Create
 * instantiates the prefab and stores the packs; Construct then sizes everything from the image's
 * pixel dimensions, and Start fetches the Screen that every close action uses. Purchases report
 * the matched pack, receipt and sale ID through onPurchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class DynamicNoMoreCoinsScreen : MonoBehaviour
	{
		private Screen myScreen;
		public GameObject backgroundObject;
		public GameObject UIItemPrefab;
		public GameObject closeButtonObject;
		public Action onOpenCoinStore;
		public System.Action<CoinPackData, string, string> onPurchase;

		/// <summary>
		/// Read only inside Construct, so changing it afterwards does not add or remove the store
		/// strip.
		/// </summary>
		public bool canOpenStore = true;
		private List<CoinPackData> coinPacks;
		private string saleId;

		/// <summary>
		/// Maps each pack tag to its click area so getPurchasedItemPoistion can report where a
		/// bought pack sits; it is created in Construct.
		/// </summary>
		private Dictionary<string, GameObject> identifierPositionDict;
		public  TextMeshPro coinsAmountText;
		public  TextMeshPro priceText;
		bool displayCoinsAmount = true;
		void OnDestroy()
		{
			onOpenCoinStore = null;
		}
		
		public static DynamicNoMoreCoinsScreen Create(List<CoinPackData> coinPacks, Transform parent, string resourceRequestTag)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("DynamicNoMoreCoins", resourceRequestTag);
			GameObject screen = UnityEngine.Object.Instantiate(prefab);
			screen.transform.parent = parent;
			DynamicNoMoreCoinsScreen script = screen.GetComponent<DynamicNoMoreCoinsScreen>();
			script.setCoinPacks(coinPacks);
			return script;
		}

		private void setCoinPacks(List<CoinPackData> coinPacks)
		{
			this.coinPacks = coinPacks;
		}

		public void Construct(Texture2D backgroundImage, string saleId, bool showCoinsAmountText)
		{
			this.saleId = saleId;
			displayCoinsAmount = showCoinsAmountText;
			identifierPositionDict = new Dictionary<string, GameObject>();
			SpriteRenderer backgroundRenderer = backgroundObject.GetComponent<SpriteRenderer>();
			backgroundRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0f,0f,backgroundImage.width,backgroundImage.height), new Vector2(0.5f, 0.5f), 1f);
			// This full-size area gets collider depth 1, against depth 2 for the pack and store
			// areas added after it.
			addButtonAt(backgroundRenderer.transform.position, new Vector2(backgroundImage.width, backgroundImage.height), null, 1f, delegate(string id) {
				myScreen.Close();
			});

			// Puts the close button 40 units in from the background's top-right corner; for
			// example, a 600x400 image centred at the origin gives (260, 160).
			Vector3 closeButtonPosition = backgroundRenderer.transform.localPosition + new Vector3(backgroundImage.width/2,backgroundImage.height/2);
			closeButtonObject.transform.localPosition = new Vector3(closeButtonPosition.x - 40f, closeButtonPosition.y - 40f, -5f);
			tk2dUIItem closeButtonUiItem = closeButtonObject.GetComponent<tk2dUIItem>();

			closeButtonUiItem.OnClick += delegate {
				myScreen.Close();
			};

			Vector3 buyButtonPosition = backgroundRenderer.transform.position - new Vector3(0f, backgroundImage.height * 0.5f);
			// The store strip is one sixth of the image tall and sits on its bottom edge: for
			// height 600 it is 100 tall and centred 50 above the bottom.
			Vector3 openCoinStoreButtonPosition = buyButtonPosition + new Vector3(0f,backgroundImage.height/6 * 0.5f);

			if(canOpenStore)
			{
				addButtonAt(openCoinStoreButtonPosition, new Vector2(backgroundImage.width, backgroundImage.height/6), null, 2f, delegate(string id) {
					myScreen.Close(delegate {
						if(onOpenCoinStore != null)
						{onOpenCoinStore();}
					});
				});
			}

			int numPacks = coinPacks.Count;
			for(int i  = 0; i < numPacks; i++)
			{
				float yPosOffset = 0f;
				int multiplier = 4;

				// Without the store strip each pack column grows from four to five sixths of the
				// height and drops by half a sixth, so it reaches the bottom edge: for height 600
				// it is 500 tall and centred 50 below the middle.
				if(!canOpenStore)
				{
					yPosOffset = -(backgroundImage.height/6)/2;
					multiplier = 5;
				}

				// Column centres divide the width evenly using integer division; for example,
				// width 600 and 3 packs give offsets 100, 300 and 500 from the left edge.
				Vector3 coinPackPosition = backgroundRenderer.transform.position - new Vector3(backgroundImage.width * 0.5f, 0f) + new Vector3(backgroundImage.width/(numPacks * 2)* (i*2 + 1), 0f);
				coinPackPosition+=new Vector3(0f, yPosOffset);

				addButtonAt(coinPackPosition, new Vector2(backgroundImage.width/numPacks, (backgroundImage.height * multiplier)/6), coinPacks[i].coinPackTag, 2f, delegate(string id) {

					// Taps are ignored while the popup is closing.
					if(!myScreen.isClosing)
					{
						BillingManager.sharedManager().Buy(id, delegate(PurchasableItem purchasedItem, string reciept) {
							CoinPackData purchasedPack = getCoinPackByTag(purchasedItem);
							onPurchase(purchasedPack, reciept, saleId);
						});
					}
				});
			}
			// These labels show only the first pack's coins and price.
			if(displayCoinsAmount && coinsAmountText!=null)
			{
				coinsAmountText.text = Tools.getNumericFormatString(coinPacks[0].coins);
				priceText.text = Tools.getPriceString(coinPacks[0].dollars);
			}
			else if(!displayCoinsAmount)
			{
				if(coinsAmountText!=null)
					coinsAmountText.gameObject.SetActive(false);
				if(priceText!=null)
					priceText.gameObject.SetActive(false);
			}
		}

		private CoinPackData getCoinPackByTag(string coinPackTag)
		{
			CoinPackData foundItem = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == coinPackTag;});
			return foundItem;
		}

		private CoinPackData getCoinPackByTag(PurchasableItem item)
		{
			CoinPackData foundItem = coinPacks.Find((CoinPackData pack) => {return pack.coinPackTag == item.Id;});
			return foundItem;
		}

		public Vector3 getPurchasedItemPoistion(string identifier)
		{
			// An unknown tag gives Vector3.zero.
			if(identifierPositionDict.ContainsKey(identifier))
			{
				return identifierPositionDict[identifier].transform.position;
			}

			return Vector3.zero;
		}

		public void Close()
		{
			myScreen.Close();
		}

		private void addButtonAt(Vector3 position, Vector2 size, string identifier, float z, Action<string> onPress)
		{
			GameObject button = (GameObject)Instantiate(UIItemPrefab);

			if(identifier != null)
			{
				// Dictionary.Add throws on a repeated key, so pack tags must be unique; the close
				// and store areas pass null and are not recorded.
				identifierPositionDict.Add(identifier, button);
			}
			
			BoxCollider collider = button.GetComponent<BoxCollider>();
			collider.size = new Vector3(size.x, size.y, z);
			button.transform.position = position;
			button.transform.parent = transform;
			tk2dUIItem uiItem = button.GetComponent<tk2dUIItem>();
			uiItem.OnClick += delegate {
				onPress(identifier);
			};
		}

		void Start ()
		{
			myScreen = GetComponent<Screen>();
		}
		
	}
}
