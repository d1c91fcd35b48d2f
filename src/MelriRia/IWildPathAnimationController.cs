/*
 * Runs the wild path animation for symbol data, then calls back.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface IWildPathAnimationController
	{
		void RunWildPathAnimation(List<WildPathSideExperienceSymbolData> symbolsSideExperienceData, System.Action onWinEnd);
	}
}
