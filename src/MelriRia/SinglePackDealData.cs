/*
 * Holds one single-pack coin offer parsed from a JSON payload, together with the image used to
 * show it. loadData reads the pack fields and display options into this instance, builds a
 * CoinPackData, then requests the offer image through CachingManager and reports to onSuccess only
 * once that image arrives. isReadyToDisplay requires an image URL whose image is cached or already
 * held, plus a built coin pack, and loadPromotionTexture does nothing useful until it holds, so
 * loadData must succeed before a screen asks for the texture. The loaded texture is kept in
 * singlePackTexture so later texture requests skip the cache.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class SinglePackDealData : IPromotionData
    {
        /// <summary>
        /// Set by the image callback in loadData; when non-null, loadPromotionTexture hands it over
        /// directly instead of going through the cache.
        /// </summary>
        public UnityEngine.Texture2D singlePackTexture;

        /// <summary>
        /// Stays null until a payload with both a pack object and an image string is read, which
        /// keeps isReadyToDisplay false.
        /// </summary>
        public CoinPackData coinPack;

        /// <summary>
        /// Holds "N/A" until a payload supplies a string saleid.
        /// </summary>
        public string saleId = "N/A";

        /// <summary>
        /// This and the next four fields change only when the top-level payload has a field of the
        /// matching type; otherwise they keep their default or earlier value.
        /// </summary>
        private double timeLeftForPack;

        private int numberOfPacksLeft;

        private bool displayTimeLeftForPack;

        private bool displayNumberOfPacksLeft;

        private bool displayCoinsNumber;

        /// <summary>
        /// Taken from the payload's image string; while it is null, isReadyToDisplay is false
        /// without asking the cache.
        /// </summary>
        private string imageURL;

        private string m_promotionType = "single_pack_promotion";

        private string m_prefabName = "SinglePackScreen";

        private string m_promotionName = "Single Pack Promotion";

        public SinglePackDealData()
        {
            // The close button is shown by default; a boolean showCloseButton in the payload can
            // turn it off.
            this.showCloseButton = true;
        }

        public long Premiumcoins { get; set; }

        public bool isReadyToDisplay
        {
            get
            {
                // Either source is enough: an image held by the cache, or a texture already stored
                // on this instance.
                bool hasImage = this.imageURL != null && (CachingManager.instance.hasImageInCache(this.imageURL) || this.singlePackTexture != null);
                bool hasCoinPack = this.coinPack != null;
                return hasImage && hasCoinPack;
            }
        }

        /// <summary>
        /// This offer has no visual tags, so callers get null rather than an empty array.
        /// </summary>
        public string[] visualIndicationTags { get { return null; } }

        public string promotionType { get { return this.m_promotionType; } }

        public string prefabName { get { return this.m_prefabName; } }

        public string promotionName { get { return this.m_promotionName; } }

        public bool showCloseButton { get; private set; }

        public double TimeLeftForPack { get { return this.timeLeftForPack; } }

        public int NumberOfPacksLeft { get { return this.numberOfPacksLeft; } }

        public bool DisplayTimeLeftForPack { get { return this.displayTimeLeftForPack; } }

        public bool DisplayNumberOfPacksLeft { get { return this.displayNumberOfPacksLeft; } }

        public bool DisplayCoinsNumber { get { return this.displayCoinsNumber; } }

        public void loadPromotionTexture(Action<UnityEngine.Texture2D> onLoad, Action onLoadFailed)
        {
            // When not ready, only an error is logged and neither onLoad nor onLoadFailed is
            // called, so a caller waiting on them gets no answer.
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
                LogManager.sharedManager.LogError("SinglePack is not ready to display!!");
            }
        }

        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            bool isValid = true;
            // With no payload, or with a success field that is missing, not boolean or false,
            // nothing is parsed and neither callback runs.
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
                    // Both the pack object and the image string must exist before any pack field
                    // is read.
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject packData = data.GetField("pack");
                        string coinPackTag = string.Empty;

                        if (packData.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                        {
                            coinPackTag = packData.GetField("coinPackTag").str;

                            // A tag that the billing layer does not list marks the payload
                            // invalid, but the tag is still kept for the pack.
                            if (!BillingManager.sharedManager().hasItem(coinPackTag))
                            {
                                isValid = false;
                            }
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: coinPackTag does not exist");
                            isValid = false;
                        }

                        // Each missing pack field below is logged and marks the payload invalid,
                        // and its default (0 or an empty tag) goes into the pack.
                        double dollarValue = 0.0;

                        if (packData.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                        {
                            dollarValue = packData.GetField("dollars").f;
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: dollars does not exist");
                            isValid = false;
                        }

                        long regularCoins = 0L;

                        if (packData.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            // The cast drops the fraction, so a coins value of 2500.9 becomes
                            // 2500.
                            regularCoins = (long)packData.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: coins does not exist");
                            isValid = false;
                        }

                        long freeCoins = 0L;

                        if (packData.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                        {
                            freeCoins = (long)packData.GetField("freeCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: freeCoins does not exist");
                            isValid = false;
                        }

                        int premiumCoins = 0;
                        if (packData.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            premiumCoins = (int)packData.GetField("premiumCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: premiumCoins does not exist");
                            isValid = false;
                        }

                        if (data.hasFieldOfType("showCloseButton", JSONObject.Type.BOOL))
                        {
                            this.showCloseButton = data.GetField("showCloseButton").b;
                        }

                        // These optional settings are read from the top-level payload, not from
                        // the pack object.
                        if (data.hasFieldOfType("timeLeftForPack", JSONObject.Type.NUMBER))
                        {
                            this.timeLeftForPack = data.GetField("timeLeftForPack").n;
                        }

                        if (data.hasFieldOfType("numberOfPacksLeft", JSONObject.Type.NUMBER))
                        {
                            this.numberOfPacksLeft = (int)data.GetField("numberOfPacksLeft").n;
                        }

                        if (data.hasFieldOfType("displayTimeLeftForPack", JSONObject.Type.BOOL))
                        {
                            this.displayTimeLeftForPack = data.GetField("displayTimeLeftForPack").b;
                        }

                        if (data.hasFieldOfType("displayNumberOfPacksLeft", JSONObject.Type.BOOL))
                        {
                            this.displayNumberOfPacksLeft = data.GetField("displayNumberOfPacksLeft").b;
                        }

                        if (data.hasFieldOfType("displayCoinsNumber", JSONObject.Type.BOOL))
                        {
                            this.displayCoinsNumber = data.GetField("displayCoinsNumber").b;
                        }

                        // Built even when validation failed above, using the defaults of any
                        // missing fields.
                        this.coinPack = new CoinPackData(coinPackTag, dollarValue, regularCoins, freeCoins, premiumCoins);
                    }

                    if (this.coinPack != null && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject imageField = data.GetField("image");
                        this.imageURL = imageField.str;
                        isValid = true;

                        if (data.hasFieldOfType("saleid", JSONObject.Type.STRING))
                        {
                            // A missing saleid is only logged and does not stop the offer; saleId
                            // then keeps its earlier value.
                            this.saleId = data.GetField("saleid").str;
                        }
                        else
                        {
                            LogManager.instance.LogError("SinglePack: saleid does not exist");
                        }

                        // onSuccess fires only after the image arrives, so a caller sees the offer
                        // only once it can be drawn; a failed image calls onFailure instead.
                        CachingManager.instance.LoadImageFromCacheOrWeb(this.imageURL, this, (texture, sender) =>
                        {
                            // Callbacks whose sender is another object are ignored, so only this
                            // instance's request stores a texture or reports.
                            if (sender == this)
                            {
                                this.singlePackTexture = texture;

                                if (onSuccess != null)
                                {
                                    // The sender is passed on, cast to this type, together with
                                    // the placement given to loadData.
                                    onSuccess((SinglePackDealData)sender, placement);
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
            // This log depends on isValid only and is written whatever the outcome of the image
            // request.
            if (!isValid)
            {
                LogManager.instance.LogError("SinglePack failed to pass validation");
            }
            else
            {
                LogManager.instance.Log("Succesfully got single pack promotion");
            }
        }
    }
}
