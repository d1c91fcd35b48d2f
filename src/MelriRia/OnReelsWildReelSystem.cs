/*
 * Raises the odds of wild symbols during free spins. The odds go up when the first result symbol
 * carries on-reels-wild data flagged as in free spin. The constructor keeps none of its arguments,
 * and the population hook does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Reel system to handle probability of Wild appearance
	/// </summary>
	public class OnReelsWildReelSystem : ISideExperienceReelSystem
	{
		public OnReelsWildReelSystem (string machineTag, MachineSettings machineSettings, ReelSystem reelSystem) {
		}

		/// <summary>
		/// Modifies the symbol dimensions before generation.
		/// </summary>
		/// <param name="symbolDimensions">Symbol dimensions.</param>
		/// <param name="results">Results.</param>
		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{
			// Only the first entry of results is checked, and an empty array would throw here.
			ResultSymbolData result = results[0];

			for(int i = 0;i <result.sideExperiences.Count; i++)
			{
				if(result.sideExperiences[i].type == SideExperienceDataType.ON_REELS_WILD)
				{

					if(((OnReelsWildSymbolData)result.sideExperiences[i]).IsInFreeSpin)
					{
						for(int j = 0; j < symbolDimensions.Count; j++)
						{
							if(symbolDimensions[j].symbolIdentifier == OddsData.SYMBOLS.WILD)
							{
								// A wild weight of 10 becomes 30 while other weights stay the
								// same, so wilds gain a larger share.
								symbolDimensions[j].odds += 20;
							}

						}
					}
					// The loop stops at the first on-reels-wild entry, so duplicate entries don't
					// add 20 again.
					break;
				}
			}
		}


		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings){

		}
	}
}
