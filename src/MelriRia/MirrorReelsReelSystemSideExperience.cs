/*
 * Makes the fourth and fifth reels mirror the second and first reels before results are filled in.
 * Symbols from reel indices 0 and 1 are remembered; reel index 3 is then set from reel 1 and reel
 * index 4 from reel 0. Identifier, sprite name and dimensions are copied position by position.
 * Calls must come in reel order within one population, because reel index 4 clears both lists for
 * the next spin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class MirrorReelsReelSystemSideExperience : ISideExperienceReelSystem
	{

		/// <summary>
		/// Hold references to reel 0 and reel 1 symbols; values are read from them only when reels
		/// 3 and 4 are set.
		/// </summary>
		List<Symbol> FirstReel = new List<Symbol>();
		List<Symbol> SecondReel = new List<Symbol>();

		public void ModifySymbolDimensionsBeforeGeneration(List<SymbolDimensions> symbolDimensions, ResultSymbolData[] results)
		{

		}


		public void ModifyPopulationBeforeResultPopulation(int reelIndex, List<Symbol> reelSymbolList, MachineSettings machineSettings)
		{
			SymbolDimensions symbolDimensions = null;
			List<string> spriteName = null;
			if (reelIndex == 0)
			{
				foreach (Symbol symbol in reelSymbolList)
				{
					FirstReel.Add(symbol);
				}
			}
			if (reelIndex == 1)
			{
				foreach (Symbol symbol in reelSymbolList)
				{
					SecondReel.Add(symbol);
				}
			}
			if (reelIndex == 3)
			{
				// Each position copies from the same position, so reel 3 symbol i takes reel 1
				// symbol i's identifier, sprite and dimensions.
				for (int i = 0; i < SecondReel.Count; i++)
				{
					symbolDimensions = SecondReel[i].dimensions;
					spriteName = new List<string> { SecondReel[i].spriteName };
					// The single sprite name is wrapped in a list because setSymbol takes a list
					// of sprite names.
					reelSymbolList[i].setSymbol((int)symbolDimensions.symbolIdentifier, spriteName, machineSettings.HEIGHT_CONFIGURATION);
					reelSymbolList[i].setSymbol(symbolDimensions);
				}
			}
			if (reelIndex == 4)
			{
				for (int i = 0; i < FirstReel.Count; i++)
				{
					symbolDimensions = FirstReel[i].dimensions;
					spriteName = new List<string> { FirstReel[i].spriteName };
					reelSymbolList[i].setSymbol((int)symbolDimensions.symbolIdentifier, spriteName, machineSettings.HEIGHT_CONFIGURATION);
					reelSymbolList[i].setSymbol(symbolDimensions);
				}
				// Clearing here stops the next spin's symbols from being added to this spin's
				// lists.
				FirstReel.Clear();
				SecondReel.Clear();
			}
		}
	}
}
