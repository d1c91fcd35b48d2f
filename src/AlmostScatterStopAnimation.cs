/*
 * Plays a one-shot star effect when the object starts. The glow star fades to 0.7 alpha over 0.5
 * s, fades out over the next 0.5 s, and meanwhile rotates over 1 s toward a Z angle of -90
 * degrees. The yellow twinkle runs as a separate chain. Only that chain is kept, for cleanup in
 * OnDestroy.
 */
using UnityEngine;
using MelriRia;

public class AlmostScatterStopAnimation : MonoBehaviour {
	public SpriteRenderer yellowTwinkleRenderer;
	public SpriteRenderer glowStar;
	private AbstractGoTween m_Tween;

	void Start () {

		// Starts fully transparent so the first fade rises from invisible.
		glowStar.color = new Color(1,1,1,0);
		GoTweenFlow goWildTrianglePlayStopAnimation = new GoTweenFlow();

		// start star glow animation
		goWildTrianglePlayStopAnimation.insert(0f, glowStar.Fade(0.5f, 0.7f));
		goWildTrianglePlayStopAnimation.insert(0.5f, glowStar.Fade(0.5f, 0f));

		goWildTrianglePlayStopAnimation.insert(0f, glowStar.gameObject.transform.localRotationTo(1f, new Vector3(0f,0f,-90f), true));

		yellowTwinkleRenderer.color = new Color(1,1,1,0);

		GoTweenChain fadeInFadeOutYellowTwinkleChain = new GoTweenChain();
		// Twinkle timeline: 0.75 s wait, 0.23 s fade in, 0.2 s hold, 0.23 s fade out, ending at
		// 1.41 s.
		fadeInFadeOutYellowTwinkleChain.appendDelay(0.75f);
		fadeInFadeOutYellowTwinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 1f));
		fadeInFadeOutYellowTwinkleChain.appendDelay(0.2f);
		fadeInFadeOutYellowTwinkleChain.append(yellowTwinkleRenderer.Fade(0.23f, 0f));

		goWildTrianglePlayStopAnimation.play();
		fadeInFadeOutYellowTwinkleChain.play();
		m_Tween = fadeInFadeOutYellowTwinkleChain;
	}

	void OnDestroy()
	{
		// m_Tween is set only at the end of Start, so an object destroyed before Start ran skips
		// the cleanup.
		if(m_Tween != null)
		{
			Go.killAllTweensWithTarget(yellowTwinkleRenderer);
			Go.killAllTweensWithTarget(glowStar);
			m_Tween.destroy();
		}
	}
}
