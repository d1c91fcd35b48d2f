using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Interface used for refactoring purposes so that the coin store screen e.g (3 packs/6 packs) can have a common
    /// refrence point.
    /// </summary>
    public interface ICoinStoreScreen
    {
        CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }

        CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }

        /// <summary>
        /// Lets callers branch on the store layout without casting to the concrete screen class.
        /// </summary>
        CoinStoreType type { get; }

        Vector3 PurchasedItemPosition { get; }

        GameObject getCoinstoreScreenObject();
    }
}
