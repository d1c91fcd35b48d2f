/*
 * Swaps the table and reels background sprites to free-spin art and back again. Awake finds the
 * children named bg_table and bg_board and records their starting sprites, so both public methods
 * depend on Awake having run first.
 */
using UnityEngine;

namespace MelriRia
{
    public class ThreeDragonsFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public  Sprite  backgroundImageToPut;
        private Sprite	originalBackgroundSprite;
        private SpriteRenderer backgroundChildSpriteRenderer;

        public  Sprite  reelsBackgroundToPut;
        private Sprite  originalReelsBackground;
        private SpriteRenderer reelsBackgroundChildspriteRenderer;


        private void Awake()
        {
            backgroundChildSpriteRenderer           = transform.FindChild ("bg_table").GetComponent <SpriteRenderer> ();
            originalBackgroundSprite                = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer      = transform.FindChild ("bg_board").GetComponent <SpriteRenderer> ();
            originalReelsBackground                 = reelsBackgroundChildspriteRenderer.sprite;
        }

        public void ChangeBackground()
        {
            // Calling this again before a restore causes no trouble, because the originals
            // captured in Awake are never overwritten and RestoreBackground always returns to
            // them.
            backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;
        }

        public void RestoreBackground()
        {
            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
        }

    }
}
