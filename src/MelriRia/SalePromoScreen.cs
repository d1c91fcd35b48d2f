/*
 * Shows a sale promotion image with buy and close buttons and hands both choices to its owner
 * through onSalePromoBuy and onSalePromoClosed. loadImage must be given the texture, which this
 * screen destroys once the close animation finishes. Start moves the close button near the
 * screen's top-right corner. For two app ids, loadImage scales the background to cover the screen.
 * Back button presses take the same path as the close button.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SalePromoScreen : MonoBehaviour, IBackButtonListener
	{
		public delegate void OnSalePromoBuy(SalePromoScreen salePromoScreen);

		public delegate void OnSalePromoClosed();

		public OnSalePromoBuy onSalePromoBuy;
		public OnSalePromoClosed onSalePromoClosed;
		public tk2dUIItem closeButton;
		public tk2dUIItem buyButton;

		Screen screen;

		Action onCloseAction;

		public GameObject backgroundSprite;
		private Texture2D _texture;

		public void onBackButtonPress()
		{
			onClose();
		}

		// Use this for initialization
		void Start()
		{
			screen = GetComponent<Screen>();

			buyButton.OnClickUIItem += onBuy;
			closeButton.OnClick += onClose;

			{
				// Two passes pin the close button in screen pixels: first x moves to width/1.05
				// keeping y, then y moves to height/1.09 from the updated position. On a 1920x1080
				// display this gives about (1829, 991).
				Vector3 closeButtonLocationInWorldPoint = Camera.main.WorldToScreenPoint(closeButton.transform.position);
				Vector3 screenLocation = new Vector3(UnityEngine.Screen.width / 1.05f, closeButtonLocationInWorldPoint.y, closeButtonLocationInWorldPoint.z);
				closeButton.transform.position = Camera.main.ScreenToWorldPoint(screenLocation);

                closeButtonLocationInWorldPoint = Camera.main.WorldToScreenPoint(closeButton.transform.position);
				screenLocation = new Vector3(closeButtonLocationInWorldPoint.x, UnityEngine.Screen.height / 1.09f, closeButtonLocationInWorldPoint.z);
				closeButton.transform.position = Camera.main.ScreenToWorldPoint(screenLocation);
			}

		}

		void OnDestroy()
		{
			onSalePromoClosed = null;
			onSalePromoBuy = null;

			backgroundSprite = null;

			closeButton = null;
			buyButton = null;
		}

		void onBuy(tk2dUIItem sender)
		{

			//Pending Purchases:
			//user clicked Buy - complicated flow based on purchase status. next, user has the chance to click Close BEFORE the purchase is initiated
			//Because of this in some cases closeButton should be disable
			//if store will be displayed - disable closeButton

			if (CoinStoreManager.instance.canStoreBeDsiplayed)
			{
				// When the store will open, both buttons are disabled so the user can't close the
				// promo before the purchase starts; otherwise they stay active.
				closeButton.enabled = false;
				buyButton.enabled = false;
			}

			// Called without a null check, so the owner must set onSalePromoBuy before any tap.
			onSalePromoBuy(this);

		}

		public void onClose()
		{
			// Disabling both buttons blocks repeat taps while the close animation runs.
			closeButton.enabled = false;
			buyButton.enabled = false;

			// The texture is destroyed only after the close animation, so the sprite keeps it
			// while sliding out.
			screen.Close(delegate
			{
				Destroy(_texture);
			});

			// The owner is told at once rather than after the animation, and this delegate must
			// also be set.
			onSalePromoClosed();
		}

		public void loadImage(Texture2D texture)
		{
			_texture = texture;
			var backgroundRenderer = backgroundSprite.GetComponent<SpriteRenderer>();
			backgroundRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			if (GameConfig.data.APP_ID == "casinoslots" || GameConfig.data.APP_ID == "egyptslots") //These apps should fill the screen
			{
				ResizeSpriteToFillScreen(backgroundSprite, Camera.main, 1, 1);
			}
		}

		void ResizeSpriteToFillScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
		{
			ResizeSpriteToFitScreen(theSprite, theCamera, fitToScreenWidth, fitToScreenHeight);
			// Fill first fits width and height separately, then uses the larger scale on both
			// axes, so the sprite covers the screen and is cropped on the other axis.
			float maxScale = Mathf.Max(theSprite.transform.localScale.x, theSprite.transform.localScale.y);
			theSprite.transform.localScale = new Vector2(maxScale, maxScale);
		}

		void ResizeSpriteToFitScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
		{
			SpriteRenderer spriteRenderer = theSprite.GetComponent<SpriteRenderer>();
			// Scale is reset to 1 so the bounds read next are the sprite's own size.
			theSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			float width = spriteRenderer.sprite.bounds.size.x;
			float height = spriteRenderer.sprite.bounds.size.y;

			var camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
			var cameraSize = camera.CameraSettings.orthographicPixelsPerMeter;
			float verticalAspect = 1.204f;
			// World height comes from the orthographic size, the 1.204 divisor and the tk2d pixels
			// per meter, and width follows the screen aspect. For example, size 384 and ppm 1 give
			// a height of about 637.9, and at 1920x1080 a width of about 1134.
			float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0) / verticalAspect / cameraSize;
			float worldScreenWidth = (worldScreenHeight / UnityEngine.Screen.height) * UnityEngine.Screen.width;

			if (fitToScreenWidth != 0)
			{
				// A fit value of 1 matches the screen exactly, 2 gives half; 0 leaves that axis at
				// 1.
				Vector2 resizeWidth = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
				theSprite.transform.localScale = resizeWidth;
			}

			if (fitToScreenHeight != 0)
			{
				Vector2 resizeHeight = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
				theSprite.transform.localScale = resizeHeight;
			}
		}
	}
}
