/*
 * Defines the animations of an item-selection bonus: an init step, a start animation, one
 * animation per picked result and item, and a game-over animation, which all but init end through
 * a callback.
 */
using System;

namespace MelriRia
{
	public interface IItemSelectionAnimationComponent
	{
		void init();
		void PlayGameStartAnimation(Action onComplete);
		void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete);
		void playGameOverAnimation(Action onComplete);
	}
}
