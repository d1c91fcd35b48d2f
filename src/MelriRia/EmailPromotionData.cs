/*
 * An email offer promotion holding a coin amount, a premium coin amount and an image URL for the
 * promotion system. loadData parses the server reply, stores the amounts and the URL and starts
 * loading the image. onSuccess is called with this instance and the placement once the image
 * arrives. onFailure is called when the image field is missing, the image load fails or the reply
 * lacks data or success. isReadyToDisplay needs a URL, a cached or loaded image and a non-zero
 * coin amount; loadPromotionTexture then hands the texture to the screen.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class EmailPromotionData : IPromotionData
    {
        #region Properties

        /// <summary>
        /// Promotion texture retrieved from the db
        /// </summary>
        public Texture2D emailPromotionTexture;

        /// <summary>
        /// Amount of coins in the promotion
        /// </summary>
        public long coins;

        /// <summary>
        /// Amount of premium coins in the promotion
        /// </summary>
        public long Premiumcoins { get; set; }

        /// <summary>
        /// The url for the email promotion
        /// </summary>
        string imageURL;
        #endregion

        public string saleId = "N/A";

        #region Public Methods

        public bool isReadyToDisplay
        {
            get
            {
                // imageURL stays null until loadData reads the image field, so readiness is false
                // before any load.
                bool isImageLoaded = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || emailPromotionTexture != null);
                // A coin amount of 0, whether sent by the server or never read, keeps the
                // promotion from being ready even with its image.
                bool isDataValid = coins != 0;
                return isImageLoaded && isDataValid;
            }
        }

        public string[] visualIndicationTags
        {
            get
            {
                // Always null for this promotion type.
                return null;
            }
        }

        #region Interface implementation

        private string m_promotionType = "email_promotion";
        public string promotionType
        {
            get
            {
                return m_promotionType;
            }
        }

        string m_prefabName = "EmailPromotionScreen";
        public string prefabName
        {
            get
            {
                return m_prefabName;
            }
        }

        string m_promotionName = "Email Promotion";
        public string promotionName
        {
            get
            {
                return m_promotionName;
            }
        }

        #endregion

        /// <summary>
        /// Retrieve email promotion texture from cache or web
        /// </summary>
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            // When not ready, neither callback runs; only an error is logged.
            if (isReadyToDisplay)
            {
                if (emailPromotionTexture != null)
                {
                    onLoad(emailPromotionTexture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this,
                                                                    (texture, sender) =>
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
                LogManager.sharedManager.LogError("Email Promotion is not ready to display!!");
            }
        }

        /// <summary>
        /// Parse loaded data from pollserver request
        /// </summary>
        public void loadData(JSONObject data, string placement,System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
        {

            bool operationLoadedSuccesfully = false;
            // Uses JSONObject's truth test; when it fails, onFailure runs at the bottom of the
            // method.
            if (data)
            {
                bool isSuccess = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject idSuccess = data.GetField("success");
                    isSuccess = idSuccess.b;
                }

                if (isSuccess)
                {
                    // Amounts are read only when both the pack object and the image string exist;
                    // otherwise coins keeps its earlier value, initially 0.
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject promotionInfo = data.GetField("pack");

                        if (promotionInfo.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            // The number is truncated to a whole value before being stored.
                            coins = (int)promotionInfo.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Email promotion: coins does not exist");
                            // A missing field only logs and does not stop loading; the image step
                            // below still runs, and readiness then depends on coins being
                            // non-zero.
                            operationLoadedSuccesfully = false;
                        }

                        if (promotionInfo.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            Premiumcoins = (int)promotionInfo.GetField("premiumCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Email promotion: coins does not exist");
                            operationLoadedSuccesfully = false;
                        }
                    }

                    // Read only when "image" is present as a string.
                    if (!data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        // This path calls onFailure and returns at once, so it is not called a
                        // second time at the bottom.
                        LogManager.instance.LogError("Email promotion: image does not exist");
                        if (onFailure != null)
                        {
                            onFailure();
                        }
                        return;
                    }
                    JSONObject imageUrlJson = data.GetField("image");
                    imageURL = imageUrlJson.str;

                    // Set before the image arrives, so the log below means only that the data
                    // parsed; the image outcome reaches the caller through onSuccess or onFailure.
                    operationLoadedSuccesfully = true;

                    // The sender checks limit both callbacks to loads tagged with this instance.
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this,
                                    (texture, sender) =>
                                    {
                                        if (sender == this)
                                        {
                                            emailPromotionTexture = texture;
                                            if (onSuccess != null)
                                            {
                                                // sender is this instance here, so the caller
                                                // receives this object together with the placement
                                                // it passed in.
                                                onSuccess((IPromotionData)sender, placement);
                                            }
                                        }
                                    },
                                    (sender) =>
                                    {
                                        if (sender == this)
                                        {
                                            LogManager.sharedManager.LogError("Could not load email promotion image");
                                            if (onFailure != null)
                                            {
                                                onFailure();
                                            }
                                        }
                                    });
                }
            }

            // Without data or success, the flag stays at its initial false and onFailure is called
            // here. Otherwise onSuccess and onFailure fire from the image load.
            if (operationLoadedSuccesfully)
            {
                LogManager.instance.Log("Succesfully got email promotion");
            }
            else if (onFailure != null)
            {
                onFailure();
            }
        }
        #endregion
    }
    }
