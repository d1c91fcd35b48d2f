/*
 * Builds a news-stand promotion that, when tapped, asks the lobby GUI to open a slot machine named
 * by server data and sends an analytics event. loadData reads the image URL, promo id and machine
 * name from a JSON entry. loadPromotionTexture then fetches the image and keeps it, and
 * isReadyToDisplay checks for it. After SetItem binds the on-screen item, GUI download progress
 * for that machine adds a download overlay to the item and locks swiping until the completion
 * event. The constructor subscribes to the GUI download events, and OnDestroy releases them.
 */
namespace MelriRia
{
	public class PNSOpenMachinePromotion : IPNSPromotionData
	{
		private PandaSlotsLobbyGUI gui;
		private SwipeAnimationComponent animationComponent;
		private PandaNewsStandItem myItem;
		private UnityEngine.GameObject downloadLayerPrefab;
		/// <summary>
		/// Created on the first positive progress report for machineToLoad and null until then;
		/// both download handlers act only once it exists.
		/// </summary>
		private PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;

		public UnityEngine.Texture2D texture { get; set; }

		public string imgurl { get; set; }

		public System.Action onClick { get; set; }

		public string promoID
		{
			get { return m_PromoId; }
		}
		/// <summary>
		/// Stays "N/A" when the JSON has no string promoid, so analytics still gets a value.
		/// </summary>
		private string m_PromoId = "N/A";

		/// <summary>
		/// Set only by loadData from the "machine" field; download events are matched to this
		/// promotion by name equality with it.
		/// </summary>
		public string machineToLoad { get; private set; }

		public PNSOpenMachinePromotion(PandaSlotsLobbyGUI gui, SwipeAnimationComponent animationComponent, UnityEngine.GameObject downloadLayerPrefab)
		{
			this.gui = gui;
			this.animationComponent = animationComponent;
			// The default click action opens machineToLoad; the public setter lets callers replace
			// it.
			this.onClick = OnPromotionItemClick;

			// From here on the GUI holds a reference to this promotion until OnDestroy
			// unsubscribes.
			gui.OnDownloadProgressChange += Gui_OnProgressChange;
			gui.OnDownloadComplete += Gui_OnDownloadComplete;

			this.downloadLayerPrefab = downloadLayerPrefab;
		}

		public void SetItem(UnityEngine.GameObject item)
		{
			myItem = item.GetComponent<PandaNewsStandItem>();
		}

		void Gui_OnDownloadComplete (string machineName, bool isDownloadComplete)
		{
			// Acts only if an overlay was created by an earlier positive progress report for this
			// machine; isDownloadComplete is not read, so the overlay finishes either way.
			if (machineName == machineToLoad && stageDownloadLayer != null)
			{
				stageDownloadLayer.FinishDownloadSequence();

				// Clears the swipe lock that the progress handler sets, so the carousel can move
				// again.
				myItem.lockOnSwipe = false;
			}
		}

		void Gui_OnProgressChange (string machineName, float progress)
		{
			if (machineName == machineToLoad)
			{
				// The overlay is made once, on the first progress above zero, and only after
				// SetItem has set myItem; a report of 0 creates nothing.
				if (stageDownloadLayer == null && myItem != null && 0 < progress)
				{
					// opening
					UnityEngine.GameObject downloadLayer = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(downloadLayerPrefab);
					// Parenting to the item makes the overlay move with it as the carousel swipes.
					downloadLayer.transform.parent = myItem.transform;

					// Centred on the item in x and y and offset 1.01 units along negative z.
					downloadLayer.transform.localPosition = UnityEngine.Vector3.zero + new UnityEngine.Vector3(0f, 0f, -1.01f);
					stageDownloadLayer = downloadLayer.GetComponent<PandaSlotsLobbyStageDownloadLayer>();
				}

				if (stageDownloadLayer != null)
				{
					// Swiping stays locked for every progress report until the completion handler
					// clears it.
					myItem.lockOnSwipe = true;
					stageDownloadLayer.SetProgress(progress);
				}
			}
		}

		private void OnPromotionItemClick()
		{
			gui.OnMachinePress(machineToLoad);
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(
				"PNS_ACTION",
				new System.Collections.Generic.Dictionary<string, string>()
				{
					{ "saleid", m_PromoId },
					{ "type", promotionType },
					{ "stage_entered", machineToLoad }
				});
		}

		/// <summary>
		/// Reuses a texture that is already held; otherwise it loads through CachingManager and
		/// stores the result for later calls. With no imgurl, no callback runs and only an error is
		/// logged.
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
						(sender) => {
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
		/// imgurl, promoid and machine must each be string fields. A missing field clears isOK, but
		/// the others are still read, and the outcome is only written to the log.
		/// </summary>
		public void loadData(JSONObject data, string placement, System.Action<IPromotionData, string> onSuccess, System.Action onFailure)
		{
			bool isOK = true;
			if (!!data)
			{
				if(data.hasFieldOfType("imgurl", JSONObject.Type.STRING))
				{
					imgurl = data.GetField("imgurl").str;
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

				if (data.hasFieldOfType("machine", JSONObject.Type.STRING))
				{
					machineToLoad = data.GetField("machine").str;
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
				// Either condition is enough, so an image already in the cache counts as ready
				// even while texture is still null.
				bool ready = imgurl != null && (CachingManager.instance.hasImageInCache(imgurl) || texture != null);
				return ready;
			}
		}

		public string promotionType
		{
			get { return "pns_open_machine"; }
		}

		public string prefabName
		{
			get { return null; }
		}

		public string promotionName
		{
			get { return "Panda News Stand Open Machine Promotion"; }
		}

		public string[] visualIndicationTags
		{
			get { return null; }
		}

		public void OnDestroy()
		{
			// Unhooks the handlers added in the constructor; without this the GUI keeps calling
			// into this object.
			gui.OnDownloadProgressChange -= Gui_OnProgressChange;
			gui.OnDownloadComplete -= Gui_OnDownloadComplete;
		}
	}
}
