/*
 * Swaps the sprites on the "bg_table" and "bg_board" children for free-spin versions and later
 * puts the originals back. Awake saves the original sprites, so it must run before either call.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class FreeSpinBackgroundChanger : MonoBehaviour ,IBackgroundChanger
    {
        public Sprite backgroundImageToPut;
        Sprite originalBackgroundSprite;
        SpriteRenderer backgroundChildSpriteRenderer;

        public Sprite reelsBackgroundToPut;
        Sprite originalReelsBackground;
        SpriteRenderer reelsBackgroundChildspriteRenderer;

        void Awake()
        {
            backgroundChildSpriteRenderer = transform.FindChild("bg_table").GetComponent<SpriteRenderer>();
            originalBackgroundSprite = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer = transform.FindChild("bg_board").GetComponent<SpriteRenderer>();
            originalReelsBackground = reelsBackgroundChildspriteRenderer.sprite;
        }

        public void ChangeBackground()
        {
            // A null replacement leaves that renderer untouched.
            if (backgroundImageToPut != null)
            {
                backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            }

            if (reelsBackgroundToPut != null)
            {
                reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;
            }
        }

        /// <summary>
        /// Uses the same null checks as ChangeBackground, so it only writes back the slots that
        /// ChangeBackground could have changed.
        /// </summary>
        public void RestoreBackground()
        {
            if (backgroundImageToPut != null)
            {
                backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            }

            if (reelsBackgroundToPut != null)
            {
                reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
            }
        }
    }
}
