/*
 * Shows a video promotion with a background image and an optional coin or gem reward label, and
 * passes button taps on to whoever set onClick. Construct must run before Start, because Start
 * reads the promotion data and the rewards that Construct copies in. Awake hides both reward
 * labels and both sprites first, so that at most one reward ends up visible. The shown and clicked
 * events are sent to analytics with a per-instance id, and Close shuts the screen and clears the
 * promotion's pending data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class VideoPromoScreen : MonoBehaviour, IPromotionScreen
	{
		private Player m_Player;

		private Screen m_Screen;

		private VideoPromoData m_Data;

		/// <summary>
		/// Called on a tap with this screen and the coin and gem rewards. It is invoked without a
		/// null check, so it must be assigned before the button can be pressed.
		/// </summary>
		public Action<VideoPromoScreen, long, int> onClick;

		[SerializeField]
		private SpriteRenderer m_PromoImageRenderer;

		[SerializeField]
		private tk2dUIItem m_VideoBtn;

		[SerializeField]
		private GameObject m_CoinsTextObject;

		private ITextComponent m_CoinsText;

		[SerializeField]
		private GameObject m_CoinsSprite;

		[SerializeField]
		private GameObject m_GemsTextObject;

		private ITextComponent m_GemsText;

		[SerializeField]
		private GameObject m_GemsSprite;

		/// <summary>
		/// Awake replaces this with a new GUID string, which is sent as instance_id with every
		/// analytics event from this screen.
		/// </summary>
		private string m_InstanceId = "N/A";

		private long m_CoinReward;

		private int m_GemReward;

		private void Awake()
		{
			m_Screen = GetComponent<Screen>();
			m_VideoBtn.OnClick += onVideoClick;
			m_CoinsText = m_CoinsTextObject.GetComponent<ITextComponent>();
			m_GemsText = m_GemsTextObject.GetComponent<ITextComponent>();
			m_GemsTextObject.SetActive(false);
			m_CoinsTextObject.SetActive(false);
			m_GemsSprite.SetActive(false);
			m_CoinsSprite.SetActive(false);
			m_InstanceId = Guid.NewGuid().ToString();
		}

		private void Start()
		{
			reportEvent(Reporter.VIDEO_PROMO_ACTION_SHOWN);
			// With dynamic text off, the labels and sprites stay hidden as Awake left them.
			if (!m_Data.UseDynamicText)
			{
				return;
			}
			// A zero coin reward selects the gem label. For example, coins 0 and gems 25 shows 25
			// with the gem sprite, while any nonzero coin amount shows coins and ignores gems.
			if (m_CoinReward == 0)
			{
				m_GemsTextObject.SetActive(true);
				m_GemsText.text = Tools.getNumericFormatString(m_GemReward);
				m_GemsSprite.SetActive(true);
				m_CoinsTextObject.SetActive(false);
			}
			else
			{
				m_CoinsTextObject.SetActive(true);
				m_CoinsText.text = Tools.getNumericFormatString(m_CoinReward);
				m_CoinsSprite.SetActive(true);
				m_GemsTextObject.SetActive(false);
			}
		}

		private void onVideoClick()
		{
			reportEvent(Reporter.VIDEO_PROMO_ACTION_CLICKED);
			onClick(this, m_CoinReward, m_GemReward);
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player)
		{
			m_Player = player;
			m_Data = (promotionData as VideoPromoData);
			m_CoinReward = m_Data.CoinsReward;
			m_GemReward = m_Data.GemsReward;
			// Wraps the whole texture in a sprite pivoted at its centre at 1 pixel per unit, so a
			// 1024x512 texture spans 1024 by 512 units before any scaling.
			m_PromoImageRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0f, 0f, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f), 1f, 0u, SpriteMeshType.FullRect);
		}

		public void Close()
		{
			m_Screen.Close();
			// The pending data is cleared after the close is requested.
			m_Data.ResetPendingData();
		}

		private void reportEvent(string action)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(action, new Dictionary<string, string>
			{
				{
					"saleid",
					m_Data.SaleId
				},
				{
					"placement",
					m_Data.Placement
				},
				{
					"type",
					m_Data.promotionType
				},
				{
					"instance_id",
					m_InstanceId
				}
			});
		}
	}
}
