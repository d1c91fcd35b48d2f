/*
 * Holds one sliding coin-pack offer parsed from a JSON payload, plus its image and optional visual
 * tags. loadData reads the pack fields into a CoinPackData, takes the image URL, tags and sale id,
 * then asks CachingManager for the image and calls onSuccess only when it arrives.
 * isReadyToDisplay needs that URL with a cached or stored image and a built pack, and
 * loadPromotionTexture only logs an error until it holds. The stored texture lets later texture
 * requests skip the cache.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class SlidingOfferDealData : IPromotionData
    {
        /// <summary>
        /// Filled by the image callback in loadData; when set, loadPromotionTexture returns it
        /// without a cache lookup.
        /// </summary>
        public UnityEngine.Texture2D singlePackTexture;

        /// <summary>
        /// Null until a payload with both a pack object and an image string is parsed.
        /// </summary>
        public CoinPackData coinPack;

        /// <summary>
        /// Stays "N/A" unless the payload carries a string saleid.
        /// </summary>
        public string saleId = "N/A";

        private string imageURL;

        private string m_promotionType = "slider_pack_promotion";

        private string m_prefabName = "SlidingOfferScreen";

        private string m_promotionName = "Sliding Pack Promotion";

        public SlidingOfferDealData()
        {
        }

        /// <summary>
        /// Null until a payload with a visualTags array is read; then it has one entry per array
        /// element.
        /// </summary>
        public string[] visualIndicationTags { get; private set; }

        public bool isReadyToDisplay
        {
            get
            {
                // A null URL fails here before the cache is asked; otherwise a cached image or a
                // stored texture is enough.
                bool hasImage = this.imageURL != null && (CachingManager.instance.hasImageInCache(this.imageURL) || this.singlePackTexture != null);
                bool hasCoinPack = this.coinPack != null;
                return hasImage && hasCoinPack;
            }
        }

        public string promotionType { get { return this.m_promotionType; } }

        public string prefabName { get { return this.m_prefabName; } }

        public string promotionName { get { return this.m_promotionName; } }

        public void loadPromotionTexture(Action<UnityEngine.Texture2D> onLoad, Action onLoadFailed)
        {
            // When not ready, an error is logged and neither callback runs.
            if (this.isReadyToDisplay)
            {
                if (this.singlePackTexture != null)
                {
                    onLoad(this.singlePackTexture);
                }
                else
                {
                    // These callbacks do not compare the sender, so every result of this request
                    // reaches the caller.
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

        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            bool isValid = true;
            // No payload, or a success field that is missing, not boolean or false, means nothing
            // is parsed and no callback runs.
            if (data)
            {
                bool isSuccess = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject successField = data.GetField("success");
                    isSuccess = successField.b;
                }

                if (isSuccess)
                {
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject packData = data.GetField("pack");
                        string coinPackTag = string.Empty;

                        // An unknown billing tag, or a missing coinPackTag, dollars, coins or
                        // freeCoins field, marks the payload invalid; the default value still goes
                        // into the pack.
                        if (packData.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                        {
                            coinPackTag = packData.GetField("coinPackTag").str;

                            if (!BillingManager.sharedManager().hasItem(coinPackTag))
                            {
                                isValid = false;
                            }
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: coinPackTag does not exist");
                            isValid = false;
                        }

                        double dollarValue = 0.0;

                        if (packData.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                        {
                            dollarValue = packData.GetField("dollars").f;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: dollars does not exist");
                            isValid = false;
                        }

                        long regularCoins = 0L;

                        if (packData.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            // The cast drops any fraction, so a coins value of 1200.5 becomes
                            // 1200.
                            regularCoins = (long)packData.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: coins does not exist");
                            isValid = false;
                        }

                        long freeCoins = 0L;

                        if (packData.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                        {
                            freeCoins = (long)packData.GetField("freeCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: freeCoins does not exist");
                            isValid = false;
                        }

                        // A missing premiumCoins is logged, but it does not mark the payload
                        // invalid; the pack then gets 0.
                        int premiumCoins = 0;
                        if (packData.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            premiumCoins = (int)packData.GetField("premiumCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SlidingPack: premiumCoins does not exist");
                        }

                        // Built even when fields were missing, with their defaults.
                        this.coinPack = new CoinPackData(coinPackTag, dollarValue, regularCoins, freeCoins, premiumCoins);
                    }

                    if (this.coinPack != null && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject imageField = data.GetField("image");
                        this.imageURL = imageField.str;
                        isValid = true;

                        // Only an array-typed visualTags replaces the tags; otherwise the earlier
                        // value stays.
                        if (data.hasFieldOfType("visualTags", JSONObject.Type.ARRAY))
                        {
                            JSONObject visualTagsField = data.GetField("visualTags");
                            // The array is sized from the JSON element count, so a three-element
                            // array gives three tags, each read from its element's string value.
                            this.visualIndicationTags = new string[visualTagsField.Count];
                            for (int i = 0; i < this.visualIndicationTags.Length; i++)
                            {
                                this.visualIndicationTags[i] = visualTagsField[i].str;
                            }
                        }

                        if (data.hasFieldOfType("saleid", JSONObject.Type.STRING))
                        {
                            this.saleId = data.GetField("saleid").str;
                        }
                        else
                        {
                            // The appended flag tells whether a saleid key exists at all, so a log
                            // ending in True means the key is there but not a string.
                            LogManager.instance.LogError("SlidingPack: saleid does not exist:" + data.HasField("saleid"));
                        }

                        // onSuccess waits for the image; a failed load calls onFailure instead.
                        CachingManager.instance.LoadImageFromCacheOrWeb(this.imageURL, this, (texture, sender) =>
                        {
                            // Callbacks for a different sender are ignored, so only this instance
                            // stores a texture or reports.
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
            // This log depends on isValid only, not on the result of the image request.
            if (!isValid)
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
