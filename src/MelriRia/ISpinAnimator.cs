/*
 * Animates a spin result at a speed setting and stops individual reels. Symbol stops and animation
 * end are reported through settable callbacks.
 */
using System;

namespace MelriRia
{
	public interface ISpinAnimator
	{
		void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);
		/// <summary>
		/// Stops one reel, given the index of the symbol currently first visible on it;
		/// CanStopReelAnimation tests the same reel index.
		/// </summary>
		void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
		bool CanStopReelAnimation(int reelIndex);
		bool IsAnimatingSpin();
		Action onAnimationEnd { get; set; }
		Action<Symbol> onSymbolStoppedOnReel { get; set; }
		void handleInitialresultSetData(ResultSet resultSet);
	}
}
