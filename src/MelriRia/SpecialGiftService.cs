/*
 * Fetches a gift defined by the server and holds it for display. checkForSpecialGift sends a
 * standard request for the player. When the reply parses and its "isgift" flag is true, it builds
 * a SpecialGift from the coin, premium-coin, level, message and two image-URL fields.
 * HasSpecialGift and GetSpecialGift expose the latest result. SpecialGift.loadPromotionTexture
 * loads both images in one CachingManager call and keeps them as textures for later calls.
 */
using UnityEngine;
using System;

namespace MelriRia
{
    public class SpecialGift
    {
        private int m_Coins;

        public int Coins
        {
            get {return m_Coins;}
        }

        private int m_premiumCoins;

        public int Levels 
		{
			 get {return m_Levels;}
		}

        public int PremiumCoins
        {
            get { return m_premiumCoins; }
        }
        private int m_Levels;

        private string m_Message;

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        /// <summary>
        /// Readiness checks only the main graphic, either in the cache or already loaded; the coin
        /// graphic does not affect it.
        /// </summary>
        public bool isReadyToDisplay
        {
            get
            {
                bool ready = graphics_url != null && (CachingManager.instance.hasImageInCache(graphics_url) || singlePackTexture != null);
                return ready;
            }
        }

        private string graphics_url;
        private string coingraphics_url;

        /// <summary>
        /// Filled by loadPromotionTexture when a returned request's URL equals graphics_url.
        /// </summary>
        public Texture2D singlePackTexture;

        /// <summary>
        /// Filled the same way from coingraphics_url; if both URLs are equal, the same texture
        /// fills both fields.
        /// </summary>
        public Texture2D coinGraphicsTexture;

        public SpecialGift(int coins, int premiumCoins ,int levels, string message, string graphics_url, string coingraphics_url)
        {
            this.coingraphics_url = coingraphics_url;
            this.graphics_url = graphics_url;
            this.m_Coins = coins;
            this.m_Levels = levels;
            this.m_Message = message;
            this.m_premiumCoins = premiumCoins;
        }

        /// <summary>
        /// With both textures already loaded, onLoad runs at once and no request is made. An empty
        /// main URL calls onLoadFailed. Otherwise both URLs are requested together, each result is
        /// matched by URL, and onLoad runs after the matching even if no texture matched.
        /// </summary>
        public void loadPromotionTexture(Action onLoad, Action onLoadFailed)
        {
            if (this.singlePackTexture != null && this.coinGraphicsTexture != null)
            {
                onLoad();
            }
            else
            {
                if(string.IsNullOrEmpty(graphics_url))
                {
                    onLoadFailed();
                }
                else
                {
                    CachingManager.instance.LoadImagesFromCacheOrWeb(new string[] { graphics_url, coingraphics_url }, this,
                    (CachingManager.TextureRequest[] textureRequests, object sender) =>
                    {
                        foreach (CachingManager.TextureRequest textureRequest in textureRequests)
                        {
                            if (textureRequest.url == graphics_url)
                            {
                                this.singlePackTexture = textureRequest.texture;
                            }
                            if (textureRequest.url == coingraphics_url)
                            {
                                this.coinGraphicsTexture = textureRequest.texture;
                            }
                        }


                        onLoad();

                    },
                        (object sender) =>
                        {
                            onLoadFailed();
                        });
                }
               
            }
        }

    }

    public class SpecialGiftService
    {
        /// <summary>
        /// Stays false until a reply arrives with "isgift" true.
        /// </summary>
        private bool m_HasSpecialGift;

        private SpecialGift m_Gift;

        public SpecialGiftService()
        {
            m_HasSpecialGift = false;

            // Starts with a gift of zero amounts and empty strings so that GetSpecialGift never
            // returns null.
            m_Gift = new SpecialGift(0, 0, 0, "", "", "");
        }

        /// <summary>
        /// onResponseFromServer runs only when the reply parses. A failed request or unparsable
        /// text leaves the state unchanged and calls nothing.
        /// </summary>
        public void checkForSpecialGift(Player player, Action onResponseFromServer)
        {

            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("specialgift.php", (www) =>
            {
                LogManager.sharedManager.Log("specialgift:" + www.text);
                JSONObject specialGiftData = new JSONObject(www.text);
                if (specialGiftData)
                {

                    JSONObject coins = specialGiftData.GetField("coinsgift");
                    JSONObject premiumCoins = specialGiftData.GetField("premiumCoins");
                    JSONObject levels = specialGiftData.GetField("levelsgift");
                    JSONObject message = specialGiftData.GetField("gifttext");
                    JSONObject isGift = specialGiftData.GetField("isgift");
                    JSONObject graphicsURL = specialGiftData.GetField("graphicURL");
                    JSONObject coingraphicsURL = specialGiftData.GetField("coinGraphicsURL");
                    // A false flag clears m_HasSpecialGift but keeps the previous m_Gift object.
                    if (isGift.b)
                    {
                        int coinsValue = 0;
                        int levelValue = 0;
                        int premiumCoinsValue = 0;
                        string graphicsUrlValue = "";
                        string coingraphicsUrlValue = "";
                        if (coins)
                        {
                            // Amounts arrive as strings and must be integer text such as "500";
                            // int.Parse throws on "12.5", and then the remaining steps and the
                            // callback do not run.
                            coinsValue = Mathf.RoundToInt(int.Parse(coins.str));
                            Debug.Log(string.Format("coins : {0}", coinsValue));
                        }
                        if (levels)
                        {
                            levelValue = Mathf.RoundToInt(int.Parse(levels.str));
                            Debug.Log(string.Format("levels : {0}", levelValue));
                        }
                        if (premiumCoins)
                        {
                            premiumCoinsValue = Mathf.RoundToInt(int.Parse(premiumCoins.str));
                            Debug.Log(string.Format("premium coins : {0}", premiumCoinsValue));
                        }

                        // A missing URL field leaves the value "", and for the main graphic that
                        // makes loadPromotionTexture report failure.
                        if (graphicsURL)
                        {
                            graphicsUrlValue = graphicsURL.str;
                        }
                        if (coingraphicsURL)
                        {
                            coingraphicsUrlValue = coingraphicsURL.str;
                        }

                        // The message is read without checking that the field exists, unlike the
                        // other fields.
                        string messageValue = message.str;


                        m_Gift = new SpecialGift(coinsValue, premiumCoinsValue, levelValue, messageValue,
                            graphicsUrlValue, coingraphicsUrlValue);
                        m_HasSpecialGift = true;
                    }
                    else
                    {
                        m_HasSpecialGift = false;
                    }
                    if(onResponseFromServer != null)
                    { 
                        onResponseFromServer();
                    }
                }
            });

        }

        public bool HasSpecialGift()
        {
            return m_HasSpecialGift;
        }

        /// <summary>
        /// Returns the last gift built even when HasSpecialGift is false, so callers check
        /// HasSpecialGift first.
        /// </summary>
        public SpecialGift GetSpecialGift()
        {
            return m_Gift;
        }
    }
}
