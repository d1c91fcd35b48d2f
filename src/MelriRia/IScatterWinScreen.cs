/*
 * Builds a scatter win screen from settings and a win, with a completion callback.
 */
using System;

namespace MelriRia
{
	public interface IScatterWinScreen
	{
		void Construct(MachineSettings machineSettings, IWin win, Action onComplete);
	}
}
