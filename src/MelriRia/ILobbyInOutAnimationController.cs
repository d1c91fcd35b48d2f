/*
 * Takes the lobby machine buttons through Init and runs the stage enter and exit animations, each
 * ending in a completion callback.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public interface ILobbyInOutAnimationController
	{
		void Init(List<PandaSlotsLobbyMachineButton> machineButtons);
		void RunStageEnterAnimationSequence(Action onCompletion);
		void RunStageExitAnimationSequence(Action onCompletion);
	}
}
