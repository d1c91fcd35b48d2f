/*
 * Attaches the displayed Symbol and its owning reel to each Cluedo marker as result symbols are
 * handled. This gives the animation controller's outline drawing the symbol position and reel
 * viewport it reads. One instance serves the single reel fixed at construction. The other reel
 * hooks are empty, and shouldAnimateReel returns true.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class ReelCluedoSideExperience : ISideExperienceOnReel
    {
		private Reel m_Reel;

		public ReelCluedoSideExperience(Reel reel)
		{
			m_Reel = reel;
		}

        #region ISideExperienceOnReel implementation

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            // Every CLUEDO entry on the symbol is updated, not just the first, and each one gets
            // both the symbol and this reel.
            foreach (ISideExperienceSymbolData data in symbolData.sideExperiences)
            {
                if (data.type == SideExperienceDataType.CLUEDO)
                {
                    CluedoSideExperienceSymbolData cluedoData = (CluedoSideExperienceSymbolData)data;
                    cluedoData.Symbol = symbol;
                    cluedoData.Reel = m_Reel;
                }
            }
        }

        public void Reset()
        {
            
        }

        #endregion

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void OnReelMovementStop(int reelIndex)
        {
            
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }

        public void HandleStripList(List<Symbol> stripList)
        {

        }
    }
}
