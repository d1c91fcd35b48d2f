/*
 * Decides which dragon chili win to queue at two points of a spin and tracks whether the
 * big-dragon free-spin mode is on. After the scatter display, a scatter outside free spins turns
 * the mode on and asks for the entrance animation. Before spin end, chili result data becomes a
 * flame win. The end of free spins turns the mode off, either by flagging that flame win or, with
 * no chilis, by a bare win that only asks for the exit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class DragonChiliDirector : ISideExperienceDirector
	{
		/// <summary>
		/// Set by a scatter outside free spins and cleared at free-spin end. It stops a scatter
		/// during free spins from asking for a second entrance.
		/// </summary>
		bool isInFreeSpins;
		
		FreeSpinsEndCounter freeSpinsEndCounter  = new FreeSpinsEndCounter();
		
		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}
		
		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition == SideExperienceWinPosition.BEFORE_SPIN_END)
			{
				//we need this towards the normal animation after big dragon
				bool hasFSEnd = freeSpinsEndCounter.isFreeSpinsEnd(spinResult);
				
				// Only the first result data of type DRAGON_CHILI is used.
				ISideExperienceResultData resultData =  System.Linq.Enumerable.FirstOrDefault(spinResult.resultSet.GetSideExperiencesResultData(), x => x.type == SideExperienceDataType.DRAGON_CHILI);
				
				List<ISideExperienceSymbolData> chiliSymbols = spinResult.resultSet.GetSideExperienceSymbolData().FindAll(x => x.type == SideExperienceDataType.DRAGON_CHILI);
				
				if (resultData != null)
				{
					DragonChiliSideExperienceData ChiliData = resultData as DragonChiliSideExperienceData;
					
					DragonChiliSideExperienceWin win = new DragonChiliSideExperienceWin(ChiliData.cascadePatterns);

					foreach(ISideExperienceSymbolData chiliSymbol in chiliSymbols)
					{
						DragonChiliResultSymbolData chili = chiliSymbol as DragonChiliResultSymbolData;
						
						// A failed cast is only logged; the null entry is still added to the win.
						if (chili == null)
							Debug.LogError("Chili symbol is null");
						
						win.chilis.Add(chili);
					}
					
					// A last free spin with chilis carries both the flame data and the exit flag
					// in one win.
					win.SwitchToNormalAnim =  hasFSEnd;
					if (hasFSEnd)
						isInFreeSpins = false;

					return win;
				}
				else if(hasFSEnd && isInFreeSpins)
				{
					isInFreeSpins = false;
					
					// Has no cascade patterns; the displayer reads only the flag for this win.
					return new DragonChiliSideExperienceWin(null) {SwitchToNormalAnim = true};
				}
			}
			else if (winPosition == SideExperienceWinPosition.AFTER_SCATTER_DISPLAY)
			{
				if (spinResult.hasScatter && !isInFreeSpins)
				{
					isInFreeSpins = true;
					return new DragonChiliSideExperienceWin(null) {SwitchToScatterAnim = true};
				}
			}
			
			return null;
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
			
		}
		
	}
}
