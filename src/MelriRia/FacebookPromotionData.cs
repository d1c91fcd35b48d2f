/*
 * Holds one Facebook-connect promotion. loadData reads the coin amounts, the close-button flag and
 * an image URL from a server JSON response. It then fetches the image through CachingManager and
 * calls onSuccess only after the texture arrives for this same object. isReadyToDisplay needs the
 * URL plus either a cached image or a stored texture. loadPromotionTexture hands back the stored
 * texture first and otherwise loads the image from the cache or the web.
 */
using System;
using UnityEngine;

namespace MelriRia
{
   
    public class FacebookPromotionData : IPromotionData
    {

        #region IPromotionData
        /// <summary>
        /// Set when loadData's image request completes, and preferred by loadPromotionTexture over
        /// a fresh load.
        /// </summary>
        public Texture2D faebookConnectionTexture;

        /// <summary>
        /// Stays false until loadData has stored an image URL.
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                bool ready = imageURL != null && (CachingManager.instance.hasImageInCache(imageURL) || faebookConnectionTexture != null);
                return ready;
            }
        }

        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }

        private string m_promotionType = "fb_connection_promotion";

        public string promotionType
        {
            get
            {
                return m_promotionType;
            }
        }

        public string prefabName
        {
            get
            {
                return m_prefabName;
            }
        }

        public string promotionName
        {
            get
            {
                return m_promotionName;
            }
        }

        /// <summary>
        /// Starts true in the constructor and changes only when the JSON has a boolean
        /// "showCloseButton".
        /// </summary>
        public bool showCloseButton { get;private set;}

        #endregion

        /// <summary>
        /// Comes from pack.premiumCoins and is cut to an int, so 150.7 becomes 150.
        /// </summary>
        public long Premiumcoins { get; set; }

        public string m_prefabName = "FBConnectionPromotionScreen";
        public string m_promotionName = "Facebook connect promotion";

        /// <summary>
        /// Comes from pack.coins and is cut to an int the same way.
        /// </summary>
        public long coins;
        /// <summary>
        /// Set only in loadData, and isReadyToDisplay and loadPromotionTexture depend on it.
        /// </summary>
        private string imageURL;


        public FacebookPromotionData()
        {
			showCloseButton = true;

        }
        #region IPromotionData
        /// <summary>
        /// When the promotion is not ready, it only logs an error, so neither onLoad nor
        /// onLoadFailed is called.
        /// </summary>
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            if (isReadyToDisplay)
            {
                if (faebookConnectionTexture != null)
                {
                    onLoad(faebookConnectionTexture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (Texture2D texture, object sender) =>
                    {

                        onLoad(texture);
                    },
                        (object sender) =>
                        {
                            onLoadFailed();
                        });
                }
            }
            else
            {
                LogManager.sharedManager.LogError("Facebook promotion is not ready to display!!");
            }
        }
        #endregion
        /// <summary>
        /// A falsy data object, or a "success" field that is missing, not boolean or false, ends
        /// the method without calling either callback.
        /// </summary>
        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {

            bool success = true;


            if (data)
            {

                bool isSuccess = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject jSuccess = data.GetField("success");
                    isSuccess = jSuccess.b;
                }
                if (isSuccess)
                {

                    // The pack amounts are read only when both the "pack" object and the "image"
                    // string exist. A missing amount logs an error but does not stop the image
                    // load.
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        JSONObject packInfo = data.GetField("pack");
                        if (packInfo.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                        {
                            this.coins = (int)packInfo.GetField("coins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Facebook connection promotion: coins does not exist");
                            success = false;
                        }
                        if (packInfo.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                        {
                            this.Premiumcoins = (int)packInfo.GetField("premiumCoins").n;
                        }
                        else
                        {
                            LogManager.instance.LogError("Facebook connection promotion: Premium coins does not exist");
                            success = false;
                        }
						
						
                    }
                    if (data.hasFieldOfType("showCloseButton", JSONObject.Type.BOOL)) {
                        showCloseButton = data.GetField ("showCloseButton").b;
                    }
					
                    // A missing image is the only case here that calls onFailure before any
                    // request starts.
                    if (!data.hasFieldOfType("image", JSONObject.Type.STRING))
                    {
                        LogManager.instance.LogError("Facebook connection promotion: image does not exist");
                        if (onFailure != null)
                        {
                            onFailure();
                        }
                        return;
                    }
                    JSONObject imageUrl = data.GetField("image");

                    this.imageURL = imageUrl.str;
                    success = true;
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,
                        this,
                        (Texture2D texture, object sender) =>
                        {
                            // Results are ignored unless their sender is this object, so a request
                            // made for another promotion cannot set this texture or fire these
                            // callbacks.
                            if (sender == this)
                            {
                                this.faebookConnectionTexture = texture;
                                if (onSuccess != null)
                                {
                                    onSuccess((FacebookPromotionData)sender, placement);
                                }
                            }

                        },
						(object sender) =>
						{
                            if (sender == this)
                            {
                                LogManager.sharedManager.LogError("Could not load facebook connection promotion image");
                                if (onFailure != null)
                                {
                                    onFailure();
                                }
                            }
						});
                }

            }



            // This is reached right after the image request starts, before the texture arrives, so
            // the log does not mean the image has loaded.
            if (success)
            {
                LogManager.instance.Log("Succesfully got facebook connection promotion");
            }
        }
    }
}
