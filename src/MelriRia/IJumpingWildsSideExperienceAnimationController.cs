/*
 * Defines three coroutine hooks for the jumping-wilds side experience, run at spin start, at spin
 * end and after symbols transform, each taking the same win object.
 */
using System.Collections;

namespace MelriRia
{
	public interface IJumpingWildsSideExperienceAnimationController
	{
		IEnumerator SpinStartEvent(JumpingWildsSideExperienceWin win);
		IEnumerator SpinEndEvent(JumpingWildsSideExperienceWin win);
		IEnumerator PostSymbolsTransformedEvent(JumpingWildsSideExperienceWin win);
	}
}
