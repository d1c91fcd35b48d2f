using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Server-defined coin pack. Its price, coin amounts and an optional percentage discount decide
    /// what the shop shows.
    /// </summary>
    public class CoinPackData
    {
        /// <summary>
        /// Contains entered data by server meant to be displayed in coins shop and no more coins
        /// pages
        /// </summary>
        public List<string> DisplayProperties = new List<string>();

        #region Properties

        /// <summary>
        /// id representing the pack
        /// </summary>
        public string coinPackTag { get; set; }

        /// <summary>
        /// Price in dollars
        /// </summary>
        public double dollars { get; set; }
        
        /// <summary>
        /// Total amount of coins you get from buying the pack
        /// </summary>
        public long coins { get; set; }

        /// <summary>
        /// Amount of premium coins you get from buying the pack
        /// </summary>
        public int premiumCoins { get; set; }

        /// <summary>
        /// Amount of free coins you get for free with the coins you bought
        /// </summary>
        public long freeCoins { get; set; }

        /// <summary>
        /// Id for the current discount (damaya bonus, daily deals, etc...), N/A measn there is none
        /// </summary>
        public string discountId { get; set; }

        /// <summary>
        /// Discount amount in percents (x percent more coins)
        /// </summary>
        public int discountPercent { get; set; }

        /// <summary>
        /// How many coins do you really get when taking the bonus coins into considetation
        /// </summary>
        public long totalCoins
        {
            // The discount applies to paid plus free coins, and the bonus is truncated through a
            // float. For example, 1000 coins + 200 free at 15% gives 1200 + (long)180.0 = 1380.
            get 
            {
                return freeCoins + coins + (long)((freeCoins + coins) * (discountPercent / 100f));
            }
        }

        /// <summary>
        /// Equals totalCoins whenever discountPercent is 0.
        /// </summary>
        public long coinsBeforeDiscount
        {
            get
            {
                return freeCoins + coins;
            }
        }

        #endregion

        #region Constructor

        public CoinPackData(string coinPackTag, double dollars, long coins, long freeCoins, int premiumCoins)
        {
            this.coinPackTag = coinPackTag;
            this.dollars = dollars;
            this.coins = coins;
            this.freeCoins = freeCoins;
            this.premiumCoins = premiumCoins;
            discountPercent = 0;
            // "N/A" marks the absence of a discount, and RemoveDiscount restores it.
            discountId = "N/A";
        }

        #endregion

        #region Getters/Setters

        /// <summary>
        /// The percent is not range-checked, so a negative value reduces totalCoins.
        /// </summary>
        public void ApplyDiscount(string discountId, int discountPercent)
        {
            this.discountId = discountId;
            this.discountPercent = discountPercent;
        }

        public void RemoveDiscount()
        {
            this.discountId = "N/A";
            this.discountPercent = 0;
        }

        public override string ToString()
        {
            return coinPackTag + " -- " + dollars.ToString("F2") + "$ -- " + coins + " coins";
        }

        #endregion

    }
    
}
