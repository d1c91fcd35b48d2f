using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	/// <summary>
	/// The enter and exit sequences of a lobby that has no enter or exit art: both end at once.
	/// It keeps no machine buttons, so Init may be called or not.
	/// </summary>
	public class InstantLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
	{
		public void Init(List<PandaSlotsLobbyMachineButton> machineButtons)
		{
		}

		public void RunStageEnterAnimationSequence(Action onCompletion)
		{
			onCompletion();
		}

		public void RunStageExitAnimationSequence(Action onCompletion)
		{
			onCompletion();
		}
	}
}
