/*
 * Wiggles a sprite forever from Start. It builds a looping tween chain of numberOfWiggles
 * back-and-forth z rotations followed by a pause, and OnDestroy tears down the chain and any
 * tweens on the transform.
 */
using UnityEngine;

public class WiggleAnimation : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	private GoTweenChain tweenChain;
	public Vector3 rotateAngle = new Vector3(0f, 0f, 0.7f);
	public float rotateDuration = 0.5f;
	public float delayBetweenWiggles;
	public int numberOfWiggles = 1;

	// Use this for initialization
	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		rotateSprite();
	}

	private void rotateSprite()
	{
		// Negative iterations make the chain repeat with no end. It stops only when destroyed.
		tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
		tweenChain.autoRemoveOnComplete = true;

		for (int i = 0; i < numberOfWiggles; i++)
		{
			// Not relative, so each swing goes to the fixed angle +z and then -z. With the
			// defaults, the sprite rocks between 0.7 and -0.7 degrees.
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration, rotateAngle, false));
			Vector3 rotateAngle2 = new Vector3(0f, 0f, -rotateAngle.z);
			tweenChain.append(spriteRenderer.transform.localRotationTo(rotateDuration, rotateAngle2, false));
		}
		// The pause comes after all swings in each loop.
		tweenChain.appendDelay(delayBetweenWiggles);
		tweenChain.play();
	}

	void OnDestroy()
	{
		// Stops the chain and any tweens still targeting the transform once the object is gone.
		if (tweenChain != null) tweenChain.destroy();
		if (spriteRenderer != null) Go.killAllTweensWithTarget(spriteRenderer.transform);
	}
}
