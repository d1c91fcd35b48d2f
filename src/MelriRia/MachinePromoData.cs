/*
 * A promotion that advertises a list of machines with an image and a sale id. loadData parses the
 * reply into locals and commits the machines, image URL, sale id and placement together, only when
 * success is true, the machines array is non-empty and both image and saleid strings exist. After
 * committing it loads the image and reports through onSuccess or onFailure. isReadyToDisplay needs
 * a sale id, a URL and a cached or loaded image; loadPromotionTexture then hands the texture to
 * the screen.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class MachinePromoData : IPromotionData
    {
        #region Constants

        /// <summary>
        /// Taken from the screen type's name, so renaming that class keeps the prefab name in step.
        /// </summary>
        public static readonly string SCREEN_PREFAB_NAME = typeof(MachinePromoScreen).Name;
        #endregion

        #region Properties

        public string[] Machines { get; private set; }
        public string SaleId { get; private set; }
        public string Placement { get; private set; }

        public Texture2D m_Texture;

        /// <summary>
        /// The url for the promotion
        /// </summary>
        string m_TextureUrl;
        
        #endregion

        #region Initialization
    
        /// <summary>
        /// Machines starts as an empty array rather than null, and the null SaleId keeps
        /// isReadyToDisplay false until a load succeeds.
        /// </summary>
        public MachinePromoData()
        {
            Machines = new string[0];
            SaleId = null;
            Placement = null;
        }

        #endregion

        #region IPromotionData

        public void loadPromotionTexture(System.Action<UnityEngine.Texture2D> onLoad, System.Action onLoadFailed)
        {
            // When not ready, neither callback runs; only an error is logged.
            if (isReadyToDisplay)
            {
                if (m_Texture != null)
                {
                    onLoad(m_Texture);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this,
                        (texture, sender) =>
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

        public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
        {
            // Values are parsed into locals, so a rejected reply leaves the previously committed
            // state unchanged.
            string[] machines = null;
            string textureUrl = null;
            string saleId = null;

            bool valid = false;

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
                    valid = true;
                    // A missing pack object clears valid, so machines is never committed as
                    // null.
                    if (data.hasFieldOfType("pack", JSONObject.Type.OBJECT))
                    {
                        JSONObject promotionInfo = data.GetField("pack");

                        if (promotionInfo.hasFieldOfType("machines", JSONObject.Type.ARRAY))
                        {
                            JSONObject machinesJson = promotionInfo.GetField("machines");
                            machines = new string[machinesJson.Count];
                            for (int i = 0; i < machines.Length; i++)
                            {
                                machines[i] = machinesJson[i].str;
                            }

                            // For example, "machines": [] gives length 0 and marks the reply
                            // invalid.
                            if (machines.Length <= 0)
                            {
                                valid = false;
                            }
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false;
                    }

                    // The lookup sits before && so it runs even when valid is already false; both
                    // image and saleid must be present strings.
                    valid = (data.GetStringSafe(out textureUrl, "image")) && valid;
                    valid = (data.GetStringSafe(out saleId, "saleid")) && valid;
                }
            }

            if (valid)
            {
                // All four values are committed together, so readers never see machines from one
                // reply with a sale id from another.
                Machines = machines;
                m_TextureUrl = textureUrl;
                SaleId = saleId;
                Placement = placement;

                // The sender checks limit both callbacks to loads tagged with this instance.
                CachingManager.instance.LoadImageFromCacheOrWeb(m_TextureUrl, this,
                    (texture, sender) =>
                    {
                        if (sender == this)
                        {
                            m_Texture = texture;
                            if (onSuccess != null)
                            {
                                onSuccess((IPromotionData)sender, placement);
                            }
                        }
                    },
                    (sender) =>
                    {
                        if (sender == this)
                        {
                            LogManager.sharedManager.LogError("Could not load " + promotionName + " texture");
                            if (onFailure != null)
                            {
                                onFailure();
                            }
                        }
                    });

                // Logged right after the load starts, before the image result is known.
                LogManager.instance.Log("Succesfully got " + promotionName + " data");
            }
            else
            {
                // A rejected reply calls onFailure immediately and nothing is loaded.
                if (onFailure != null)
                {
                    onFailure();
                }
            }
        }

        public bool isReadyToDisplay
        {
            get
            {
                // Machines is not checked here; readiness depends only on the sale id, the URL and
                // the image.
                bool isImageLoaded = SaleId != null && m_TextureUrl != null &&
                    (CachingManager.instance.hasImageInCache(m_TextureUrl) || m_Texture != null);

                return isImageLoaded;
            }
        }

        public string promotionType
        {
            get
            {
                return "machine_promotion";
            }
        }
                                        
        public string prefabName
        {
            get
            {
                return SCREEN_PREFAB_NAME;
            }
        }

        public string promotionName
        {
            get
            {
                return "Open Machine Promotion";
            }
        }
        
        public string[] visualIndicationTags
        {
            get
            {
                return null;
            }
        }
        #endregion
                                        
    }
}
