using System;
using System.Collections.Generic;

namespace MelriRia.Api
{
	/// <summary>
	/// Loads the coin store of the day from the server: the coin and premium packs, the default
	/// pack, the sale id and promo image, and the store layout, which goes to
	/// CoinStoreManager.parse. A failed request or a reply without "success" raises OnFailure.
	/// </summary>
	public class CoinStoreService
	{
		public event Action OnFailure;

		public List<CoinPackData> coinPacks { get; private set; }
		public List<CoinPackData> premiumCoinPacks { get; private set; }
		public string defaultCoinPack { get; private set; }
		public string salePromoImageURL { get; private set; }

		public CoinStoreService()
		{
			coinPacks = new List<CoinPackData>();
			premiumCoinPacks = new List<CoinPackData>();
			defaultCoinPack = string.Empty;
			salePromoImageURL = string.Empty;
		}

		/// <summary>
		/// onDailySaleLoaded runs after the packs are stored and the layout was handed to
		/// CoinStoreManager.
		/// </summary>
		public void LoadDailySale(Player player, Action onDailySaleLoaded)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.sendRequest("getdailysale.php", (ServerResponse www) =>
			{
				JSONObject response = new JSONObject(www.text);
				if (!response.hasFieldOfType("success", JSONObject.Type.BOOL) || !response.GetField("success").b)
				{
					raiseFailure();
					return;
				}
				coinPacks = parsePacks(response.GetField("packs"));
				premiumCoinPacks = parsePacks(response.GetField("premiumPacks"));
				response.GetStringSafe(out string defaultPack, "defaultPack");
				defaultCoinPack = defaultPack ?? string.Empty;
				response.GetStringSafe(out string image, "image");
				salePromoImageURL = image ?? string.Empty;
				response.GetStringSafe(out string saleId, "saleid");
				CoinStoreManager.instance.coinStoreSaleId = saleId ?? "N/A";
				CoinStoreManager.instance.parse(response.GetField("storeType").str, response.GetField("storeData"));
				onDailySaleLoaded();
			}, (ServerResponse www) => raiseFailure());
		}

		private void raiseFailure()
		{
			if (OnFailure != null)
				OnFailure();
		}

		/// <summary>
		/// A missing list gives no packs; premiumCoins may be left out of a pack.
		/// </summary>
		private List<CoinPackData> parsePacks(JSONObject packsJson)
		{
			List<CoinPackData> packs = new List<CoinPackData>();
			if (packsJson == null)
				return packs;
			foreach (JSONObject pack in packsJson.list)
			{
				JSONObject premiumCoins = pack.GetField("premiumCoins");
				packs.Add(new CoinPackData(pack.GetField("coinPackTag").str, pack.GetField("dollars").n, (long)pack.GetField("coins").n,
					(long)pack.GetField("freeCoins").n, premiumCoins != null ? (int)premiumCoins.n : 0));
			}
			return packs;
		}

		public CoinPackData getAvailablePackById(string coinPackTag)
		{
			return coinPacks.Find(x => x.coinPackTag == coinPackTag) ?? premiumCoinPacks.Find(x => x.coinPackTag == coinPackTag);
		}

		public void RemoveDiscounts()
		{
			foreach (CoinPackData pack in coinPacks)
				pack.RemoveDiscount();
			foreach (CoinPackData pack in premiumCoinPacks)
				pack.RemoveDiscount();
		}
	}
}
