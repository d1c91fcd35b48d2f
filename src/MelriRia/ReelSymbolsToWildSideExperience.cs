/*
 * Puts each result symbol that carries a SYMBOLS_TO_WILD_EXPERIENCE entry back to the entry's
 * pre-change symbol, and records the symbol and this reel on the entry. HandleResultSymbol stores
 * both references first and then redraws the symbol with the sprite names of preSymbolType at the
 * machine's height configuration. The reel reference lets code reading the entry know which reel
 * the symbol sits on. The other members are empty, and shouldAnimateReel returns true.
 */
using System.Collections.Generic;


namespace MelriRia
{
	public class ReelSymbolsToWildSideExperience : ISideExperienceOnReel
	{										
		private MachineSettings m_MachineSettings;
		/// <summary>
		/// Given at construction and copied onto every matching entry.
		/// </summary>
		private Reel m_Reel;
		
		public ReelSymbolsToWildSideExperience( 
		                         MachineSettings machine_settings,
		                         Reel reel)
		{		
			m_MachineSettings = machine_settings;
			m_Reel = reel;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE)
				{						
					SymbolsToWildSideExperienceSymbolData symbolsToWildSymbolData  = (SymbolsToWildSideExperienceSymbolData)sideExperienceData;							
					int preSymbolType = symbolsToWildSymbolData.preSymbolType;				
					// Assigned before setSymbol, so the entry holds the same Symbol object that is
					// redrawn just below.
					symbolsToWildSymbolData.symbol = symbol;
					symbolsToWildSymbolData.reel = m_Reel;						
					List<string> symbolSpriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)preSymbolType);				
					symbol.setSymbol(preSymbolType, symbolSpriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);						
				}										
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
		public void HandleStripList(List<Symbol> stripList)
		{
		}
	}
}
