/*
 * Lets a side experience change symbol dimensions before generation and a reel's symbol list
 * before results are populated.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface ISideExperienceReelSystem
	{
		void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results);

		void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings);
	}
}
