/*
 * Holds the quick-hit jackpot items and forwards amounts, status, bet requirements and tooltip
 * settings to them. Each jackpot type maps to a fixed slot in jackpotItems, so the array order set
 * in the inspector matters. Types without an item are skipped silently, and
 * getJackpotItemCurrentValue returns 0 for them. setJackpotsBetRequirements also stores the line
 * count and feature tax used to turn a per-line minimum into a total bet.
 */
using UnityEngine;

namespace MelriRia
{
    public class QuickHitJackpotGUI : MonoBehaviour
    {
        public QuickHitJackpotItem[] jackpotItems;

        public bool ShouldDisplayMinimumTotalBet;

        private int m_NumberOfLines;

        private float m_FeatureTax;

        public void setQuickHitJackpotAmount( eJackpotType jackpotType ,  long amount ){
            QuickHitJackpotItem item = getJackpotItemFromJackpotType (jackpotType);
            if (item != null) {
                item.setAmountForJackpot (amount);
            }
        }

        public void setQuickHitJackpotStatus( eJackpotType jackpotType ,  bool status ){
            QuickHitJackpotItem item = getJackpotItemFromJackpotType (jackpotType);
            if (item != null) {
                item.setStatusForJackpot (status);
            }
        }

        public long getJackpotItemCurrentValue (eJackpotType jackpotType) {

            QuickHitJackpotItem item = getJackpotItemFromJackpotType (jackpotType);

            if (item != null) {
                return item.currentJackpotAmount;
            }

            return 0;
        }

        /// <summary>
        /// Types 4 to 9 map to slots 0 to 5 and need at least six items. Type 3 uses slot 6 only
        /// when the array has a seventh item, and otherwise gets null.
        /// </summary>
        private QuickHitJackpotItem getJackpotItemFromJackpotType (eJackpotType jackpotType) {
            switch (jackpotType) {
                case eJackpotType.QUICK_HIT_JACKPOT_4:
                    return jackpotItems [0];
                case eJackpotType.QUICK_HIT_JACKPOT_5:
                    return jackpotItems [1];
                case eJackpotType.QUICK_HIT_JACKPOT_6:
                    return jackpotItems [2];
                case eJackpotType.QUICK_HIT_JACKPOT_7:
                    return jackpotItems [3];
                case eJackpotType.QUICK_HIT_JACKPOT_8:
                    return jackpotItems [4];
                case eJackpotType.QUICK_HIT_JACKPOT_9:
                    return jackpotItems [5];
                case eJackpotType.QUICK_HIT_JACKPOT_3:
                    if (6 < jackpotItems.Length) {
                        return jackpotItems [6];
                    }
                    else {
                        return null;
                    }
                default:
                    return null;
            }
        }

        public void setJackpotsBetRequirements(QuickHitJackpotParams[] quickHitJackpots, int numberOfLines, float featureTax) {
            m_NumberOfLines = numberOfLines;
            m_FeatureTax = featureTax;

            foreach (QuickHitJackpotParams param in quickHitJackpots) {
                // Params whose type has no slot are ignored.
                QuickHitJackpotItem item = getJackpotItemFromJackpotType (param.jackpotType);
                if (item != null) {
                    item.minimumBetRequirement = param.minimumBet;
                    // This scales the per-line minimum to a total bet. For example, minimumBet 10,
                    // 20 lines and tax 0.5 give 10 × (20 + 20 × 0.5) = 300, which the int cast
                    // truncates.
                    if (ShouldDisplayMinimumTotalBet) {
                        item.minimumBetRequirement = (int)(param.minimumBet*(m_NumberOfLines+m_NumberOfLines*featureTax));
                    }
                }   
            }
        }

        public void shouldEnableToolTips (bool shouldEnableTooltips)
        {
            // Null slots are skipped.
            for(int i=0; i<jackpotItems.Length; i++) {
                if (jackpotItems[i] != null)
                    jackpotItems[i].shouldEnableTooltips(shouldEnableTooltips);
            }
        }
    }
}
