/*
 * Builds a reel system from machine settings.
 */
using UnityEngine;

namespace MelriRia
{
	public interface IReelSystemConstructor
	{
		void Create(MachineSettings machineSettings);
	}
}
