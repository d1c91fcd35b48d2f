/*
 * Switches to a named stage and resets.
 */
namespace MelriRia
{
	public interface IStageUnlock
	{
		void ChangeStage(string stageName);

		void Reset();
	}
}
