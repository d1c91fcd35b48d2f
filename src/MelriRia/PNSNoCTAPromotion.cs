using UnityEngine;
using System;

namespace MelriRia
{
    public class PNSNoCTAPromotion : IPNSPromotionData
    {
        public PNSNoCTAPromotion()
        {
        }

        public Texture2D texture { get; set; }
        public string imgurl { get; set; }
        public string promoID { get; set; }
        public Action onClick { get; set; }
            
        /// <summary>
        /// Inheriting the loadPromotionTexture abstract method
        /// </summary>
        /// <param name="onLoad">Action to perform when image is loaded and accessible</param>
        /// <param name="onLoadFailed">Action to perform when the image wasnt loaded</param>
        public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
        {
            //if there is an image url from the server
            if (imgurl != null)
            {
                //in case the texture is already saved
                if (texture != null)
                {
                    // A texture that has already loaded is handed back directly, without another
                    // cache lookup.
                    onLoad(texture);
                }
                else
                {
                    //load the image from the cache or web
                    CachingManager.instance.LoadImageFromCacheOrWeb(imgurl, this,
                        (Texture2D _texture, object sender) =>
                        {
                            //save the texture
                            texture = _texture;
                            //call the onLoad
                            onLoad(_texture);
                        },
                        (object sender) =>
                        {
                            //call onLoadFailed, we couldnt get the texture
                            onLoadFailed();
                        }
                    );
                }
            }
            else
            {
                //display an error, we havent even loaded the image yet...
                LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
            }
        }

        /// <summary>
        /// Inheriting the loadData abstract method
        /// </summary>
        /// <param name="data">The JSONObject containing the information for this promotion from the server</param>
        /// <param name="placement">The placement for this promotion, we wont be using it in this promotion</param>
        /// <param name="onSuccess">Action to perform when data is loaded succesfully</param>
        /// <param name="onFailure">Action to perform when data couldnt get loaded</param>
        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            //do we have valid data
            bool isValid = true;
            if (data != null)
            {
                //check validity of data used in this promotion
                //fetch url
                if (data.hasFieldOfType("imgurl", JSONObject.Type.STRING)) {
                    // imgurl and promoid are both required and must be strings; if either is
                    // missing the data counts as invalid.
                    imgurl = data.GetField("imgurl").str;
                }
                else
                {
                    isValid = false;
                }
                //promo id
                if (data.hasFieldOfType("promoid", JSONObject.Type.STRING))
                {
                    promoID = data.GetField("promoid").str;
                }
                else
                {
                    isValid = false;
                }
                
            }
            else
            {
                isValid = false;
            }

            // Neither onSuccess nor onFailure is called here; the only result is the log entry.
            if (!isValid)
            {
                //data was bad
                LogManager.instance.LogError(promotionType + ": failed to pass validation");
            }else{

                //data was valid
                LogManager.instance.Log("Succesfully got " + promotionType);
            }
        }
            
        /// <summary>
        /// Inheriting the isReadyToDisplay boolean property
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                //its ready to display if it has valid url and an image data is already loaded
                bool isReady = imgurl != null && (CachingManager.instance.hasImageInCache(imgurl) || texture != null);
                return isReady;
            }
        }

        /// <summary>
        /// Inheriting the promotionType get-only string property. The value will be panda_newsstand_nocta_promotion
        /// </summary>
        public string promotionType
        {
            get
            {
                return "panda_newsstand_nocta_promotion";
            }
        }

        /// <summary>
        /// Inheriting the prefabName get-only string property. The value will be null
        /// </summary>
        public string prefabName
        {
            get
            {
                // dont have prefab name
                return null;
            }
        }

        /// <summary>
        /// Inheriting the promotionName get-only string property. The value will be Panda News Stand No CTA Promotion
        /// </summary>
        public string promotionName
        {
            get
            {
                return "Panda News Stand No CTA Promotion";
            }
        }

        /// <summary>
        /// Inheriting the visualIndicationTags get-only string array property. The value will be null
        /// </summary>
        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Inheriting the SetItem abstract method
        /// </summary>
        /// <param name="item">GameObject of that item, in this case its a news feed item that will display the banner graphic</param>
        public void SetItem(GameObject item)
        {
        }

        /// <summary>
        /// Inheriting the OnDestroy abstract method
        /// </summary>
        public void OnDestroy()
        {
        }
    }

}
