/*
 * Plays one whirlwind pass driven by Go tweens. The sprite grows to full scale, spins four turns
 * over three seconds and fades in to 0.8 alpha; after half a second it flies to the target, and
 * after one second it fades back to 0.2 alpha and shrinks to nothing.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class TornadoSlotsStickyAdditionAnimator : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private SpriteRenderer tornadoSprite;

		void Awake()
		{
			tornadoSprite.color = new Color(1,1,1,0.2f);
		}

		public IEnumerator startWhirlWindRoutine(Vector3 target)
		{
			// The same -8 Z offset is applied to the target, so the flight keeps a constant depth.
			transform.position = transform.position + new Vector3(0, 0, -8);
			Go.addTween(transform.scaleTo(0.5f, Vector3.one));
			Go.addTween(transform.rotationTo (3f, new Vector3 (0, 0, 360 * 4), true));
			Go.addTween(tornadoSprite.Fade(0.5f, 0.8f));
			yield return new WaitForSeconds(0.5f);
			Go.addTween(transform.positionTo (0.5f, target + new Vector3 (0, 0, -8)));
			yield return new WaitForSeconds (0.5f);
			Go.addTween(tornadoSprite.Fade(0.5f, 0.2f));
			Go.addTween(transform.scaleTo(0.5f, Vector3.zero));
		}


	}
}
