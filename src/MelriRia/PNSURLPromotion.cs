/*
 * Models a news-stand promotion whose tap opens an external URL and sends a PNS_ACTION analytics
 * event. loadData reads the image URL, the target URL and the promo id from JSON. The image is
 * fetched and kept through loadPromotionTexture, and isReadyToDisplay checks for it. The class
 * holds no event subscriptions, so SetItem and OnDestroy have nothing to do.
 */
namespace MelriRia
{
	public class PNSURLPromotion : IPNSPromotionData
	{
		public UnityEngine.Texture2D texture{ get; set; }

		public string imgurl { get; set; }

		/// <summary>
		/// Read-only, unlike the machine promotion: the click action is always openUrl.
		/// </summary>
		public System.Action onClick
		{
			get{ return openUrl; }
		}

		public string promoID
		{
			get { return m_PromoId; }
		}
		private string m_PromoId = "N/A";
		/// <summary>
		/// Target of the tap, taken from the "url" field; it stays null if loadData did not find
		/// that field.
		/// </summary>
		private string m_URL;

		/// <summary>
		/// Opens the link first and then logs; the analytics payload carries only the sale id and
		/// type.
		/// </summary>
		private void openUrl()
		{
			Tools.openUrl(m_URL);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(
				"PNS_ACTION",
				new System.Collections.Generic.Dictionary<string, string>()
				{
					{ "saleid", m_PromoId },
					{ "type", promotionType },
				});
		}

		/// <summary>
		/// A held texture is reused; otherwise the cache-or-web load stores it before calling
		/// onLoad. Without imgurl, no callback runs and only an error is logged.
		/// </summary>
		public void loadPromotionTexture(System.Action<UnityEngine.Texture2D> onLoad, System.Action onLoadFailed)
		{
			if (imgurl != null)
			{
				if (texture != null)
				{
					onLoad(texture);
				}
				else
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(imgurl, this,
						(_texture, sender) => {
							texture = _texture;
							onLoad(_texture);
						},
						(sender)=>{
							onLoadFailed();
						});
				}
			}
			else
			{
				LogManager.sharedManager.LogError(promotionName + " is not ready to display!!");
			}
		}

		/// <summary>
		/// All three fields must be strings. A missing one clears isOK, but parsing continues, and
		/// the outcome is only logged.
		/// </summary>
		public void loadData(JSONObject data, string placement, System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
		{
			bool isOK = true;
			if (!!data)
			{
				if (data.hasFieldOfType("imgurl", JSONObject.Type.STRING))
				{
					imgurl = data.GetField("imgurl").str;
				}
				else
				{
					isOK = false;
				}

				if (data.hasFieldOfType("url", JSONObject.Type.STRING))
				{
					m_URL = data.GetField("url").str;
				}
				else
				{
					isOK = false;
				}

				if (data.hasFieldOfType("promoid", JSONObject.Type.STRING))
				{
					m_PromoId = data.GetField("promoid").str;
				}
				else
				{
					isOK = false;
				}
			}
			else
			{
				isOK = false;
			}

			if (!isOK)
			{
				LogManager.instance.LogError(promotionType + ": failed to pass validation");
			}
			else
			{
				LogManager.instance.Log("Succesfully got " + promotionType);
			}
		}

		public bool isReadyToDisplay
		{
			get
			{
				bool ready = imgurl != null &&
					(CachingManager.instance.hasImageInCache(imgurl) || texture != null);

				return ready;
			}
		}

		public string promotionType
		{
			get { return "pns_open_url"; }
		}

		public string prefabName
		{
			get { return null; }
		}

		public string promotionName
		{
			get { return "Panda News Stand Open Url Promotion"; }
		}

		public string[] visualIndicationTags
		{
			get { return null; }
		}

		public void SetItem(UnityEngine.GameObject item)
		{
			
		}

		public void OnDestroy()
		{
			
		}
	}
}
