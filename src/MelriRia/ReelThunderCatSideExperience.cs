using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Reel side experience for the thunder cat machine.
	/// </summary>
	public class ReelThunderCatSideExperience:ISideExperienceOnReel
	{

		MachineSettings m_MachineSettings;
		/// <summary>
		/// The m_ reel.
		/// </summary>
		Reel m_Reel;

		/// <summary>
		/// Initializes a new instance of the <see cref="MelriRia.ReelThunderCatSideExperience"/> class.
		/// </summary>
		/// <param name="machineSettings">Machine settings.</param>
		/// <param name="reel">Reel.</param>
		public ReelThunderCatSideExperience (MachineSettings machineSettings, Reel reel)
		{
			m_MachineSettings = machineSettings;
			m_Reel = reel;
		}

		/// <summary>
		/// /Overrides the cascade symbols on the reel
		/// </summary>
		/// <param name="animationSymbol">Animation symbol.</param>
		/// <param name="resultSymbolData">Result symbol data.</param>
		/// <param name="symbolSpriteNames">Symbol sprite names.</param>
		/// <param name="machineSettings">Machine settings.</param>
		public void setCascadeSymbol (Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			return;
		}

		/// <summary>
		/// Override the end result reel symbols that are passed in from the provider.
		/// </summary>
		/// <param name="symbol">Symbol.</param>
		/// <param name="symbolData">Symbol data.</param>
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			// Tags each THUNDERCAT entry with the symbol and reel it landed on. The animation
			// controller later reads Symbol and Reel from this data, so this must run before the
			// side experience is displayed.
			foreach (ISideExperienceSymbolData symbolExperienceData in symbolData.sideExperiences) {
				if (symbolExperienceData.type == SideExperienceDataType.THUNDERCAT_DATA) {
					// The type tag is trusted to match the class, so a mismatched entry becomes
					// null and the next line throws.
					ThunderCatSideExperienceSymbolData data = (symbolExperienceData as ThunderCatSideExperienceSymbolData);
					data.Symbol = symbol;
					data.Reel = m_Reel;
				}
			}
		}

		/// <summary>
		/// Resets the reel side experience.
		/// </summary>
		public void Reset ()
		{
		}

		/// <summary>
		/// Raises the reel movement stop event.
		/// </summary>
		/// <param name="reelIndex">Reel index.</param>
		public void OnReelMovementStop (int reelIndex)
		{
		}



		/// <summary>
		/// Whether the reel should animate for the current spin result.
		/// </summary>
		/// <returns><c>true</c>, if the reel should animate, <c>false</c> otherwise.</returns>
		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			// The first THUNDERCAT result entry decides the answer, and any later entries of that
			// type are not read.
			List<ISideExperienceResultData> seResultData = currentSpinResult.resultSet.GetSideExperiencesResultData ();
			foreach (var resultData in seResultData) {
				if (resultData.type == SideExperienceDataType.THUNDERCAT_DATA) {
					var actualData = resultData as ThunderCatSideExperienceResultData;
					// If the entry is not a ThunderCatSideExperienceResultData, the cast gives
					// null and this line throws.
					return actualData.ShouldAnimateReels;
				}
			}
			// With no THUNDERCAT result data the reel animates as usual.
			return true;
		}

		/// <summary>
		/// Modifies the reel before animation.
		/// </summary>
		/// <param name="currentSpinResult">Current spin result.</param>
		/// <param name="reelIndex">Reel index.</param>
		/// <param name="previousSpinResult">Previous spin result.</param>
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}

		/// <summary>
		/// Handles the strip list.
		/// </summary>
		/// <param name="stripList">Strip list.</param>
		public void HandleStripList (List<Symbol> stripList)
		{
		}

	}
}
