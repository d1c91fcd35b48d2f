/*
 * Plays a star effect once on Start. The glow star fades to 0.7 alpha over 0.5 s, fades out over
 * the next 0.5 s and rotates toward -90 degrees about Z over 1 s. A yellow twinkle waits 0.75 s,
 * fades in, holds 0.2 s and fades out. Neither tween is kept after Start.
 */
using UnityEngine;

namespace MelriRia
{
	public class AlmostScatterStopAnimation : MonoBehaviour {
		public SpriteRenderer yellowTwinkleRenderer;
		public SpriteRenderer glowStar;
		// Use this for initialization
		void Start () {

			// Transparent start so the fade-in rises from zero alpha.
			glowStar.color = new Color(1,1,1,0);
			GoTweenFlow goWildTrianglePlayStopAnimation = new GoTweenFlow();

			// start star glow animation
            goWildTrianglePlayStopAnimation.insert(0f, glowStar.Fade(0.5f, 0.7f));
            goWildTrianglePlayStopAnimation.insert(0.5f, glowStar.Fade(0.5f, 0f));

            goWildTrianglePlayStopAnimation.insert(0f, glowStar.gameObject.transform.localRotationTo(1f, new Vector3(0f,0f,-90f), true));

			yellowTwinkleRenderer.color = new Color(1,1,1,0);

			GoTweenChain fadeInFadeOutYellowTwinkleChain = new GoTweenChain();
			// The chain totals 0.75 + 0.23 + 0.2 + 0.23 = 1.41 s.
			fadeInFadeOutYellowTwinkleChain.appendDelay(0.75f);
			fadeInFadeOutYellowTwinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 1f));
			fadeInFadeOutYellowTwinkleChain.appendDelay(0.2f);
			fadeInFadeOutYellowTwinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 0f));

			goWildTrianglePlayStopAnimation.play();
			fadeInFadeOutYellowTwinkleChain.play();
		}


	}

}
