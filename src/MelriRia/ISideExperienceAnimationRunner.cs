/*
 * Exposes three float animation timings and a coroutine that animates a list of match-any
 * side-experience symbol data.
 */
namespace MelriRia
{
	public interface ISideExperienceAnimationRunner
	{
		float animationDuration { get; }

		float animationStartDelay { get; }

		float wildAnimationDuration { get; }

		System.Collections.IEnumerator runSideExperienceAnimation(System.Collections.Generic.List<MatchAnySideExperienceSymbolData> symbolList);
	}
}
