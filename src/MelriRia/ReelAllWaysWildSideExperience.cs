/*
 * Decides whether a reel spins during the all-ways-wild experience. shouldAnimateReel returns
 * false when a reel's column is filled with one configured item in both the previous and the
 * current result, so that reel stays still. HandleResultSymbol links each ALL_WAYS_WILD_EXPERIENCE
 * entry to its symbol. The configuration is read once in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelAllWaysWildSideExperience : ISideExperienceOnReel
    {
        private MachineSettings machineSettings;
        /// <summary>
        /// Cached at construction, so later changes to the settings' configuration are not seen.
        /// </summary>
        AllWaysWildConfiguration config;

        string[] targetSymbols;
        private bool m_BlockReel;
        public ReelAllWaysWildSideExperience(MachineSettings machineSettings)
        {
            this.machineSettings = machineSettings;
            config = machineSettings.data.sideExperiencesConfiguration.allWaysWildConfiguration;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            m_BlockReel = false;
            foreach (var iSideExperience in symbolData.sideExperiences)
            {
                if (iSideExperience.type == SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE)
                {
                    var symbolDataSideExperience = ((AllWaysWildSideExperienceSymbolData)iSideExperience);
                    symbolDataSideExperience.Symbol = symbol;
                    m_BlockReel = true;
                }
            }
        }

        public void Reset()
        {
        }
        public void OnReelMovementStop(int reelIndex)
        {
        }

        /// <summary>
        /// True when every cell's identifier matches, for example [W,W,W] against W; [W,A,W] gives
        /// false. An empty column, or the feature being off, also gives true.
        /// </summary>
        private bool isSymbolsColumnEqualsItem(ResultSymbolData[] column, string itemIdentifier)
        {
            if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
            {
                for (int i = 0; i < column.Length; i++)
                {
                    if (column[i].itemIdentifier != itemIdentifier)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            // Without a previous result, as on the first spin, the reel always animates.
            if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience && previousSpinResult != null)
            {
                // Scatter mode holds the reel when the scatter item fills the column in both
                // spins, or when the reel item filled it before and the scatter item fills it now.
                // The loop bound comes from itemIdentifiersForReel but also indexes
                // itemIdentifiersForReelScatter, so that array needs at least the same length.
                if (config.onlyInScatter)
                {
                    for (int i = 0; i < config.itemIdentifiersForReel.Length; i++)
                    {
                        bool scatter = isSymbolsColumnEqualsItem(previousSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReelScatter[i]) &&
                            isSymbolsColumnEqualsItem(currentSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReelScatter[i]);

                        bool scatter1 = isSymbolsColumnEqualsItem(previousSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReel[i]) &&
                            isSymbolsColumnEqualsItem(currentSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReelScatter[i]);

                        if (scatter || scatter1)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Without scatter mode, only the same reel item filling the column in both
                    // spins holds the reel.
                    for (int i = 0; i < config.itemIdentifiersForReel.Length; i++)
                    {
                        bool noScatter = isSymbolsColumnEqualsItem(previousSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReel[i]) &&
                            isSymbolsColumnEqualsItem(currentSpinResult.resultSet.actualSymbols[reelIndex], config.itemIdentifiersForReel[i]);

                        if (noScatter)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }
        public void HandleStripList(List<Symbol> stripList)
        {
            return;
        }
    }
}
