/*
 * Shows an image-only information promotion whose main button, close button and close collider all
 * just close the Screen. Awake wires the main button and reports an open event, while Construct
 * sets the background and places the close button near the image's corner.
 */
using UnityEngine;

namespace MelriRia
{
	public class InformationPromotionScreen : MonoBehaviour, IPromotionScreen
	{
		public GameObject closeButtonObject;
		public GameObject closeColliderObject;

		public GameObject backgroundObject;
		public tk2dUIItem button;

		Screen myScreen;

		string url;

		void Awake()
		{
			button.OnClick += Button_OnClick;
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INFORMATION_PROMOTION_OPENED_EVENT_CLICKED");
			myScreen = GetComponent<Screen>();
		}

		void Button_OnClick()
		{
			Close();
		}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			SpriteRenderer spriteRenderer = backgroundObject.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));

			// Adds half the texture size in pixels, using integer division, to the sprite's local
			// position. An 800x600 image at the origin gives (400,300), so the close button sits
			// at (360,260,-5).
			Vector3 centralPosition = spriteRenderer.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3(centralPosition.x - 40, centralPosition.y - 40, -5);

			tk2dUIItem closeButtonItem = closeButtonObject.GetComponent<tk2dUIItem>();
			// Handlers are added on each Construct call, so calling it twice subscribes each
			// button twice.
			closeButtonItem.OnClick += delegate
			{
				Close();
			};
			tk2dUIItem closeColiderItem = closeColliderObject.GetComponent<tk2dUIItem>();
			closeColiderItem.OnClick += delegate
			{
				Close();
			};

			AnalyticsManager.sharedManager().reportEventWithStandardParameters("INFORMATION_PROMOTION_OPENED_EVENT_TAG");
		}

		public void Close()
		{
			myScreen.Close();

		}
	}
}
