using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Transition effect played over one symbol as it is swapped; the controller destroys it afterwards.
	/// </summary>
	public class SymbolSwappingSingularAnimationScript : MonoBehaviour
	{
		public bool isAnimating { get; private set; }

		public void startAnimation()
		{
			isAnimating = true;
		}
	}
}
