/*
 * Plays a wild symbol's transition as soon as the object starts. The starting sprite fades out
 * while the finish sprite fades in. The multiplier sprite fades in only once the starting fade
 * completes, and the blizzard particles stop when the multiplier fade completes.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaChristmasWildScript : MonoBehaviour
    {
        #region Serialized Fields
        public GameObject startingSprite;
        public GameObject finishSprite;
        public GameObject multiplierSprite;
        public GameObject blizzardParticle;
        #endregion

        #region Private Fields
        private SpriteRenderer startingSpriteRenderer;
        private SpriteRenderer finishSpriteRenderer;
        private SpriteRenderer multiplierSpriteRenderer;
        #endregion

        #region Unity Methods

        private void Awake()
        {
            startingSpriteRenderer   = startingSprite.gameObject.GetComponent<SpriteRenderer>();
            finishSpriteRenderer     = finishSprite.GetComponent<SpriteRenderer>();
            multiplierSpriteRenderer = multiplierSprite.GetComponent<SpriteRenderer>();
            // The finish and multiplier sprites keep their colour but start fully transparent, so
            // their fades toward alpha 1 rise from invisible.
            finishSpriteRenderer.color     = new Color(finishSpriteRenderer.color.r,     finishSpriteRenderer.color.g,     finishSpriteRenderer.color.b,     0);
            multiplierSpriteRenderer.color = new Color(multiplierSpriteRenderer.color.r, multiplierSpriteRenderer.color.g, multiplierSpriteRenderer.color.b, 0);
        }

        private void Start()
        {
            finishSprite.gameObject.SetActive(true);


            // These tweens are only built here; each runs once it is passed to Go.addTween.
            GoTween fadeStartingSprite   = startingSpriteRenderer.Fade(1.5f, 0);
            GoTween fadeFinishingSprite  = finishSpriteRenderer.Fade(1, 1);
            GoTween fadeMultiplierSprite = multiplierSpriteRenderer.Fade(0.5f, 1);

            fadeStartingSprite.setOnCompleteHandler(
                (AbstractGoTween tween) =>
                {
                    // Adding this tween from the completion handler makes it start when the
                    // starting fade ends, rather than alongside it.
                    Go.addTween(fadeMultiplierSprite);
                });

            fadeMultiplierSprite.setOnCompleteHandler(
                (AbstractGoTween tween) =>
                {
                    // The particles keep playing through both fades and stop only at the end of
                    // the chain.
                    blizzardParticle.GetComponent<ParticleSystem>().Stop();
                });

            
            Go.addTween(fadeStartingSprite);
            Go.addTween(fadeFinishingSprite);
        }
        #endregion
    }

}
