/*
 * Plays a frame sprite's pop-in over the first reel and its later fade-out.
 * setReelSystemForAnimation must be called first, because the pop-in positions itself on reel 0.
 * Both coroutines start tween flows and yield a fixed 1 s, which outlasts the tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
    public class RespinAnimationRunner : MonoBehaviour
    {
        private ReelSystem reelSystem;

        public void setReelSystemForAnimation(ReelSystem reelSystem)
        {
            this.reelSystem = reelSystem;
        }

        public IEnumerator runEndOfFirstSpinAnimation()
        {
            tk2dSprite frameSprite = GetComponentInChildren<tk2dSprite>();
            frameSprite.color = new Color(1, 1, 1, 0);
            transform.position = reelSystem.reelsList[0].gameObject.transform.position;

            // Scales up to 1.2 and fades in together over 0.3 s, then at 0.3 s shrinks back to 1
            // in 0.075 s.
            GoTween scaleTween = transform.scaleTo(0.3f,new Vector3(1.2f,1.2f,1.2f),false);
            GoTween fadeInTween = frameSprite.Fade(0.3f,1);
            GoTween scaleDownTween = transform.scaleTo(0.075f, new Vector3(1, 1, 1), false);

            var flow = new GoTweenFlow();
            flow.insert(0,scaleTween);
            flow.insert(0,fadeInTween);
            flow.insert(0.3f,scaleDownTween);

            flow.play();

            yield return new WaitForSeconds(1f);

        }

        public IEnumerator runEndOfExperience()
        {
            tk2dSprite frameSprite = GetComponentInChildren<tk2dSprite>();

            // Fades to alpha 0 while shrinking to 0.5, both over 0.3 s.
            GoTween fadeInTween = frameSprite.Fade(0.3f, 0);
            GoTween scaleDownTween = transform.scaleTo(0.3f, new Vector3(0.5f, 0.5f, 1), false);

            var flow = new GoTweenFlow();
            flow.insert(0, scaleDownTween);
            flow.insert(0, fadeInTween);

            flow.play();

            yield return new WaitForSeconds(1f);

        }

    }
}
