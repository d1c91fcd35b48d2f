/*
 * Shows a URL promotion image. Tapping the main button passes the promotion's URL to onPress and
 * closes; the close button and close collider only close. Construct reads the URL, sets the
 * background and places the close button near the image's corner, so it must run before the main
 * button is tapped.
 */
using System;
using UnityEngine;

namespace MelriRia
{

	public class URLPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		public Action<string> onPress;
		public GameObject closeButtonObject;
		public GameObject closeColliderObject;

		public GameObject backgroundObject;
		public tk2dUIItem button;

		Screen myScreen;

		string url;

		void Awake()
		{
			button.OnClick += Button_OnClick;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("URL_PROMOTION_OPENED_EVENT_CLICKED");
			myScreen = GetComponent<Screen>();
		}

		void Button_OnClick()
		{
			// onPress has no null check, so the owner must assign it before any tap.
			onPress(url);
			Close();
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			// Any other promotion type yields null here, and the URL read throws.
			URLPromotionData urlPromotionData = promotionData as URLPromotionData;
			url = urlPromotionData.URL;

			SpriteRenderer spriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));

			// Half the pixel size, using integer division: with the sprite at the origin, a
			// 1024x768 image gives (512,384), which puts the close button at (472,344,-5).
			Vector3 centralPosition = spriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3(centralPosition.x - 40, centralPosition.y - 40, -5);

			tk2dUIItem closeButtonItem = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButtonItem.OnClick += delegate
			{
				Close();
			};
			tk2dUIItem closeColiderItem = closeColliderObject.GetComponent<tk2dUIItem>();
			closeColiderItem.OnClick += delegate
			{
				Close();
			};

			AnalyticsManager.sharedManager().reportEventWithStandardParameters("URL_PROMOTION_OPENED_EVENT_TAG");
		}

		public void Close()
		{
			myScreen.Close();

		}
	}
}
