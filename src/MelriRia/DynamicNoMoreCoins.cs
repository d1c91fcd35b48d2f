/*
 * Fetches a server-defined offer, a list of coin packs plus an image, and exposes it once
 * complete. pollServer parses the JSON reply and commits the packs, image URL, sale id and text
 * flag only when every pack entry passes validation, then starts loading the image.
 * isReadyToDisplay needs a non-empty pack list and an image either cached by URL or already held
 * as a texture. loadDynamicNoMoreCoinsTexture and getCoinPacks are meant to be read after that. A
 * later poll that fails validation or gets no response leaves the earlier committed state in
 * place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class DynamicNoMoreCoins
    {
        #region Public Methods

        /// <summary>
        /// Indicate if the manager got all the data needed and ready for display
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                // Either source counts: an image already cached under imageURL, or the texture
                // kept from this instance's own load.
                bool isImageLoaded = CachingManager.instance.hasImageInCache(imageURL) || noMoreCoinsTexture != null;
                // A reply with an empty packs array passes validation (0 of 0 entries valid) and
                // commits an empty list, which keeps this false.
                bool isCoinPackListValid = 0 < coinPacks.Count;
                return isImageLoaded && isCoinPackListValid;
            }
        }
        
        /// <summary>
        /// Retrieve dynamic no more coins texture (Should wait for action onSucess|onFailure of manager before function is true)
        /// </summary>
        public void loadDynamicNoMoreCoinsTexture(System.Action<Texture2D, string, bool> onLoad, System.Action onLoadFailed)
        {
            // When not ready, neither onLoad nor onLoadFailed runs; only an error is logged, so
            // the caller gets no callback.
            if (isReadyToDisplay)
            {
                // The held texture is used first; otherwise the image is fetched by URL from cache
                // or web, and saleId and showCoinsAmountText are passed along in both cases.
                if (noMoreCoinsTexture != null)
                {
                    onLoad(noMoreCoinsTexture, saleId, showCoinsAmountText);
                }
                else
                {
                    CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this,
                                                                    (texture, sender) =>
                                                                    {
                                                                        onLoad(texture, saleId, showCoinsAmountText);
                                                                    },
                                                                    (sender) =>
                                                                    {
                                                                        onLoadFailed();
                                                                    });
                }
            }
            else
            {
                LogManager.sharedManager.LogError("DynamicNoMoreCoins is not ready to display!!");
            }
        }

        /// <summary>
        /// Retrieve dynamic no more coins coin pack list (Should wait for action onSucess|onFailure of manager before function is true)
        /// </summary>
        public List<CoinPackData> getCoinPacks()
        {
            // pollServer assigns a new list rather than changing this one, so a reference taken
            // earlier keeps the older packs.
            return coinPacks;
        }

        public void pollServer(IPlayer player)
        {
            // The request carries the player's standard report fields.
            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("getdynamicnomorecoins.php",
                (www) =>
                {
                    LogManager.instance.Log(www.text);
                    JSONObject json = new JSONObject(www.text);

                    bool operationLoadedSuccesfully = false;
                    // Uses JSONObject's truth test; when it fails, nothing is changed and the
                    // failure is logged below.
                    if(json)
                    {
                        bool isSuccess = false;
                        // A missing or non-boolean success field counts as false.
                        if (json.hasFieldOfType("success", JSONObject.Type.BOOL))
                        {
                            JSONObject idSuccess = json.GetField("success");
                            isSuccess = idSuccess.b;
                        }

                        // success must be true and both the packs array and the image string must
                        // be present; otherwise no field of this object is changed.
                        if (isSuccess && json.hasFieldOfType("packs", JSONObject.Type.ARRAY) && json.hasFieldOfType("image", JSONObject.Type.STRING))
                        {
                            JSONObject packsArray = json.GetField("packs");
                            bool allPacksValid = false;
                            var packs = new List<CoinPackData>();
                            // A rejected entry is skipped with continue and never added, which the
                            // count comparison after the loop detects.
                            for (int i = 0; i < packsArray.Count; i++)
                            {
                                JSONObject packJson = packsArray[i];
                                string packId = string.Empty;
                                //pack tag
                                if (packJson.hasFieldOfType("coinPackTag", JSONObject.Type.STRING))
                                {
                                    packId = packJson.GetField("coinPackTag").str;
                                    //check if id is correct and we support it
                                    if (!BillingManager.sharedManager().hasItem(packId))
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:coinPackTag does not exist");
                                    continue;
                                }

                                //dollars
                                double dollars = 0;
                                if (packJson.hasFieldOfType("dollars", JSONObject.Type.NUMBER))
                                {
                                    // Read as a float and widened to double.
                                    dollars = packJson.GetField("dollars").f;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:dollars does not exist");
                                    continue;
                                }

                                //coins
                                long coins = 0;
                                if (packJson.hasFieldOfType("coins", JSONObject.Type.NUMBER))
                                {
                                    // The number is truncated to a whole value, for example 1500.7
                                    // becomes 1500.
                                    coins = (long)packJson.GetField("coins").n;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:coins does not exist");
                                    continue;
                                }

                                //bonus coins
                                long freeCoins = 0;
                                if (packJson.hasFieldOfType("freeCoins", JSONObject.Type.NUMBER))
                                {
                                    freeCoins = (long)packJson.GetField("freeCoins").n;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:freeCoins does not exist");
                                    continue;
                                }

                                //premium coins
                                int premiumCoins = 0;
                                // premiumCoins is optional: a missing field is only logged, the
                                // value stays 0 and the pack is still added.
                                if (packJson.hasFieldOfType("premiumCoins", JSONObject.Type.NUMBER))
                                {
                                    premiumCoins = (int)packJson.GetField("premiumCoins").n;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:premiumCoins does not exist");
                                }

                                // create the coin pack data
                                var pack = new CoinPackData(packId, dollars, coins, freeCoins, premiumCoins);
                                packs.Add(pack);
                            }


                            // For example, with 3 entries where one has an unknown id, packs holds
                            // 2, so nothing is committed and the previous coinPacks stays.
                            if (packs.Count == packsArray.Count)
                            {
                                allPacksValid = true;
                            }

                            if (allPacksValid)
                            {
                                //set pack list
                                coinPacks = packs;

                                //retrieve image
                                JSONObject imageUrlJson = json.GetField("image");

                                // showCoinsAmountText and saleid are optional; when missing they
                                // keep their previous values, initially false and "N/A".
                                if(json.hasFieldOfType("showCoinsAmountText", JSONObject.Type.BOOL))
                                {
                                    showCoinsAmountText = json.GetField("showCoinsAmountText").b;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:show coins amount missing");
                                    
                                }

                                if (json.hasFieldOfType("saleid", JSONObject.Type.STRING))
                                {
                                    saleId = json.GetField("saleid").str;
                                }
                                else
                                {
                                    LogManager.instance.LogError("DynamicNoMoreCoins:saleid does not exist");
                                }

                                // imageURL is assigned before the load starts, so isReadyToDisplay
                                // can find the image in the cache as soon as it is stored there.
                                imageURL = imageUrlJson.str;
                                operationLoadedSuccesfully = true;
                                // Success is flagged before the image arrives, and an image
                                // failure is only logged, so the committed packs stay. The sender
                                // checks limit both callbacks to responses tagged with this
                                // instance.
                                CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this,
                                    (texture, sender) =>
                                    {
                                        if (sender == this)
                                        {
                                            noMoreCoinsTexture = texture;
                                        }
                                    },
                                    (sender) =>
                                    {
                                        if (sender == this)
                                        {
                                            LogManager.sharedManager.LogError("Could not load dynamic no more coins image");
                                        }
                                    });
                            }

                        }
                    }

                    if (!operationLoadedSuccesfully)
                    {
                        LogManager.instance.LogError("Dynamic no more coins failed to pass validation");
                    }
                    else
                    {
                        LogManager.instance.Log("Succesfully got dynamic no more coins");
                    }
                },
                (www) =>
                {
                    // A failed request only logs a warning; existing packs, URL and texture
                    // remain.
                    LogManager.instance.LogWarnning("Dynamic no more coins couldn't get response from server");
                });
        }

        #endregion

        #region Variables

        /// <summary>
        /// Holds the image from pollServer's load; it stays null if that load fails, and readiness
        /// then depends on the cache alone.
        /// </summary>
        Texture2D noMoreCoinsTexture;
        
        /// <summary>
        /// Url for dynamic no more coins image
        /// </summary>
        string imageURL = string.Empty;

        /// <summary>
        /// Show the coins icon and amount as text;
        /// </summary>
        bool showCoinsAmountText;

        /// <summary>
        /// Dynamic no more coins offered pack list
        /// </summary>
        List<CoinPackData> coinPacks = new List<CoinPackData>();

        /// <summary>
        /// Sale id for analytics purposes
        /// </summary>
        string saleId = "N/A";

        #endregion
    }
}
