/*
 * Two ways a stage opens: at application launch or from another stage.
 */
namespace MelriRia
{
	public enum StageOpenTriggerType
	{
		OnApplicationLaunch,
		OpenedFromAnotherStage
	}
}
