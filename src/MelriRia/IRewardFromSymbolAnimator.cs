/*
 * Animates rewards taken from symbols: it is initialized with a machine tag, then run on symbol
 * data and result data, ending in a callback.
 */
namespace MelriRia
{
	public interface IRewardFromSymbolAnimator
	{
		void StartAnimation(System.Collections.Generic.List<RewardFromSymbolSideExperienceSymbolData> symbolList, RewardFromSymbolSideExperienceResultData resultData, System.Action onComplete);
		void init(string machineTag);
	}
}
