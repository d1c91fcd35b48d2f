/*
 * Reads an image URL and a promo id from JSON, loads the image into a texture and keeps it, and on
 * click asks the lobby GUI to open the store and sends an analytics event. loadData has to set the
 * image URL before anything else works: until then, the texture load only logs an error and
 * isReadyToDisplay is false. The promo id is shared by promoID and the analytics event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class PNSOpenStorePromotion : IPNSPromotionData
	{
		/// <summary>
		/// Stays "N/A" unless loadData finds a string "promoid" field, so clicks before a
		/// successful load report "N/A" as the sale id.
		/// </summary>
		private string m_PromoId = "N/A";

		private PandaSlotsLobbyGUI m_Gui;

		public PNSOpenStorePromotion(PandaSlotsLobbyGUI gui)
		{
			m_Gui = gui;
		}

		/// <summary>
		/// Fires the GUI's OnOpenStore event first, then reports a "PNS_ACTION" event tagged with
		/// the promo id and the "pns_open_store" type.
		/// </summary>
		private void openStore()
		{
			m_Gui.OnOpenStore.Invoke();

			AnalyticsManager.sharedManager().reportEventWithStandardParameters
			("PNS_ACTION", new Dictionary<string, string>(){
				{"saleid", m_PromoId},
				{"type", promotionType}
			});
		}

		#region IPromotionData implementation

		public Texture2D texture
		{
			get;
			set;
		}

		public string imgurl
		{
			get;
			set;
		}

		public string promoID
		{
			get
			{
				return m_PromoId;
			}
		}

		/// <summary>
		/// Each read wraps openStore in a new delegate, so two reads do not return reference-equal
		/// Actions.
		/// </summary>
		public Action onClick
		{
			get
			{
				return new Action(openStore);
			}
		}

		/// <summary>
		/// A texture already held in memory is handed back at once. Otherwise CachingManager
		/// fetches it, and the result is stored so later calls skip the fetch. With no image URL,
		/// neither callback runs and only an error is logged.
		/// </summary>
		public void loadPromotionTexture (Action<Texture2D> onLoad, Action onLoadFailed)
		{
			if (imgurl != null) 
			{
				if (texture != null)
				{
					onLoad(texture);
				}

				else 
				{
					CachingManager.instance.LoadImageFromCacheOrWeb (imgurl, this, (Texture2D _texture, object sender) =>
					{
						texture = _texture;
						onLoad (_texture);
					}, delegate(object sender) {
						onLoadFailed ();
					});
				}
			} else {
				LogManager.sharedManager.LogError (promotionName + " is not ready to display!!");
			}
		}

		/// <summary>
		/// Each field is checked on its own. A valid "imgurl" is still stored when "promoid" is
		/// missing, and a missing or falsy data object only marks the load as failed. The outcome
		/// is logged, and onSuccess and onFailure are not invoked here.
		/// </summary>
		public void loadData (JSONObject data, string placement, Action<MelriRia.IPromotionData, string> onSuccess, Action onFailure)
		{
			bool success = true;
			if (data) 
			{
				if(data.hasFieldOfType("imgurl", JSONObject.Type.STRING))
				{
					imgurl = data.GetField("imgurl").str;
				} else {
					success = false;
				}

				if(data.hasFieldOfType("promoid", JSONObject.Type.STRING))
				{
					m_PromoId = data.GetField("promoid").str;
				} else {
					success = false;
				}

			} else {
				success = false;
			}

			if(!success)
			{
				LogManager.instance.LogError(promotionType + ": failed to pass validation");
			} else {
				LogManager.instance.Log("Succesfully got " + promotionType);
			}
		}

		/// <summary>
		/// Ready means a URL is known and the image is either in the cache or already loaded as a
		/// texture, so a later loadPromotionTexture can succeed without a network wait.
		/// </summary>
		public bool isReadyToDisplay {
			get
			{
				bool ret = imgurl != null && 
							(CachingManager.instance.hasImageInCache(imgurl)
							|| texture != null);

				return ret;
			}
		}

		public string promotionType {
			get
			{
				return "pns_open_store";
			}
		}

		public string prefabName {
			get
			{
				return null;
			}
		}

		public string promotionName {
			get
			{
				return "Panda News Stand Open Store Promotion";
			}
		}

		public string[] visualIndicationTags {
			get
			{
				return null;
			}
		}
		public void SetItem (GameObject item)
		{
		}

		public void OnDestroy ()
		{
		}

		#endregion
	}
}
