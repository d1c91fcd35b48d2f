/*
 * Plays a tall-symbol lock animation for symbol data and a machine tag, then calls back.
 */
namespace MelriRia
{
	public interface ITallSymbolLockAnimationController
	{
		void playAnimation(System.Collections.Generic.List<TallSymbolLockSideExperienceSymbolData> symbolsList, System.Action onComplete, string machineTag);
	}
}
