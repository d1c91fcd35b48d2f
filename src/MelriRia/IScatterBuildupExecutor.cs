/*
 * Controls scatter build-up effects: it is initialized with settings and a line drawer, started
 * per reel with an int stage and a duration, and stops previous build-ups on request.
 */
namespace MelriRia
{
	public interface IScatterBuildupExecutor
	{
		void StopPreviousBuildups();
		void StartScatterBuildup(Reel reel, int scatterStage, float duration);
		void Init(MachineSettings settings, LineDrawer m_LineDrawer);
	}
}
