/*
 * Swaps the table, reel board and both line-indicator sprites for free-spin versions, and restores
 * the saved originals afterwards. Awake finds the four children by name and saves their sprites,
 * so it must run before either call. Both indicators share one replacement sprite and one saved
 * original.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class LuckyLeprechaunFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public Sprite backgroundImageToPut;
        Sprite originalBackgroundSprite;
        SpriteRenderer backgroundChildSpriteRenderer;

        public Sprite reelsBackgroundToPut;
        Sprite originalReelsBackground;
        SpriteRenderer reelsBackgroundChildspriteRenderer;

        public Sprite lineIndicatorToPut;
        Sprite originalLineIndicator;
        SpriteRenderer leftLineIndicatorSpriteRenderer;
        SpriteRenderer rightLineIndicatorSpriteRenderer;

        void Awake()
        {
            backgroundChildSpriteRenderer = transform.FindChild("bg_table").GetComponent<SpriteRenderer>();
            originalBackgroundSprite = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer = transform.FindChild("bg_board").GetComponent<SpriteRenderer>();
            originalReelsBackground = reelsBackgroundChildspriteRenderer.sprite;

            leftLineIndicatorSpriteRenderer = transform.FindChild("leftLineIndicator").GetComponent<SpriteRenderer>();
            rightLineIndicatorSpriteRenderer = transform.FindChild("rightLineIndicator").GetComponent<SpriteRenderer>();
            // Only the left indicator's sprite is saved, and restoring gives it to both sides.
            originalLineIndicator = leftLineIndicatorSpriteRenderer.sprite;
        }

        #region IBackgroundChanger

        public void ChangeBackground()
        {
            // No null checks here, so an unassigned replacement clears that renderer's sprite.
            backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;
            leftLineIndicatorSpriteRenderer.sprite = lineIndicatorToPut;
            rightLineIndicatorSpriteRenderer.sprite = lineIndicatorToPut;
        }

        public void RestoreBackground()
        {
            // Unlike the other changer, this restores all four renderers whether or not a
            // replacement was set.
            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
            leftLineIndicatorSpriteRenderer.sprite = originalLineIndicator;
            rightLineIndicatorSpriteRenderer.sprite = originalLineIndicator;
        }
        #endregion
    }
}
