using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Extra graphics shown over a sticky symbol while it stays on the reels.
	/// </summary>
	public class StickySymbolSideExperienceAdditionalGraphicsScript : MonoBehaviour
	{
		public bool isAnimating { get; private set; }

		public void startAnimation()
		{
			isAnimating = true;
		}

		public void endAnimation()
		{
			isAnimating = false;
		}
	}
}
