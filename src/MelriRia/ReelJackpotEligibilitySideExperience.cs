/*
 * Grays out jackpot symbols on this reel whenever the latest result symbol data marks the spin as
 * not eligible for the jackpot. HandleResultSymbol copies the flag from any JACKPOT_ELIGIBILITY
 * entry into a field. It and HandleStripList then gray out JACKPOT symbols while that field is
 * false, so strip handling uses whatever value the last result symbol left. The flag starts true,
 * so nothing is grayed before eligibility data arrives.
 */
using System.Collections.Generic;


namespace MelriRia
{
	public class ReelJackpotEligibilitySideExperience : ISideExperienceOnReel
	{					
		
		private MachineSettings m_machineSettings;
		/// <summary>
		/// Kept between calls. A symbol with no eligibility entry leaves the previous value in
		/// place.
		/// </summary>
		private bool m_isEligible = true;

		public ReelJackpotEligibilitySideExperience (MachineSettings machineSettings)
		{		
			m_machineSettings = machineSettings;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if (sideExperienceData.type == SideExperienceDataType.JACKPOT_ELIGIBILITY) {						
					JackpotEligibilitySideExperienceSymbolData jackpotEligibilitySymbolData = (JackpotEligibilitySideExperienceSymbolData)sideExperienceData;
					// With several eligibility entries on one symbol, the last one decides.
					m_isEligible = jackpotEligibilitySymbolData.IsEligible;
				}
			}

			if (symbol.dimensions.symbolIdentifier == OddsData.SYMBOLS.JACKPOT && !m_isEligible)
			{
				symbol.GrayOutSprite();
			}
		}
				
		public void Reset ()
		{			
		}
		public void OnReelMovementStop (int reelIndex)
		{
		}

		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}
		public void HandleStripList (List<Symbol> stripList)
		{
			foreach (Symbol symbol in stripList) {
				if (symbol.dimensions.symbolIdentifier == OddsData.SYMBOLS.JACKPOT && !m_isEligible)
				{
					symbol.GrayOutSprite();
				}
			}
		}
	}
}
