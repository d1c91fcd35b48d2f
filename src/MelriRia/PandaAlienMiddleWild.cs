/*
 * Animates the ship over the middle wild: it shakes the ship's parent, plays particles, fades the
 * ship out and hides the parent. Reset makes the parent visible again and fades the ship back in.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class PandaAlienMiddleWild : MonoBehaviour
	{
		public SpriteRenderer spaceShip;
		public SpriteRenderer background;
		public ParticleSystem particleSystem;

		private void Awake()
		{
			// The particles stay off until playSpaceShipAnimation starts them.
			particleSystem.Stop();
		}

		public IEnumerator playSpaceShipAnimation()
		{
			spaceShip.transform.parent.shake(1f, new Vector3(5,5,0));
			particleSystem.Play();

			yield return new WaitForSeconds(0.5f);

			Go.addTween(spaceShip.Fade(0.35f, 0f));

			yield return new WaitForSeconds(1f);

			spaceShip.transform.parent.gameObject.SetActive(false);
		}

		public void Reset()
		{
			spaceShip.transform.parent.gameObject.SetActive(true);
			Go.addTween(spaceShip.Fade(0.25f, 1f));
		}
	}
}
