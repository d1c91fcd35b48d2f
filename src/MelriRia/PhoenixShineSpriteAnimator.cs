using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shine played over the phoenix when a respin sequence starts.
	/// </summary>
	public class PhoenixShineSpriteAnimator : MonoBehaviour
	{
		public bool isAnimating { get; private set; }

		public void startShineAnimation()
		{
			isAnimating = true;
		}
	}
}
