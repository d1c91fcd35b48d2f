/*
 * Decides whether a reel animates on a spin; only reel index 2 depends on free-spin state, and
 * every other reel always animates. A running free-spin count tracks scatter awards and is
 * decremented once for each call on reel 2 while it is above zero. Reel 2 animates on the
 * triggering spin and on the first free spin after it. It then stays still until the count runs
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelMirrorReelsSideExperience : ISideExperienceOnReel
	{
		private int freespins;
		private bool shouldStickPrefab;
		private bool isFirstFreeSpinCheck = true;

		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			if(reelIndex == 2)
			{
				if(currentSpinResult.hasScatter)
				{
					// Adds awards to the remaining count; for example, 10 awarded with 0 left
					// makes 10, and 10 - 10 is 0, so this is a fresh trigger that animates.
					freespins += currentSpinResult.freeSpins;
					// A scatter during free spins, such as 5 more with 3 left (8 - 5 = 3), is not
					// a fresh trigger and falls through to the countdown below.
					if(freespins - currentSpinResult.freeSpins <= 0)
					{
						isFirstFreeSpinCheck = true;
						return true;
					}
				}

				if(freespins > 0)
				{
					// After a trigger of 10, the next spin animates and leaves 9. The following
					// spins each take one and return false until the count reaches 0.
					if(isFirstFreeSpinCheck)
					{
						isFirstFreeSpinCheck = false;
						freespins--;
						return true;
					}
					freespins--;
					return false;
				}
				// With no free spins left, the flag is re-armed so the next trigger again animates
				// the first free spin.
				isFirstFreeSpinCheck = true;
			}
			

			return true;
		}

		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{

		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{

		}

		public void Reset()
		{

		}

		public void OnReelMovementStop(int reelIndex)
		{

		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{

		}

		public void HandleStripList(List<Symbol> stripList)
		{

		}
	}
}
