/*
 * Swaps the table and reels to free-spin sprites and starts a falling-snow particle effect, then
 * reverts the sprites and winds the snow down on restore. Awake captures the bg_table and bg_board
 * renderers and their original sprites. Each ChangeBackground makes a new copy of the fallingSnow
 * prefab, which RestoreBackground stops and destroys.
 */
using UnityEngine;

namespace MelriRia
{
    public class WolvesFreeSpinBackgroundChanger : MonoBehaviour, IBackgroundChanger
    {
        public Sprite backgroundImageToPut;
        private Sprite originalBackgroundSprite;
        private SpriteRenderer backgroundChildSpriteRenderer;

        public Sprite reelsBackgroundToPut;
        private Sprite originalReelsBackground;
        private SpriteRenderer reelsBackgroundChildspriteRenderer;

        public  GameObject fallingSnow;
        private GameObject fallingSnowClone;

        private void Awake()
        {
            backgroundChildSpriteRenderer           = transform.FindChild ("bg_table").GetComponent <SpriteRenderer> ();
            originalBackgroundSprite                = backgroundChildSpriteRenderer.sprite;

            reelsBackgroundChildspriteRenderer      = transform.FindChild ("bg_board").GetComponent <SpriteRenderer> ();
            originalReelsBackground                 = reelsBackgroundChildspriteRenderer.sprite;
        }

        public void ChangeBackground()
        {
            backgroundChildSpriteRenderer.sprite      = backgroundImageToPut;
            reelsBackgroundChildspriteRenderer.sprite = reelsBackgroundToPut;

            // The copy is played, not the prefab asset, so the prefab needs a ParticleSystem on
            // its root object for GetComponent to find.
            fallingSnowClone = Instantiate( fallingSnow ) as GameObject;
            fallingSnowClone.GetComponent<ParticleSystem>().Play ();
        }

        public void RestoreBackground()
        {
            backgroundChildSpriteRenderer.sprite = originalBackgroundSprite;
            reelsBackgroundChildspriteRenderer.sprite = originalReelsBackground;

            // The null check lets RestoreBackground run before any ChangeBackground. The
            // five-second delay on Destroy lets flakes already emitted finish falling after Stop
            // ends new emission.
            if( fallingSnowClone != null )
            {
                fallingSnowClone.GetComponent<ParticleSystem>().Stop();
                GameObject.Destroy( fallingSnowClone.gameObject, 5f );
            }
        }
    }
}
