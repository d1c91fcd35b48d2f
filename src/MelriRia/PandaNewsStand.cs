/*
 * Builds the lobby's swipeable news-stand carousel from promotions sent by the server. Start shows
 * a default item, then requests getnewsstand.php and turns each entry's type into a promotion
 * object. Open-machine promotions whose stage is still locked are parked and checked every second
 * until the stage unlocks. A coroutine starts every texture load and waits until all promotions
 * report ready. It then builds one item per promotion with its click handler, swaps the carousel
 * content and makes that batch the active list. OnDestroy releases both active and parked
 * promotions.
 */
namespace MelriRia
{
	public class PandaNewsStand : UnityEngine.MonoBehaviour {
		public const string REPROT_ACTION = "PNS_ACTION";

		/// <summary>
		/// Values of each entry's "type" field; entries whose type has no case in the switch below
		/// are skipped.
		/// </summary>
		private const string NO_CTA = "NO_CTA";
		private const string OPEN_STORE = "OPEN_STORE";
		private const string UPDATE_VER = "UPDATE_VER";
		private const string SINGLE_OFFER = "SINGLE_OFFER";
		private const string OPEN_MACHINE = "OPEN_MACHINE";
		private const string OPEN_URL = "OPEN_URL";
		private const string TIMER = "TIMER";

		private SwipeAnimationComponent m_SwipeContent;
		/// <summary>
		/// Promotions currently shown; each completed loadTexturesAndSetContent replaces the whole
		/// list.
		/// </summary>
		private System.Collections.Generic.List<IPNSPromotionData> m_ActivePromos = new System.Collections.Generic.List<IPNSPromotionData>();
		/// <summary>
		/// Open-machine promotions whose stage was locked at load time; they are checked until
		/// unlocked and still released on destroy.
		/// </summary>
		private System.Collections.Generic.List<PNSOpenMachinePromotion> m_DisabledMachinePromos = new System.Collections.Generic.List<PNSOpenMachinePromotion>();
		private IPlayer m_Player;

		[UnityEngine.SerializeField]
		private PandaSlotsLobbyGUI m_Gui;
		[UnityEngine.SerializeField]
		private PandaNewsStandItem m_ItemPrefab;
		[UnityEngine.SerializeField]
		private UnityEngine.Sprite m_DefaultSprite;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject downloadLayerPrefab;

		/// <summary>
		/// The server request in Start is built from this player, so this needs to run before
		/// Start.
		/// </summary>
		public void Create(IPlayer player)
		{
			this.m_Player = player;
		}

		private void Awake()
		{
			m_SwipeContent = GetComponent<SwipeAnimationComponent>();
		}

		private void Start()
		{
			PandaNewsStandItem defaultItem = UnityEngine.Object.Instantiate<PandaNewsStandItem>(m_ItemPrefab);
			// Placeholder shown until the server promotions finish loading.
			defaultItem.sprite.sprite = m_DefaultSprite;

			m_SwipeContent.setContent(new UnityEngine.GameObject[] {defaultItem.gameObject});

			getDataFromServer();
		}

		/// <summary>
		/// Destroys the textures of whatever is currently in m_ActivePromos, so that list must be
		/// emptied of any promotion still to be shown first.
		/// </summary>
		private void releaseTextures()
		{
			foreach(IPNSPromotionData prom in m_ActivePromos)
			{
				UnityEngine.Object.Destroy(prom.texture);
			}
		}

		private void getDataFromServer()
		{
			// The response must hold a "data" array whose elements each carry a "type" field;
			// other elements are skipped.
			ServerRequest request = Reporter.getStandardServerRequest(m_Player);

			request.sendRequest("getnewsstand.php", (ServerResponse www) =>
			{
				LogManager.sharedManager.Log("getnewsstand:" + www.text);

				JSONObject rawData = new JSONObject(www.text);
				if (!!rawData && rawData.HasField("data"))
				{
					System.Collections.Generic.List<IPNSPromotionData> newPromos = new System.Collections.Generic.List<IPNSPromotionData>();

					JSONObject promoDatas = rawData.GetField("data");
					for (int i = 0; i < promoDatas.Count; ++i)
					{
						if (promoDatas[i].HasField("type"))
						{
							switch (promoDatas[i].GetField("type").str)
							{
								case NO_CTA:
									IPNSPromotionData promo = new PNSNoCTAPromotion();
									promo.loadData(promoDatas[i], NO_CTA, null, null);
									newPromos.Add(promo);
									break;
								case OPEN_STORE:
									promo = new PNSOpenStorePromotion(m_Gui);
									promo.loadData(promoDatas[i], OPEN_STORE, null, null);
									newPromos.Add(promo);
									break;
								case OPEN_URL:
									promo = new PNSURLPromotion();
									promo.loadData(promoDatas[i], OPEN_URL, null, null);
									newPromos.Add(promo);
									break;
								case OPEN_MACHINE:
									// Built even when locked, so it already listens to GUI
									// download events while parked.
									PNSOpenMachinePromotion open_machine_promotion = new PNSOpenMachinePromotion(m_Gui, m_SwipeContent, downloadLayerPrefab);
									promo = open_machine_promotion;
									promo.loadData(promoDatas[i], OPEN_MACHINE, null, null);
									// The lock check reads the machine name that loadData has just
									// parsed, so loadData has to come first.
									if (!m_Gui.isStageLocked(open_machine_promotion.machineToLoad))
									{
										newPromos.Add(promo);
									}
									else
									{
										m_DisabledMachinePromos.Add(open_machine_promotion);
									}
									break;
							}
						}
					}

					if (newPromos.Count > 0)
					{
						// The response can arrive after this component is destroyed; Unity's
						// overloaded null check then skips the coroutine and releases the new
						// promotions' GUI subscriptions instead.
						if (this != null)
						{
							StartCoroutine(loadTexturesAndSetContent(newPromos.ToArray()));
						}
						else
						{
							foreach (IPNSPromotionData promotion in newPromos)
							{
								promotion.OnDestroy();
							}
						}
					}


					// The same destroyed check applies; polling starts only when at least one
					// promotion was parked.
					if (m_DisabledMachinePromos.Count > 0 && this != null)
					{
						StartCoroutine(CheckIfShouldActiveMachinePromotionCoroutine());
					}
				}
			});
		}
			
		/// <summary>
		/// Once a second, moves newly unlocked machine promotions into a batch with the current
		/// active ones and reloads the carousel. Example: 2 active and 1 unlocked make a 3-item
		/// batch; if loading fails, the first 2 are restored and the 1 is parked again. The loop
		/// ends when nothing is parked.
		/// </summary>
		private System.Collections.IEnumerator CheckIfShouldActiveMachinePromotionCoroutine()
		{
			System.Collections.Generic.List<PNSOpenMachinePromotion> newActivePromos = new System.Collections.Generic.List<PNSOpenMachinePromotion>();

			UnityEngine.WaitForSeconds waitForSeconds = new UnityEngine.WaitForSeconds(1.0f);

			while (m_DisabledMachinePromos.Count > 0)
			{
				foreach (PNSOpenMachinePromotion openMachinePromo in m_DisabledMachinePromos)
				{
					if (!m_Gui.isStageLocked(openMachinePromo.machineToLoad))
					{
						newActivePromos.Add(openMachinePromo);
					}
				}

				if (newActivePromos.Count > 0)
				{
					System.Collections.Generic.List<IPNSPromotionData> promosToDisplay = new System.Collections.Generic.List<IPNSPromotionData>(m_ActivePromos);
					// Marks where the carried-over promotions end in promosToDisplay, for the
					// restore after a failed load.
					int previousActiveCount = m_ActivePromos.Count;
					// Cleared before loading so that the loader's releaseTextures does not destroy
					// textures of promotions carried into the new batch.
					m_ActivePromos.Clear();

					foreach (PNSOpenMachinePromotion promo in newActivePromos)
					{
						promosToDisplay.Add(promo);
						m_DisabledMachinePromos.Remove(promo);
					}

					// Waits for the whole load; on success the loader has filled m_ActivePromos
					// with the batch.
					yield return StartCoroutine(loadTexturesAndSetContent(promosToDisplay.ToArray()));

					// A failed batch leaves the active list empty; restore it and park the
					// unlocked promotions again so they are retried and still cleaned up.
					if (m_ActivePromos.Count == 0)
					{
						m_ActivePromos.AddRange(promosToDisplay.GetRange(0, previousActiveCount));
						m_DisabledMachinePromos.AddRange(newActivePromos);
					}

					newActivePromos.Clear();
				}

				yield return waitForSeconds;
			}
		}

		/// <summary>
		/// Starts all texture loads at once. Any failure sets stopLoading, and the coroutine then
		/// exits without touching the carousel or the active list.
		/// </summary>
		private System.Collections.IEnumerator loadTexturesAndSetContent(IPNSPromotionData[] promos)
		{
			bool stopLoading = false;
			for (int i = 0; i < promos.Length; ++i)
			{
				promos[i].loadPromotionTexture((_tex)=>{}, ()=>{stopLoading = true;});
			}


			// stopLoading is checked before each one-frame wait, so a failure ends the wait even
			// while other promotions are still not ready.
			bool wait = false;
			do
			{
				if(stopLoading)
				{
					yield break;
				}

				yield return null;
				wait = false;
				for (int i = 0; i < promos.Length; ++i)
				{
					if(!promos[i].isReadyToDisplay)
					{
						wait = true;
					}
				}
			}while(wait);


			UnityEngine.GameObject[] items = new UnityEngine.GameObject[promos.Length];

			for (int i = 0; i < promos.Length; ++i)
			{
				PandaNewsStandItem promoObject = UnityEngine.Object.Instantiate<PandaNewsStandItem>(m_ItemPrefab);
				UnityEngine.Texture2D tex = promos[i].texture;
				// The sprite covers the whole texture with a centred pivot at 1 pixel per unit, so
				// a 256-pixel-wide texture spans 256 world units.
				promoObject.sprite.sprite =  UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0,0,tex.width,tex.height), new UnityEngine.Vector2(0.5f, 0.5f), 1f);
				// Adds the click handler per item; SetItem then lets open-machine promotions
				// attach their download overlay to this item.
				promoObject.GetComponent<tk2dUIItem>().OnClick += promos[i].onClick;
				promos[i].SetItem(promoObject.gameObject);
				items[i] = promoObject.gameObject;
			}

			// Old items are cleared and the new ones shown; then the old list's textures are
			// destroyed and the list is replaced.
			m_SwipeContent.clearContent();
			m_SwipeContent.setContent(items);
			releaseTextures();
			m_ActivePromos.Clear();
			m_ActivePromos.AddRange(promos);

			sendPromotionsLoadedEvent(m_ActivePromos);
		}

		/// <summary>
		/// Both lists are released so that every open-machine promotion, parked or active, drops
		/// its GUI event handlers.
		/// </summary>
		void OnDestroy()
		{
			foreach (IPNSPromotionData promotion in m_ActivePromos)
			{
				promotion.OnDestroy();
			}

			foreach (PNSOpenMachinePromotion promotion in m_DisabledMachinePromos)
			{
				promotion.OnDestroy();
			}

			releaseTextures();
		}

		/// <summary>
		/// Each entry becomes {url: ..., type: ..., promo_id: ...}, with the values inserted as
		/// they are, and the entries are joined with commas into one analytics field.
		/// </summary>
		private void sendPromotionsLoadedEvent(System.Collections.Generic.List<IPNSPromotionData> m_ActivePromos)
		{
			string[] promotions = new string[m_ActivePromos.Count];

			for (int i = 0; i < m_ActivePromos.Count; ++i)
			{
				promotions[i] = "{url: " + m_ActivePromos[i].imgurl + ", type: " + m_ActivePromos[i].promotionType + ", promo_id: " + m_ActivePromos[i].promoID + "}";
			}

			string promotionList = string.Join(",", promotions);


			AnalyticsManager.sharedManager().reportEventWithStandardParameters(
				"NS_LOADED",
				new System.Collections.Generic.Dictionary<string, string>()
				{
					{ "promotions", promotionList }
				});
		}
	}
}
