/*
 * Defines a stage that opens and closes with completion callbacks, is given a player, a trigger
 * type and stage data, and can toggle its transition buttons.
 */
using System;

namespace MelriRia
{
	public interface IStage
	{
		void open(Action onCompletion);
		void close(Action onCompletion);
		void setStageTransitionButtonsEnabledStatus(bool isEnabled);
		void setPlayer(Player player);
		string getStageName();
		void setOpenTriggerType(StageOpenTriggerType openTriggerType);
		void setStageData(IStageData stageData);
		IStageData getStageData();
	}
}
