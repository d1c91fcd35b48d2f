/*
 * Drives a side tab that slides a single coin-pack offer in and out from the right edge of the
 * screen. Awake places the graphics so a strip of the tab shows, and records that resting
 * position. The public Construct sets the sprite and sale id, then the private Construct wires the
 * tab and offer buttons and works out how far to slide. Tapping the tab toggles between the
 * resting and slid-out positions with tweens. While the tab is out, the offer button starts a
 * BillingManager purchase whose result goes to onPurchase, and Enable and Disable gate both
 * buttons through isActive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SlidingOffer : MonoBehaviour, IPromotionScreen
    {
        public GameObject sliderButton;
        public GameObject OfferButton;
        public GameObject sliderGraphics;
        /// <summary>
        /// Receives the pack, the receipt and the sale id after a purchase; if unset, offer clicks
        /// do nothing.
        /// </summary>
        public Action<CoinPackData, string, string> onPurchase;

        /// <summary>
        /// Leftward shift from the viewport's right edge, in the world units returned by
        /// ViewportToWorldPoint, that keeps part of the tab visible at rest.
        /// </summary>
        private float sizeOfTabPixels = 50f;
        /// <summary>
        /// Added to the sprite width, so the slide is 60 units shorter than the sprite is wide.
        /// </summary>
        private float slideOutOffset = -60f;
        private bool isActive = true;

        private ISlidingOfferVisualController visualController;
        private SpriteRenderer sliderGraphicsRender;

        /// <summary>
        /// Slide distance, set only when sliderGraphics exists; while it is zero, SlideOut tweens
        /// to the resting position.
        /// </summary>
        private float xPositionMovement = 0;
        private bool isSliderOut = false;
        private CoinPackData currentCoinPack;
        private BoxCollider boxCollider;
        private Screen myScreen;
        private tk2dUIItem screenButton;
        private Vector3 startingPosition;
        /// <summary>
        /// Sent as salid in analytics; stays "N/A" until Construct sets it.
        /// </summary>
        private string saleId = "N/A";
        private IPlayer player;

        // Use this for initialization
        private void Awake()
        {
            // Viewport point (1, 0.5) is the right edge at mid-height; only its x is kept, and y
            // and z come from this object.
            Vector3 startingPositionWithoutY = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
            startingPositionWithoutY = new Vector3(startingPositionWithoutY.x, transform.position.y, transform.position.z);
            startingPositionWithoutY += new Vector3(-sizeOfTabPixels, 0, 0); // Quick and dirty way to have something show on screen from the beggining
            sliderGraphics.transform.position = startingPositionWithoutY;
            // Recorded in local space because Slide tweens localPosition.
            startingPosition = sliderGraphics.transform.localPosition;
            boxCollider = GetComponent<BoxCollider>();
            screenButton = GetComponent<tk2dUIItem>();            
            visualController = GetComponent<ISlidingOfferVisualController>();
            screenButton.OnClick += HandleOnScreenButtonClick;
        }

        private void HandleOnScreenButtonClick()
        {
            SlideIn();
        }

        private void Construct(CoinPackData coinPack)
        {
            // Stored here and read again when a purchase is started.
            currentCoinPack = coinPack;

            if (sliderButton != null)
            {
                tk2dUIItem button = sliderButton.GetComponent<tk2dUIItem>();
                button.OnClick += HandleOnSliderClick;
            }

            if (OfferButton != null)
            {
                tk2dUIItem offerButton = OfferButton.GetComponent<tk2dUIItem>();
                offerButton.OnClick += HandleOnOfferClick;
            }

            if (sliderGraphics != null)
            {
                sliderGraphicsRender = sliderGraphics.GetComponent<SpriteRenderer>();
                // A sprite 300 units wide gives xPositionMovement 240, so the slid-out tab sits
                // 240 units left of its resting position.
                xPositionMovement = sliderGraphicsRender.bounds.size.x + slideOutOffset;
            }
        }

        public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
        {
            // promotionData must be a SlidingOfferDealData; any other type gives null, and the
            // next line throws.
            SlidingOfferDealData slidingOfferDealData = promotionData as SlidingOfferDealData;

            saleId = slidingOfferDealData.saleId;

            SpriteRenderer spiteRenderer = sliderGraphics.GetComponent<SpriteRenderer>();
            // Pivot at left middle and 1 pixel per unit; this runs before the private Construct so
            // its bounds reading uses the new sprite.
            spiteRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0, 0.5f), 1f);

            Construct(slidingOfferDealData.coinPack);

            this.player = player;
            if (visualController != null)
            {
                visualController.Construct(promotionData.visualIndicationTags);
            }
        }

        public void Close()
        {
            Destroy(this.gameObject);          
        }      

        public void Disable()
        {
            if(sliderGraphicsRender != null)
            {
                // The gray tint marks the disabled state; isActive blocks tab and offer clicks,
                // but the screen button still slides the tab in.
                sliderGraphicsRender.color = Color.gray;
            }

            isActive = false;
        }

        public void Enable()
        {
            isActive = true;

            if (sliderGraphicsRender != null)
            {
                sliderGraphicsRender.color = Color.white;
            }
        }

        private void HandleOnOfferClick()
        {
            if (!isActive)
            {
                return;
            }

            // Purchases start only while the tab is out.
            if (!isSliderOut)
            {
                return;
            }

            if (onPurchase != null)
            {
                Dictionary<string, string> payld = new Dictionary<string, string>();
                payld["salid"] = saleId;
                // The click is reported before the purchase starts, so it is counted even if the
                // purchase does not complete.
                AnalyticsManager.sharedManager().reportEventWithStandardParameters("SINGLEPACK_SLIDER_CLICKED", payld);

                BillingManager.sharedManager().Buy(currentCoinPack.coinPackTag, (PurchasableItem purchasedItem, string reciept) =>
                {
                    onPurchase(currentCoinPack, reciept, saleId);
                 });
            }
        }

        private void HandleOnSliderClick()
        {
            if (!isActive)
            {
                return;
            }

            if (isSliderOut)
            {
                SlideIn();
            }
            else
            {
                SlideOut();
            }
        }

        private void Slide(Vector3 position, GoEaseType easeType)
        {
            // Stops any tween still running so a quick second tap does not compete with the first
            // slide.
            Go.killAllTweensWithTarget(sliderGraphics);

            // A 0.8-second tween in local space.
            GoTween tweener = sliderGraphics.transform.localPositionTo(0.8f, position);
            tweener.easeType = easeType;

            Go.addTween(tweener);
        }

        private void SlideOut()
        {
            if (!isSliderOut)
            {
                // Enables this object's collider while the tab is out; the screen button on the
                // same object calls SlideIn when clicked.
                boxCollider.enabled = true;
                isSliderOut = true;

                // Moves left by xPositionMovement from the resting position.
                Vector3 targetPosition = startingPosition + new Vector3((-xPositionMovement), 0);

                Slide(targetPosition, GoEaseType.SineOut);
    
                Dictionary<string, string> payld = new Dictionary<string, string>();
                payld["salid"] = saleId;
                AnalyticsManager.sharedManager().reportEventWithStandardParameters( "SINGLEPACK_SLIDER_OPENED", payld);
            }
        }

        private void SlideIn()
        {
            if (isSliderOut)
            {
                boxCollider.enabled = false;
                isSliderOut = false;

                Slide(startingPosition, GoEaseType.SineIn);

                // Each close asks AdManager for a promotion at the closed-slider placement.
                AdManager.instance.showPromotion(AdManager.CLOSED_SLIDER_PLACEMENT);              
            }
        }
    }
}
