using System;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Sliding promotion that follows the same load and readiness rules as SinglePackDealData. It
    /// also reads optional visual tags, and premiumCoins is optional here.
    /// </summary>
    public class SlidingOfferDealData : IPromotionData
    {
        public UnityEngine.Texture2D singlePackTexture;

        public CoinPackData coinPack;

        public string saleId = "N/A";

        private string imageURL;

        private string m_promotionType = "slider_pack_promotion";

        private string m_prefabName = "SlidingOfferScreen";

        private string m_promotionName = "Sliding Pack Promotion";

        public SlidingOfferDealData()
        {
        }

        /// <summary>
        /// Stays null unless the server sends a "visualTags" array. Screens that read it must
        /// handle null.
        /// </summary>
        public string[] visualIndicationTags { get; private set; }

        public bool isReadyToDisplay
        {
            get
            {
                bool flag = this.imageURL != null && (CachingManager.instance.hasImageInCache(this.imageURL) || this.singlePackTexture != null);
                bool flag2 = this.coinPack != null;
                return flag && flag2;
            }
        }

        public string promotionType { get { return this.m_promotionType; } }

        public string prefabName { get { return this.m_prefabName; } }

        public string promotionName { get { return this.m_promotionName; } }

        public void loadPromotionTexture(Action<UnityEngine.Texture2D> onLoad, Action onLoadFailed)
        {
            if (this.isReadyToDisplay)
            {
                if (this.singlePackTexture != null)
                {
                    onLoad(this.singlePackTexture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(this.imageURL, this, (texture, sender) =>
                    {
                        onLoad(texture);
                    },
                    (sender) =>
                    {
                        onLoadFailed();
                    });
                }
            }
            else
            {
                LogManager.sharedManager.LogError("SlidingPack is not ready to display!!");
            }
        }

        /// <summary>
        /// onSuccess waits for the image to load. Validation errors and data with "success" false
        /// only produce a log line and never call either callback.
        /// </summary>
        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            bool flag = true;
            if (data)
            {
                bool flag2 = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject field = data.GetField("success");
                    flag2 = field.b;
                }

                if (flag2)
                {
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject field2 = data.GetField("pack");
                        string coinPackTag = string.Empty;

                        if (field2.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                        {
                            coinPackTag = field2.GetField("coinPackTag").str;

                            // An unknown billing tag clears the flag but does not stop the pack
                            // from being built.
                            if (!BillingManager.sharedManager().hasItem(coinPackTag))
                            {
                                flag = false;
                            }
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: coinPackTag does not exist");
                            flag = false;
                        }

                        double dollarValue = 0.0;

                        if (field2.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                        {
                            dollarValue = field2.GetField("dollars").f;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: dollars does not exist");
                            flag = false;
                        }

                        long regularCoins = 0L;

                        if (field2.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            regularCoins = (long)field2.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: coins does not exist");
                            flag = false;
                        }

                        long freeCoins = 0L;

                        if (field2.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                        {
                            freeCoins = (long)field2.GetField("freeCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: freeCoins does not exist");
                            flag = false;
                        }

                        int premiumCoins = 0;
                        if (field2.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            premiumCoins = (int)field2.GetField("premiumCoins").n;
                        }
                        else
                        {
                            // Unlike the single pack, a missing premiumCoins value does not clear
                            // the flag; it is just left at 0.
                            LogManager.instance.LogError("SlidingPack: premiumCoins does not exist");
                        }

                        this.coinPack = new CoinPackData(coinPackTag, dollarValue, regularCoins, freeCoins, premiumCoins);
                    }

                    if (this.coinPack != null && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject field3 = data.GetField("image");
                        this.imageURL = field3.str;
                        // This resets the flag after any field failures above, as in
                        // SinglePackDealData.
                        flag = true;

                        if (data.hasFieldOfType("visualTags", JSONObject.Type.ARRAY))
                        {
                            JSONObject field4 = data.GetField("visualTags");
                            this.visualIndicationTags = new string[field4.Count];
                            for (int i = 0; i < this.visualIndicationTags.Length; i++)
                            {
                                // Entries that are not strings give null through .str, so the
                                // array can hold null tags.
                                this.visualIndicationTags[i] = field4[i].str;
                            }
                        }

                        if (data.hasFieldOfType("saleid", JSONObject.Type.STRING))
                        {
                            this.saleId = data.GetField("saleid").str;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: saleid does not exist:" + data.HasField("saleid"));
                        }

                        CachingManager.instance.LoadImageFromCacheOrWeb(this.imageURL, this, (texture, sender) =>
                        {
                            if (sender == this)
                            {
                                this.singlePackTexture = texture;

                                if (onSuccess != null)
                                {
                                    onSuccess((SlidingOfferDealData)sender, placement);
                                }
                            }
                        },
                        (sender) =>
                        {
                            if (sender == this)
                            {
                                LogManager.sharedManager.LogError("Could not load single pack image");

                                if (onFailure != null)
                                {
                                    onFailure();
                                }
                            }
                        });
                    }
                }
            }
            if (!flag)
            {
                LogManager.instance.LogError("SlidingPack failed to pass validation");
            }
            else
            {
                LogManager.instance.Log("Succesfully got sliding pack promotion");
            }
        }
    }
}
