using System.Collections.Generic;

namespace MelriRia
{
	public class ReelGoldenReels : ISideExperienceOnReel
	{
		private Reel m_Reel;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reel">Side experience reel.</param>
		public ReelGoldenReels(Reel reel)
		{
			m_Reel = reel;
		}

		/// <summary>
		/// Sets the cascade symbol.
		/// </summary>
		/// <param name="animationSymbol">Animation symbol.</param>
		/// <param name="resultSymbolData">Result symbol data.</param>
		/// <param name="symbolSpriteNames">Symbol sprite names.</param>
		/// <param name="machineSettings">Machine settings.</param>
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames,
		                             MachineSettings machineSettings)
		{
			// Unused
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			foreach(ISideExperienceSymbolData data in symbolData.sideExperiences)
			{
				// Only fills golden reels data entries; other side experiences' data on the same
				// symbol is left alone.
				if(data.type == SideExperienceDataType.GOLDEN_REELS_DATA)
				{
					GoldenReelsSymbolData reel_symbol = (GoldenReelsSymbolData) data;
					reel_symbol.symbol = symbol;
					reel_symbol.reel = m_Reel;
				}
			}
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{
			// Unused
		}

		/// <summary>
		/// Raises the reel movement stop event.
		/// </summary>
		/// <param name="reelIndex">Reel index.</param>
		public void OnReelMovementStop(int reelIndex)
		{
			// Unused
		}

		/// <summary>
		/// Determines whether this instance should animate the reel.
		/// </summary>
		/// <returns><c>true</c> if this instance should animate the specified reel index; otherwise, <c>false</c>.</returns>
		/// <param name="previousSpinResult">Previous spin result.</param>
		/// <param name="currentSpinResult">Current spin result.</param>
		/// <param name="reelIndex">Reel index.</param>
		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
			// Unused
		}

		public void HandleStripList(List<Symbol> stripList)
		{
		    // Unused
		}
	}
}
