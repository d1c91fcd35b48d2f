/*
 * Drives one item in a wolf picking game. The showWolf coroutine fades in the wolf sprite, sets
 * the multiplier label and animates its text, blink flashes the eye object briefly, and
 * revealFadedWolf fades in a second wolf sprite. Callers yield on the coroutines to wait for the
 * animations.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class NightOfTheWolfPickingGameItem : MonoBehaviour
	{
		[SerializeField]
		private SpriteRenderer shownRenderer;

		[SerializeField]
		private TMPro.TextMeshPro multiplierText;

		[SerializeField]
		private TMPro.TextMeshPro keepPickingText;

		[SerializeField]
		private GameObject textWrapper;

		[SerializeField]
		private GameObject eyeBlink;

		[SerializeField]
		private SpriteRenderer fadedWolf;

		public IEnumerator blink()
		{
			eyeBlink.SetActive(true);
			yield return new WaitForSeconds(0.15f);
			eyeBlink.SetActive(false);
		}

		public IEnumerator showWolf(int multiplier, bool shouldKeepPicking)
		{
			// Hiding is one-way: nothing in this class turns the keep-picking text back on.
			if (!shouldKeepPicking)
			{
				keepPickingText.gameObject.SetActive(false);
			}

			// A multiplier of 3 shows as "x3".
			multiplierText.text = "x" + multiplier;

			Go.addTween(shownRenderer.Fade(1, 1));
			Go.addTween(textWrapper.transform.scaleTo(0.5f, Vector3.one));

			yield return new WaitForSeconds(0.5f);

			// This move starts half a second after the scale tween, so the whole reveal takes
			// about one second.
			Go.addTween(textWrapper.transform.localPositionTo(0.5f, new Vector3(0, 75, 0), true));

			yield return new WaitForSeconds(0.5f);
		}

		public void revealFadedWolf()
		{
			Go.addTween(fadedWolf.Fade(1, 1));
		}

		public TMPro.TextMeshPro getKeepPickingText()
		{
			return keepPickingText;
		}
	}
}
