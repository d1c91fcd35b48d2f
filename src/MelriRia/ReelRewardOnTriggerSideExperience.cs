/*
 * Attaches reel context to reward-on-trigger data. For each side-experience entry of that type on
 * a landed symbol, HandleResultSymbol sets its Symbol and Reel to the given symbol and this reel.
 * Every other hook is empty, and shouldAnimateReel always returns true, so the reel spins as
 * usual.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MelriRia {
    public class ReelRewardOnTriggerSideExperience : ISideExperienceOnReel
    {
        private Reel m_Reel;
        public ReelRewardOnTriggerSideExperience(Reel reel)
        {
            m_Reel = reel;
        }
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var item in symbolData.sideExperiences)
            {
                if (item.type == SideExperienceDataType.REWARD_ON_TRIGGER)
                {
                    // Every matching entry is filled, not just the first; the cast throws if a
                    // tagged entry is of another class.
                    RewardOnTriggerSideExperienceSymbolData data = (RewardOnTriggerSideExperienceSymbolData)item;
                    data.Symbol = symbol;
                    data.Reel = m_Reel;
                }
            }

        }
        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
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
