/*
 * Holds a video promotion offer, with coin and gem rewards and an image, that counts as ready only
 * when both its image and a video ad are ready. loadData parses the payload, stores the caller's
 * callbacks, starts an image load through CachingManager and asks AdManager to check video
 * readiness. The image callback and OnVideoAdReady each call callSuccessCallback, which fires the
 * stored success callback once both readiness flags are set, in either order. OnVideoSeen and
 * ResetPendingData clear flags so the offer stops counting as ready.
 */
using System;

namespace MelriRia
{
    public class VideoPromoData : IPromotionData
    {
        /// <summary>
        /// The screen prefab name is the VideoPromoScreen class name, so renaming that class
        /// changes the prefab name this offer reports.
        /// </summary>
        public static readonly string SCREEN_PREFAB_NAME = typeof(VideoPromoScreen).Name;

        public UnityEngine.Texture2D m_Texture;
        private string m_TextureUrl;

        public string SaleId { get; private set; }
        public long CoinsReward { get; private set; }
        public bool UseDynamicText { get; private set; }
        public int GemsReward { get; private set; }

        public string Placement { get; private set; }

        /// <summary>
        /// Both ready flags must be true, together with m_ShouldShowAd, before the pending success
        /// callback fires.
        /// </summary>
        private bool m_VideoReady;
        private bool m_TextureReady;
        /// <summary>
        /// Set by a successful loadData and cleared when the success callback fires, so each load
        /// reports success at most once.
        /// </summary>
        private bool m_ShouldShowAd;

        /// <summary>
        /// Kept from loadData so readiness events that arrive later can report to its caller.
        /// </summary>
        private Action<IPromotionData, string> m_PendingDataLoadedSuccessCallback;
        private Action m_PendingDataLoadedFailureCallback;

        public VideoPromoData()
        {
            SaleId = null;
            Placement = null;
        }

        /// <summary>
        /// If the video turns ready before loadData, the flag is kept and a later image arrival
        /// completes the success callback.
        /// </summary>
        public void OnVideoAdReady()
        {
            m_VideoReady = true;
            callSuccessCallback();
        }

        public void OnVideoSeen()
        {
            // Clearing this makes isReadyToDisplay false until the next OnVideoAdReady.
            m_VideoReady = false;
        }

        public void loadPromotionTexture(Action<UnityEngine.Texture2D> onLoad, Action onLoadFailed)
        {
            // When not ready, only an error is logged and neither callback runs.
            if(isReadyToDisplay)
            {
                if(m_Texture != null)
                {
                    onLoad(m_Texture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this, (texture, sender) =>
                    {
                        onLoad(texture);
                    }, 
                    (sender) => 
                    {
                        LogManager.sharedManager.LogError("Could not load " + promotionName + " texture");
                        onLoadFailed();
                    });
                }
            }
            else
            {
                LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
            }
        }

        public void loadData(JSONObject data, string placement, Action<IPromotionData,string> onSuccess, Action onFailure)
        {
            string image_url = null;
            string sale_id = null;
            double coins_reward = 0.0;
            double gems_reward = 0.0;
            bool displayCoinsNumber = false;
            bool success = false;

            if (data)
            {
                bool successIndicator = false;
                if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
                {
                    JSONObject dataEntry = data.GetField("success");
                    successIndicator = dataEntry.b;
                }

                if(successIndicator)
                {
                    success = true;

                    // Each lookup runs even after an earlier one fails, and any failure clears
                    // success; only with all five present does success stay true.
                    success = data.GetDoubleSafe(out coins_reward, "pack", "coin_reward") ? success : false;
                    success = data.GetDoubleSafe(out gems_reward, "pack", "gem_reward") ? success : false;
                    success = data.GetBoolSafe(out displayCoinsNumber, "pack", "displayCoinsNumber") ? success : false;

                    success = data.GetStringSafe(out image_url, "image") ? success : false;
                    success = data.GetStringSafe(out sale_id, "saleid") ? success : false;
                }
            }

            // On failure no stored field changes and neither callback runs.
            if(success)
            {
                m_TextureUrl = image_url;
                SaleId = sale_id;
                // The casts drop fractions, so a coin reward of 500.8 becomes 500.
                CoinsReward = (long)coins_reward; 
                GemsReward = (int)gems_reward;
                Placement = placement;
                UseDynamicText = displayCoinsNumber;
                m_ShouldShowAd = true;
                m_PendingDataLoadedSuccessCallback = onSuccess;
                m_PendingDataLoadedFailureCallback = onFailure;

                CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this, (texture, sender) =>
                {
                    if (sender == this)
                    {
                        m_Texture = texture;
                        m_TextureReady = true;
                        // If the video is not ready yet, nothing fires here; a later
                        // OnVideoAdReady completes it.
                        callSuccessCallback();
                    }
                },
                (sender) =>
                {
                    if (sender == this)
                    {
                        // A failed image clears texture readiness, so a later video event cannot
                        // fire the success callback.
                        m_TextureReady = false;
                        callFailureCallback();
                    }
                });
                // m_VideoReady is set only through OnVideoAdReady, so this check's answer has to
                // come back that way.
                AdManager.instance.checkVideoAdReady();
            }
        }

        private void callSuccessCallback()
        {
            if(m_ShouldShowAd && m_TextureReady && m_VideoReady)
            {
                LogManager.instance.Log("Succesfully got " + promotionName + " data");
                // Cleared before the callback so a repeated ready event does not report twice.
                m_ShouldShowAd = false;
                m_PendingDataLoadedSuccessCallback(this, Placement);
            }
        }

        private void callFailureCallback()
        {
            LogManager.sharedManager.LogError("Could not load " + promotionName + " texture");
            if (m_PendingDataLoadedFailureCallback != null)
            {
                m_PendingDataLoadedFailureCallback();
            }
        }

        public bool isReadyToDisplay
        {
            // SaleId is non-null only after a successful loadData, since the constructor sets it
            // to null.
            get { return m_VideoReady && SaleId != null && m_TextureReady && (CachingManager.instance.hasImageInCache(m_TextureUrl) || m_Texture != null); }
        }

        public string promotionType { get { return "video_promotion"; } }

        public string prefabName { get { return SCREEN_PREFAB_NAME; } }

        public string promotionName { get { return "Video Promotion"; } }

        public string[] visualIndicationTags { get { return null; } }

        /// <summary>
        /// Afterwards isReadyToDisplay stays false until another loadData image arrives and
        /// OnVideoAdReady runs again; stored data and callbacks are kept.
        /// </summary>
        public void ResetPendingData()
        {
            m_VideoReady = false;
            m_TextureReady = false;
        }
    }
}
