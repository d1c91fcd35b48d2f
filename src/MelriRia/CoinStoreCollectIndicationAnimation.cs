/*
 * Animates the coin store collect badge: runStartAnimation pops it in with a spin and a scale
 * overshoot, then hands off to an endless idle loop that wiggles it and sweeps a shine across its
 * material. Start must run first, since scrollProp writes to the material instance it caches. An
 * optional indication object fades in unless the bonus was taken before, and disableIndication
 * fades it out.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    public class CoinStoreCollectIndicationAnimation : MonoBehaviour
    {

        public GameObject indication;
        Coroutine idleRoutine;
        Material shineMaterial;

        /// <summary>
        /// Idle wiggle angles in degrees, one per 0.2 s step; the loop reads exactly six entries,
        /// and the last one returns the badge to 0.
        /// </summary>
        private float[] rotationValues = { 5, -10, 8, -7, 9, 0 };
        private readonly string ScrollY = "_ScrollY";
        float scrollActualValue = 1;
        /// <summary>
        /// Tweened by name through FloatTweenProperty, so renaming it breaks the shine; each set
        /// pushes the value to the _ScrollY shader float.
        /// </summary>
        public float scrollProp
        {
            get
            {
                return scrollActualValue;
            }
            set
            {
                scrollActualValue = value;
                shineMaterial.SetFloat(ScrollY, scrollActualValue);
            }
        }
        void Start()
        {
            shineMaterial = GetComponent<Renderer>().material;
            scrollProp = 1f;
        }

        public void runStartAnimation(bool hasTakenCoinStoreBonusBefore)
        {
            if (indication != null)
            {
                if (hasTakenCoinStoreBonusBefore)
                {
                    indication.SetActive(false);
                }
                else
                {
                    indication.SetActive(true);

                    GoTween fade = indication.GetComponentInChildren<SpriteRenderer>().Fade(0.75f, 1f);
                    Go.addTween(fade);
                }
            }


            transform.localScale = new Vector3(0f, 0f, 1f);
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            // The 1080 degree spin runs alone, next to the chain of a 0.75 s overshoot to 1.1 and
            // a 0.15 s settle to 1, so the spin ends 0.15 s before the settle.
            GoTween rotationTween = (transform).rotationTo(0.75f, new Vector3(0f, 0f, 1080f), true);
            GoTween collectOpenCox = (transform).scaleTo(0.75f, new Vector3(1.1f, 1.1f, 1f), false);
            GoTween settleDown = (transform).scaleTo(0.15f, Vector3.one, false);

            GoTweenChain idleAnimation = new GoTweenChain();

            idleAnimation.append(collectOpenCox).append(settleDown);
            Go.addTween(rotationTween);
            idleAnimation.setOnCompleteHandler((tween) =>
            {
                // Checks that the component still exists after the 0.9 s intro before starting a
                // coroutine on it.
                if (this != null && gameObject != null)
                {
                    idleRoutine = StartCoroutine(runIdleRoutine());
                }
            });
            idleAnimation.play();
        }

        public IEnumerator runIdleRoutine()
        {
            yield return new WaitForSeconds(1f);
            while (gameObject.activeSelf)
            {


                for (int i = 0; i < 6; i++)
                {
                    Go.addTween((transform).rotationTo(0.2f, new Vector3(0f, 0f, rotationValues[i]), false));
                    yield return new WaitForSeconds(0.2f);
                }

                scrollProp = 1;
                var config = new GoTweenConfig();
                var tweenProp = new FloatTweenProperty("scrollProp", -1, false);
                config.addTweenProperty(tweenProp);

                GoTween shineTween = new GoTween(this, 0.5f, config, (tween) =>
                {
                });
                Go.addTween(shineTween);
                // One idle cycle lasts about 6.2 s: six 0.2 s wiggles, then the 0.5 s shine
                // running inside the 5 s wait.
                yield return new WaitForSeconds(5f);
            }
        }

        public void disableIndication()
        {
            if (indication != null && indication.gameObject.activeSelf)
            {
                GoTween fade = indication.GetComponentInChildren<SpriteRenderer>().Fade(0.5f, 0f);
                fade.setOnCompleteHandler((tween) =>
                {
                    indication.SetActive(false);
                });
                Go.addTween(fade);
            }
        }
    }
}
