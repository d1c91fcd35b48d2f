/*
 * Attaches reel context to reward-from-symbol data on each landed symbol. HandleResultSymbol
 * stores the Symbol and this reel on every matching entry, and PayWheelAnimator later reads that
 * position and viewport data when it draws its boxes. The other hooks do nothing, and
 * shouldAnimateReel always lets the reel spin.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MelriRia {
    public class ReelRewardFromSymbolSideExperience : ISideExperienceOnReel
    {
        private Reel m_Reel;
     


        public ReelRewardFromSymbolSideExperience(Reel reel)
        {
            m_Reel = reel;
      
        }
        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {

        }
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var item in symbolData.sideExperiences)
            {
                if (item.type == SideExperienceDataType.REWARD_FROM_SYMBOL)
                {
                    // This is a direct cast, so an entry tagged REWARD_FROM_SYMBOL that is not
                    // that class throws InvalidCastException.
                    RewardFromSymbolSideExperienceSymbolData data = (RewardFromSymbolSideExperienceSymbolData)item;
                    data.symbol = symbol;
                    data.reel = m_Reel;
                }
            }
        }

        public void Reset()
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
