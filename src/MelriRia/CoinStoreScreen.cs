/*
 * Runs the regular coin store: Create loads and parents the prefab and fills in the pack list and
 * default pack from CoinStoreManager, then Start binds each pack to a button, preselects one and
 * fills its texts. Clicking a pack makes it the only selection and records its ID and position.
 * Buy sends that ID to BillingManager, and in the callback the matching CoinPackData and receipt
 * go to onStorePurchase. Start relies on the values Create assigns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class CoinStoreScreen : MonoBehaviour, ICoinStoreScreen
    {
        public tk2dUIItem closeButton;
        public tk2dUIItem buyButton;
        public tk2dUIItem[] coinPackButtons;
        public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
        public List<CoinPackData> coinPacks;
        public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
        Screen screen;
        public CoinStoreType type { get; private set; }
        Vector3 m_purchasedItemPosition;
        public Vector3 PurchasedItemPosition { get { return m_purchasedItemPosition; } }
        Vector3 m_SelectedPackPosition;
        string selectedPackID;
        private string defaultCoinPack = string.Empty;
        string resourceRequestTag = string.Empty;

        public static CoinStoreScreen Create(string resourceRequestTag, GameObject parent)
        {
            AnalyticsManager.sharedManager().reportEvent("Opened Regular Coin Store", null);
            GameObject resource = ResourceManager.sharedManager.LoadPrefab("CoinStoreScreen", resourceRequestTag);
            GameObject coinStoreGameObject = (GameObject)GameObject.Instantiate(resource);
            CoinStoreScreen script = coinStoreGameObject.GetComponent<CoinStoreScreen>();
            script.coinPacks = CoinStoreManager.instance.getCoinPacks();
            script.defaultCoinPack = CoinStoreManager.instance.getDefaultCoinPack();
            coinStoreGameObject.transform.parent = parent.transform;
            script.resourceRequestTag = resourceRequestTag;
            return script;
        }

        void Start()
        {
            type = CoinStoreType.REGULAR_COIN_STORE;
            buyButton.OnClickUIItem += onBuy;
            screen = GetComponent<Screen>();
            closeButton.OnClick += onClose;
            // The default pack is used only if it passes isValidCoinPack; otherwise the first pack
            // is preselected.
            bool isValidDefaultPack = isValidCoinPack(defaultCoinPack);
            // Buttons are matched to packs by index, so coinPackButtons[i] shows coinPacks[i].
            for (int i = 0; i < coinPacks.Count; i++)
            {
                tk2dUIItem item = coinPackButtons[i];

                CoinPackButton packButton = item.GetComponent<CoinPackButton>();

                CoinPackData data = coinPacks[i];
                packButton.setCoinPackID(data.coinPackTag);

                if (isValidDefaultPack) 
                {
                    if (data.coinPackTag.EndsWith(defaultCoinPack)) 
                    {
                        selectedPackID = data.coinPackTag; 
                        packButton.setIsSelected(true);
                    }
                }
                else if (i == 0) {
                    selectedPackID = data.coinPackTag; 
                    packButton.setIsSelected(true);
                }

                string totalCoinsString = Tools.getNumericFormatString(data.totalCoins);
                string priceString = "$" + data.dollars.ToString();

                long baseCoins = data.coins;
                // Bonus percent of total over base coins, rounded: 1000 base and 1500 total give
                // (500 / 1000) * 100 = 50, shown as "50%".
                int percent = Mathf.RoundToInt(((data.totalCoins - baseCoins) / (float)baseCoins) * 100.0f);
                string baseCoinsString = Tools.getNumericFormatString(baseCoins);

                packButton.setDisplay(baseCoinsString, percent + "%", totalCoinsString, priceString);

                item.OnClickUIItem += onSelect;
            }
        }

        /// <summary>
        /// Both overloads find the pack by tag, store the position for PurchasedItemPosition and
        /// pass pack and receipt to onStorePurchase; they differ only in whether the ID comes as a
        /// string or a PurchasableItem.
        /// </summary>
        void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
        {
            CoinPackData packData = coinPacks.Find(pack => pack.coinPackTag == purchasedItemID);
            this.m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(packData);
            onStorePurchase(packData, reciept);
        }

        void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
        {
            CoinPackData packData = coinPacks.Find(pack => pack.coinPackTag == purchasedItem.Id);
            this.m_purchasedItemPosition = purchasedItemPosition;
            LogManager.sharedManager.Log(packData);
            onStorePurchase(packData, reciept);
        }

        void onSelect(tk2dUIItem sender)
        {
            // Clearing every button first keeps a single selection marker visible.
            foreach (tk2dUIItem tuiItem in coinPackButtons)
            {
                CoinPackButton button = tuiItem.GetComponent<CoinPackButton>();
                button.setIsSelected(false);
            }

            CoinPackButton cpButton = sender.GetComponent<CoinPackButton>();
            cpButton.setIsSelected(true);

            selectedPackID = cpButton.coinPackID;
            // This position becomes the purchase position in onBuy; until a pack is clicked it is
            // the zero vector.
            m_SelectedPackPosition = sender.transform.position;
        }

        void onBuy(tk2dUIItem sender)
        {
            // Billing receives the ID selected at click time; the collect sound and purchase
            // handling run inside the callback given to Buy, while the analytics event is sent
            // right after the call.
            BillingManager.sharedManager().Buy(selectedPackID, (purchasedItem, reciept) =>
            {
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("collect_sound", resourceRequestTag), null);
                onItemPurchased(purchasedItem, reciept, m_SelectedPackPosition);
            });
            Dictionary<string, string> param = new Dictionary<string, string>() { { "packID", selectedPackID } };
            AnalyticsManager.sharedManager().reportEvent("Buy Pressed From Regular Store", param);
        }

        /// <summary>
        /// A default pack is valid only if it is non-null, starts with "coinpack" and is a suffix
        /// of some pack tag: "coinpack5" matches a tag "store.coinpack5", but "pack5" fails the
        /// prefix test.
        /// </summary>
        bool isValidCoinPack(string coinPack)
        {
            if (coinPack == null) 
            {
                return false;
            }
            if (coinPack.StartsWith("coinpack") == false) 
            {
                return false;
            }
            foreach (CoinPackData pack in coinPacks)
            {
                if (pack.coinPackTag.EndsWith(coinPack)) 
                {
                    return true;
                }
            }
            return false;
        }            

        /// <summary>
        /// The screen is closed before onCoinStoreClosed is called, and that callback must be set
        /// or the call throws.
        /// </summary>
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
            return this.gameObject;
        }
    }
}
