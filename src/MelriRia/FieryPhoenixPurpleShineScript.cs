using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Purple shine around a Fiery Phoenix sticky symbol, on from startAnimation until endAnimation.
	/// </summary>
	public class FieryPhoenixPurpleShineScript : MonoBehaviour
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
