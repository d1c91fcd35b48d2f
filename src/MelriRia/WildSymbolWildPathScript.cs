/*
 * Plays the wild reveal: the glow grows to 1.2 scale and snaps back, at which point the explosion
 * object is hidden and the wild symbol shown, and then the glow fades. The three tweens run one
 * after another as a single chain.
 */
using UnityEngine;

namespace MelriRia {
    public class WildSymbolWildPathScript : MonoBehaviour {
        public GameObject wildGlow;
        public GameObject wildSymbol;
        public GameObject glowExplosionObject;
        private SpriteRenderer wildGlowRenderer;
        
        // Use this for initialization
        private void Awake () {
            // Cached here so that startWildAnimation can fade it; Awake must run before that call.
            wildGlowRenderer = wildGlow.GetComponent<SpriteRenderer>();
        }
        
        public void startWildAnimation()
        {
            GoTweenChain animationChain = new GoTweenChain();
            var goScale = wildGlow.transform.scaleTo(0.4f, new Vector3(1.2f, 1.2f, 1), false);
            var goScaleBack = wildGlow.transform.scaleTo(0.1f, Vector3.one, false);
            var goFade = wildGlowRenderer.Fade(1f, 0.0f);

            goScaleBack.setOnCompleteHandler((tween) => {
                glowExplosionObject.SetActive(false);
                wildSymbol.SetActive(true);
            });

            animationChain.append(goScale).append(goScaleBack).append(goFade);
            animationChain.play();
        }
    }
}
