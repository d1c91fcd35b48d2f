/*
 * Defines a genie animation that is set up from machine settings, then animates two symbol lists
 * and signals completion through a callback.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public interface IGenieAnimationController
	{
		void SetupGenie(MachineSettings machineSettings);
		void RunGenieAnimation(List<Symbol> symbolsList, List<Symbol> allSymbolsList, Action onCompletion);
	}
}
