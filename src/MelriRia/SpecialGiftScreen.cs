/*
 * Shows a gift popup. Awake looks up the renderers, text components and screen once and hooks the
 * close button. Show then fills in the gift's two textures, its message and its formatted coin
 * count, and stores a callback. Clicking close closes the screen and then runs that callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// Unity adds a Screen when this component is added, so the GetComponent call in Awake can find
    /// one.
    /// </summary>
    [RequireComponent(typeof(Screen))]
    public class SpecialGiftScreen : MonoBehaviour
    {
        public GameObject background;
        private SpriteRenderer renderer;

        public GameObject coinGraphicsObject;
        private SpriteRenderer coinGraphicsRenderer;

        public GameObject closeButton;
        private Action onClose;

        private Screen screen;

        public GameObject messageTextObject;
        private ITextComponent messageText;

        public GameObject giftAmountTextObject;
        private ITextComponent giftAmountText;

        private void Awake()
        {
            tk2dUIItem item = closeButton.GetComponent<tk2dUIItem>();
            item.OnClick += HandleOnClick;

            renderer = background.GetComponent<SpriteRenderer>();
            coinGraphicsRenderer = coinGraphicsObject.GetComponent<SpriteRenderer>();

            screen = GetComponent<Screen>();

            // The non-generic lookup by interface type accepts any component that implements
            // ITextComponent; the cast is needed because it returns Component.
            messageText = (ITextComponent) messageTextObject.GetComponent(typeof(ITextComponent));

            giftAmountText = (ITextComponent) giftAmountTextObject.GetComponent(typeof(ITextComponent));
        }

        private void HandleOnClick()
        {
            // onClose is read when Close invokes the lambda, so a later Show that replaces the
            // callback wins; a null callback is skipped.
            screen.Close(() =>
            {
                if (onClose != null)
                {
                    onClose();
                }
            });
        }

        /// <summary>
        /// Must run after Awake, because it uses the renderers and text components that Awake
        /// looked up.
        /// </summary>
        public void Show(SpecialGift specialGift, Action onClose)
        {
            this.onClose = onClose;

            Texture2D texture = specialGift.singlePackTexture;
            // The sprite covers the whole texture with its pivot at the centre and 1 pixel per
            // unit, so a 512-pixel-wide texture spans 512 units before scaling.
            renderer.sprite = Sprite.Create(texture, 
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f),
                1.0f);

            Texture2D coinGraphicsTexture = specialGift.coinGraphicsTexture;
            coinGraphicsRenderer.sprite = Sprite.Create(coinGraphicsTexture, 
                new Rect(0, 0, coinGraphicsTexture.width, coinGraphicsTexture.height),
                new Vector2(0.5f, 0.5f),
                1.0f);

            messageText.text = specialGift.Message;
            giftAmountText.text = Tools.getNumericFormatString(specialGift.Coins);
        }
    }
}
