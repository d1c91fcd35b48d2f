/*
 * Four coin store layouts, from a regular store to a combined store.
 */
using UnityEngine;

namespace MelriRia
{
    public enum CoinStoreType { REGULAR_COIN_STORE, HORIZONTAL_OFFERS_COIN_STORE, ONE_CLICK_COIN_STORE, COMBINED_STORE }
}
