/*
 * Consecutive-wins handling wraps a wild-path handler and forwards HandleResultSymbol, Reset and
 * OnReelMovementStop to it. For CONSECUTIVE_WINS entries it also records which symbols may turn
 * wild, redraws the symbol with a "_wild" sprite when ShouldChange is set, and links the reel and
 * symbol. HandleStripList then swaps matching strip sprites using the last recorded list, so it
 * changes nothing until HandleResultSymbol has stored one.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ReelConsecutiveWinsSideExperience : ISideExperienceOnReel
    {
        private MachineSettings m_machineSettings;
        private ReelWildPathSideExperience m_reelWildPathSideExperience;
        private Reel m_reelObject;
        /// <summary>
        /// Replaced by each CONSECUTIVE_WINS entry seen, so the last one wins; it persists across
        /// spins until replaced.
        /// </summary>
        private List<OddsData.SYMBOLS> wildSymbolsList;

        public ReelConsecutiveWinsSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reelObject)
        {
            m_reelObject = reelObject;
            m_machineSettings = machineSettings;
            m_reelWildPathSideExperience = new ReelWildPathSideExperience(resourceRequestTag, machineSettings, reelObject);
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            m_reelWildPathSideExperience.HandleResultSymbol(symbol, symbolData);
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.CONSECUTIVE_WINS)
                {
                    var consecutiveWinsSideExperienceSymbolData = ((ConsecutiveWinsSideExperienceSymbolData)iSideExperience);
                    wildSymbolsList = consecutiveWinsSideExperienceSymbolData.AvailableSymbolToChange;
                    if (consecutiveWinsSideExperienceSymbolData.ShouldChange)
                    {
                        var origSymbolIdentifier = consecutiveWinsSideExperienceSymbolData.OrigSymbolIdentifier;
                        var symbolSpritesByIdList = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)origSymbolIdentifier);
                        // The first sprite name of the original symbol plus "_wild"; "cherry"
                        // becomes "cherry_wild", and the sprite collection must hold that name.
                        var wildSymbolWithSpriteList = new List<string> { symbolSpritesByIdList[0] + "_wild" };
                        symbol.setSymbol(origSymbolIdentifier, wildSymbolWithSpriteList, m_machineSettings.HEIGHT_CONFIGURATION);
                    }
                    consecutiveWinsSideExperienceSymbolData.Reel = m_reelObject;
                    consecutiveWinsSideExperienceSymbolData.Symbol = symbol;
                }
            }
        }

        public void Reset()
        {
            m_reelWildPathSideExperience.Reset();
        }
        public void OnReelMovementStop(int reelIndex)
        {
            m_reelWildPathSideExperience.OnReelMovementStop(reelIndex);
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
            // A null or empty list leaves the strip untouched.
            if (wildSymbolsList != null && wildSymbolsList.Count > 0)
            {
                List<string> wildSymbolsSpriteNames = new List<string>();
                foreach (var item in wildSymbolsList)
                {
                    var spriteNameList = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(item);
                    wildSymbolsSpriteNames.AddRange(spriteNameList);
                }

                foreach (var symbol in stripList)
                {
                    if (wildSymbolsSpriteNames.Contains(symbol.spriteName))
                    {
                        // Only the sprite changes; the symbol keeps its identifier and spriteName.
                        symbol.sprite.SetSprite(symbol.spriteName + "_wild");
                    }
                }
            }
        }
    }
}
