/*
 * Shows a promotion for one coin pack that the player buys with a single button. It can also show
 * a countdown to the deal's end and a count of packs left. Construct reads SinglePackDealData and
 * starts a per-second timer when the countdown is shown. It then lays out the close and buy
 * buttons from the background texture's size and reports that the promotion was shown. A purchase
 * callback closes the screen and passes the pack, receipt and sale ID to onPurchase. The close
 * button, the close collider and the back button each close the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SinglePackScreen : MonoBehaviour, IBackButtonListener, IPromotionScreen
	{
		private Screen myScreen;

		public GameObject backgroundObject;
		public tk2dUIItem button;

		public GameObject closeButtonObject;

		public GameObject closeColliderObject;

		public TMPro.TextMeshPro timeLeftForPackText;
		public TMPro.TextMeshPro numberOfPacksLeftText;
		public TMPro.TextMeshPro coinsNumberText;
		public TMPro.TextMeshPro coinsPriceText;

		public Action<CoinPackData, string, string> onPurchase;

		private Timer endDateTimer;

		private CoinPackData coinPack;
		private string saleId;
		private double timeLeftForPack;
		private int numberOfPacksLeft;
		private bool displayEndDate;
		private bool displayNumberOfPacksLeft;

		private bool displayCoinNumberText = true;

		public void onBackButtonPress()
		{
			Close();		
		}

		void Start()
		{
			myScreen = GetComponent<Screen>();
			button.OnClick += OnBuy;
		}

		public struct TimeFormat
		{
			public int hours;
			public int minutes;
			public int seconds;
		}

		/// <summary>
		/// Splits seconds into whole hours, minutes and seconds, with hours not capped at 24. For
		/// example, 3725 s gives 1 hour with 125 s left over, which makes 2 minutes and 5 seconds;
		/// 90000 s gives 25 hours.
		/// </summary>
		public TimeFormat getTimeLeft(float timeLeftInSeconds)
		{
			return new TimeFormat()
			{
				hours = (int) timeLeftInSeconds / 3600,
				minutes = (int) (timeLeftInSeconds % 3600) / 60,
				seconds = (int) (timeLeftInSeconds % 3600) % 60
			};
		}

		void updateTime(Timer timer)
		{
			float timeLeft = timer.leftTime;

			// Clamps a timer that has run past zero so the label reads 00:00:00 instead of
			// negative parts.
			if(timeLeft < 0)
			{
				timeLeft = 0;
			}

			TimeFormat time = getTimeLeft(timeLeft);
			// D2 pads each part to two digits, e.g. 01:02:05.
			string timeText = time.hours.ToString("D2") + ":"
							+ time.minutes.ToString("D2") + ":"
							+ time.seconds.ToString("D2");

			timeLeftForPackText.text = timeText;
		}

		void endPackDateTimeReached(Timer timer)
		{
			timeLeftForPackText.gameObject.SetActive(false);
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			SinglePackDealData promotionData1 = promotionData as SinglePackDealData;

			coinPack = promotionData1.coinPack;
			saleId = promotionData1.saleId;
			displayCoinNumberText = promotionData1.DisplayCoinsNumber;

			timeLeftForPack = promotionData1.TimeLeftForPack;
			// Negative remaining time is clamped so the timer starts at zero.
			if(timeLeftForPack < 0)
			{
				timeLeftForPack = 0;
			}
			numberOfPacksLeft = promotionData1.NumberOfPacksLeft;
			
			displayEndDate = promotionData1.DisplayTimeLeftForPack;
			displayNumberOfPacksLeft = promotionData1.DisplayNumberOfPacksLeft;


			if(displayEndDate)
			{
				timeLeftForPackText.gameObject.SetActive(true);

				endDateTimer = Timer.Create(this);
				endDateTimer.StartTimer((float) timeLeftForPack);

				// Called once directly so the label is filled before the first per-second update.
				updateTime(endDateTimer);
				endDateTimer.OnSecondUpdate = updateTime;
				endDateTimer.OnFinish = endPackDateTimeReached;
			}

			if(displayNumberOfPacksLeft)
			{
				numberOfPacksLeftText.text = numberOfPacksLeft.ToString();
				numberOfPacksLeftText.gameObject.SetActive(true);
			}

			SpriteRenderer background = backgroundObject.GetComponent<SpriteRenderer>();

			background.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));

			// Texture sizes are ints, so the halves use integer division. For an 800x600 texture,
			// the top-right corner is 400,300 from the background's local position, and the close
			// button sits 40 units in from it, at 360,260, with z of -5.
			Vector3 spriteRendererPosition = background.transform.localPosition + new Vector3(background.sprite.texture.width / 2, background.sprite.texture.height / 2);
			closeButtonObject.transform.localPosition = new Vector3(spriteRendererPosition.x - 40, spriteRendererPosition.y - 40 , -5);
			tk2dUIItem closeButtonUI = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButtonUI.OnClick += () =>
			{
				Close();
			};

			if(!promotionData1.showCloseButton)
			{
				closeButtonObject.SetActive(false);
			}

			tk2dUIItem closeColliderUI = closeColliderObject.GetComponent<tk2dUIItem>();
			closeColliderUI.OnClick += () =>
			{
				Close();
			};

			// Places the buy button over the bottom sixth of the background. For a texture 600
			// high, downPosition is 300 below the centre and moveUp is 600/6*0.5 = 50, so the
			// button is centred 250 below. Its collider spans the full width and is 100 high.
			Vector3 downPosition = background.transform.position - new Vector3(0, background.sprite.texture.height * (1f / 2));
			Vector3 moveUp = new Vector3(0, background.sprite.texture.height / 6 * 0.5f);
			button.gameObject.transform.position = downPosition + moveUp;
			button.gameObject.GetComponent<BoxCollider>().size = new Vector3(background.sprite.texture.width, background.sprite.texture.height / 6, 0.01f);

			// If the coin text is missing but display is on, neither label is filled. When display
			// is off, whichever labels exist are hidden.
			if(coinsNumberText != null && displayCoinNumberText)
			{
				coinsNumberText.text = Tools.getNumericFormatString(coinPack.coins);
				coinsPriceText.text = Tools.getPriceString(coinPack.dollars);
			}
			else if(!displayCoinNumberText)
			{
				if(coinsNumberText != null)
				{
					coinsNumberText.gameObject.SetActive(false);
				}
				if(coinsPriceText != null)
				{
					coinsPriceText.gameObject.SetActive(false);
				}
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>{{"salid", saleId}};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_PROMOTION_SHOWN", parameters);
		}

		void OnBuy()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>{{"salid", saleId}};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_PROMOTION_CLICKED", parameters);

			// Analytics record the click before the purchase; only the purchase callback closes
			// the screen and fires onPurchase.
			BillingManager.sharedManager().Buy(coinPack.coinPackTag, delegate(PurchasableItem purchasedItem, string reciept)
			{
				Close();
				onPurchase(coinPack, reciept, saleId);
			});
		}

		public void Close()
		{
			myScreen.Close();
		}

	}
}
