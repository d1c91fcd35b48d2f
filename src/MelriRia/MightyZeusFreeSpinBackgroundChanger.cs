/*
 * Swaps in free-spin sprites for the table and the reel board, and puts the originals back
 * afterwards. Awake captures the SpriteRenderers of the children named bg_table and bg_board,
 * along with their starting sprites. Because of that, neither swap method may run before Awake.
 * ChangeBackground also shakes the whole transform for three seconds.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class MightyzeusFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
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
            backgroundChildSpriteRenderer.sprite = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;
            float shakeDuration = 3.0f;
            var tween = Go.to(transform, shakeDuration, new GoTweenConfig()
                .shake(new Vector3(10, 10, 0), GoShakeType.Position));
            tween.play();
            StartCoroutine(getMenuBackAfterTransition());
        }
        public void RestoreBackground()
        {
            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;
        }

        IEnumerator getMenuBackAfterTransition()
        {
            yield return new WaitForSeconds(3.0f);
        }
    }
}
