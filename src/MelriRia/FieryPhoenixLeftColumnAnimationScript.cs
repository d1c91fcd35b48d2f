using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Fiery Phoenix respin intro on the left column: a golden frame, then the respin numbers
	/// rolling one after another, then the sequence closing. Each step lasts its set time.
	/// </summary>
	public class FieryPhoenixLeftColumnAnimationScript : MonoBehaviour
	{
		public float goldenFrameDuration = 1f;
		public float numberDuration = 0.5f;

		public ReelSystem reelSystem { get; private set; }
		public int[] shownNumbers { get; private set; }

		public void setReelSystemForAnimation(ReelSystem reelSystem)
		{
			this.reelSystem = reelSystem;
		}

		public IEnumerator runGoldenFrameAnimation()
		{
			yield return new WaitForSeconds(goldenFrameDuration);
		}

		public IEnumerator startNumbersAnimation(int[] numbers)
		{
			shownNumbers = numbers;
			for (int i = 0; i < numbers.Length; i++)
			{
				yield return new WaitForSeconds(numberDuration);
			}
		}

		public IEnumerator endNumberSequenceAnimation()
		{
			shownNumbers = null;
			yield return null;
		}
	}
}
