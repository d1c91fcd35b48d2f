using System;
using UnityEngine;

namespace MelriRia
{
	public class InformationPromotionData : IPromotionData
	{

		public string URL { get; private set; }
		public Texture2D singlePackTexture;

		private string imageURL;

		//information promotion data gets prefab from prefab store (it is not sale specific)
		private string m_prefabName = "InformationPromotionScreen";
		private string m_promotionName = "Information Promotion";
		#region Public methods

		/// <summary>
		/// Loads the promotion texture
		/// </summary>
		/// <param name="onLoad"></param>
		/// <param name="onLoadFailed"></param>
		public void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed)
		{
			// When not ready, neither callback is called and only an error is logged.
			if (isReadyToDisplay)
			{
				// A texture kept from loadData is handed back at once without touching the cache.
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

				LogManager.sharedManager.LogError("information promotion is not ready to display!!");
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
			// A null or missing data object leaves the promotion not ready and calls no callback.
			if (data)
			{
				bool isValid = false;
				// A missing or non-boolean "success" counts as invalid, and neither callback is
				// called.
				if (data.hasFieldOfType("success", JSONObject.Type.BOOL))
				{
					JSONObject isValidJO = data.GetField("success");
					isValid = isValidJO.b;
				}

				if (isValid && data.hasFieldOfType("image", JSONObject.Type.STRING))
				{
					JSONObject imageJO = data.GetField("image");
					imageURL = imageJO.str;

					// Loading also fills the cache, which isReadyToDisplay checks.
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL, this, (texture, sender) =>
					{
						// The cache can report for other requesters, so only replies for this
						// instance are handled.
						if (sender == this)
						{
							singlePackTexture = texture;
							if (onSuccess != null)
								onSuccess((InformationPromotionData)sender, placement);
						}
					},
					sender =>
					{
						if (sender == this)
						{
							LogManager.sharedManager.LogError("Could not load information promotion image");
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
				// Ready needs an image address plus either a cached image or a kept texture;
				// before loadData it is always false.
				bool readyToDisplay = ( (imageURL != null) && (CachingManager.instance.hasImageInCache(imageURL) || (singlePackTexture != null)));

				return readyToDisplay;
			}
		}


		/// <summary>
		/// Returns promotion type string
		/// </summary>
		public string promotionType
		{
			get { return "information_promotion"; }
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
			// A new empty array each time; this promotion shows no visual indication tags.
			get { return new string[] { }; }
		}

		#endregion


	}
}
