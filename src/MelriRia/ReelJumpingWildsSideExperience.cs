/*
 * Puts each result symbol that carries a JUMPING_WILDS_EXPERIENCE entry back to the symbol it
 * showed before the jump, and hands that symbol to the entry. HandleResultSymbol looks up the
 * sprite names of the entry's pre-symbol identifier and redraws the symbol with them at the
 * machine's height configuration. It then stores the symbol on the entry so code reading the data
 * can reach the on-reel symbol. The other interface members are empty, and shouldAnimateReel
 * returns true.
 */
using System.Collections.Generic;


namespace MelriRia
{
	public class ReelJumpingWildsSideExperience : ISideExperienceOnReel
	{								
		
		private MachineSettings m_MachineSettings;
		private string m_RequestTag;
		private Reel m_Reel;
		
		public ReelJumpingWildsSideExperience( 
		                         MachineSettings machine_settings,
		                         string request_tag,		                         
		                         Reel reel)
		{		
			m_MachineSettings = machine_settings;
			m_RequestTag = request_tag;
			m_Reel = reel;
		}
		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.JUMPING_WILDS_EXPERIENCE)
				{						
					JumpingWildsSideExperienceSymbolData jumpingWildsSymbolData  = (JumpingWildsSideExperienceSymbolData)sideExperienceData;							
					int preSymbolIdentifier = jumpingWildsSymbolData.preSymbolIdentifier;				
					// The int is cast to the symbol enum only to pick its sprite names. The same
					// int goes to setSymbol.
					List<string> symbolSpriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)preSymbolIdentifier);				
					symbol.setSymbol(preSymbolIdentifier, symbolSpriteNames, m_MachineSettings.HEIGHT_CONFIGURATION);
					// Set after the redraw, so the entry refers to a symbol that already shows the
					// pre-jump look.
					jumpingWildsSymbolData.symbol = symbol;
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
