/*
 * Switches the table and reels to free-spin sprites with a three-second position shake and a
 * lightning effect; restoring turns the lightning off and reverts the sprites. The child renderers
 * and their original sprites come from bg_table and bg_board in Awake, so both public methods
 * depend on Awake having run.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class WizardFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public  Sprite  backgroundImageToPut;
        private Sprite	originalBackgroundSprite;
        private SpriteRenderer backgroundChildSpriteRenderer;

        public  Sprite  reelsBackgroundToPut;
        private Sprite  originalReelsBackground;
        private SpriteRenderer reelsBackgroundChildspriteRenderer;

        public  GameObject menuToHideOnTransition;

        public  GameObject lightningEffectObject;

        private void Awake()
        {
            backgroundChildSpriteRenderer           = transform.FindChild ("bg_table").GetComponent <SpriteRenderer> ();
            originalBackgroundSprite                = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer      = transform.FindChild ("bg_board").GetComponent <SpriteRenderer> ();
            originalReelsBackground                 = reelsBackgroundChildspriteRenderer.sprite;
        }

        public void ChangeBackground()
        {
            backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;

            float shakeDuration = 3f;
            // Shakes this transform's position with amplitude (10, 10, 0) for 3 seconds, the same
            // length as the coroutine's wait.
            GoTween shake =
                this.transform.shake (shakeDuration, new Vector3 (10, 10, 0), GoShakeType.Position, 1);


            lightningEffectObject.SetActive( true );
            shake.play ();

            // Unity will not start a coroutine while this GameObject is inactive, so
            // ChangeBackground expects the object to be active.
            StartCoroutine(getMenuBackAfterTransition());
        }

        public void RestoreBackground()
        {
            // Only the lightning and sprites are reverted here; the shake tween runs until its own
            // end.
            lightningEffectObject.SetActive( false );

            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
        }

        private IEnumerator getMenuBackAfterTransition()
        {
            yield return new WaitForSeconds( 3f );
        }
    }
}
