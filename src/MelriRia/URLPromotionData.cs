using System;
using UnityEngine;

namespace MelriRia
{
	public class URLPromotionData : IPromotionData
	{

		public string URL { get; private set; }
		public Texture2D singlePackTexture;

		private string imageURL;

		//url promotion data gets prefab from prefab store (it is not sale specific)
		private string m_prefabName = "URLPromotionScreen";
		private string m_promotionName = "URL Promotion";
		#region Public methods

		/// <summary>
		/// Loads the promotion texture
		/// </summary>
		/// <param name="onLoad"></param>
		/// <param name="onLoadFailed"></param>
		public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
		{
			if (isReadyToDisplay)
			{
				if (singlePackTexture != null)
				{
					onLoad(singlePackTexture);
				}
				else
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (texture, sender) =>
					{
						onLoad(texture);  //callback invoke with loaded texture
					},
					sender =>
						{

							onLoadFailed();  //load failed callback invocation
						});
				}
			}
			else
			{

				LogManager.sharedManager.LogError("url promotion is not ready to display!!");
			}
		}

		/// <summary>
		/// Loads data from JSONObject
		/// </summary>
		/// <param name="data"></param>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		public void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure)
		{
			if (data)
			{
				bool isValid = false;
				if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					JSONObject isValidJO = data.GetField("success");
					isValid = isValidJO.b;
				}

				// Both a "pack" object and an "image" string are needed; otherwise nothing is
				// called back.
				if (isValid && data.hasFieldOfType("pack", JSONObject.Type.OBJECT) && data.hasFieldOfType("image", JSONObject.Type.STRING))
				{
					JSONObject urlPackJo = data.GetField("pack");
					// Without a link in the pack the method returns before any image is loaded, so
					// the promotion never becomes ready.
					if (!urlPackJo.hasFieldOfType("url", JSONObject.Type.STRING))
					{
						LogManager.sharedManager.LogError("url not specified for url promotion");
						return;
					}

					JSONObject imageJO = data.GetField("image");
					imageURL = imageJO.str;
					// The link is set before the image loads, so it is in place when onSuccess
					// hands this object on.
					URL = urlPackJo.GetField("url").str;

					// The loaded image is also cached, which isReadyToDisplay checks.
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (texture, sender) =>
					{
						// Only replies for this instance are handled, as the cache serves several
						// requesters.
						if (sender == this)
						{
							singlePackTexture = texture;
							if (onSuccess != null)
								onSuccess((URLPromotionData)sender, placement);
						}
					},
					sender =>
					{
						if (sender == this)
						{
							LogManager.sharedManager.LogError("Could not load url promotion image");
							if (onFailure != null)
								onFailure();
						}
					});
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Shows if data loaded and images are correctly setted
		/// </summary>
		/// 
		public bool isReadyToDisplay
		{
			get
			{
				// Needs an image address and either a cached image or a kept texture; false until
				// loadData has succeeded.
				bool readyToDisplay = ( (imageURL != null) && (CachingManager.instance.hasImageInCache(imageURL) || (singlePackTexture != null)));

				return readyToDisplay;
			}
		}


		/// <summary>
		/// Returns promotion type string
		/// </summary>
		public string promotionType
		{
			get { return "url_promotion"; }
		}


		/// <summary>
		/// Loading prefab name
		/// </summary>
		public string prefabName
		{
			get { return m_prefabName; }
		}


		public string promotionName
		{
			get { return m_promotionName; }
		}

		public string[] visualIndicationTags
		{
			// A new empty array on each read; no visual indication tags apply.
			get { return new string[] { }; }
		}

		#endregion


	}
}
