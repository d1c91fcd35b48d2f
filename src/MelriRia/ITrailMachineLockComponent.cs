/*
 * Defines a machine lock set from trail challenge data and the player's level and balance; it
 * reports whether play is disabled and exposes its GameObject.
 */
using UnityEngine;

namespace MelriRia
{
	public interface ITrailMachineLockComponent {
		void setMachineComponent (PandaTrailChallengesData data);

		bool getShouldDisablePlay();

		void setPlayerDetails(int playerLevel, long playerBalance);

		GameObject getGameObject();
	}
}
