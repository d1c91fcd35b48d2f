/*
 * Pads a reel with a configured blank symbol. modifyReelBeforeAnimation restores the reel's
 * populated-symbol count each spin and then sets its parity from the top cell: even when that cell
 * is blank in both spins or in neither, odd when its blank status changes. HandleStripList
 * overwrites alternate strip entries, ahead of the final rows, with the blank symbol and its
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
/*
 * This script is responsible for handling rows padding,
 * which makes rows shift 1 symbol down/up to ensure last reel symbol shifts the way previous symbols do.
 */
namespace MelriRia
{
    public class ReelBlankSymbolsPadding : ISideExperienceOnReel
    {
        private MachineSettings m_machineSettings;
        private int numOfRows;
        private Reel m_reel;
        /// <summary>
        /// Base count captured at construction and restored each spin, so the one-step adjustments
        /// below never add up.
        /// </summary>
        private int m_numberOfPopulatedSymbols;

        public ReelBlankSymbolsPadding(MachineSettings machineSettings, Reel reel)
        {
            m_machineSettings = machineSettings;
            m_reel = reel;
            numOfRows = m_machineSettings.GetMachineTableDimensions().numOfRows;
            m_numberOfPopulatedSymbols = reel.numOfPopulatedSymbols;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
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
            // Enum name of the blank symbol, compared with the string identifiers in the result
            // columns.
            var blankSymbol = m_machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.symbolIdentifier.ToString();
            m_reel.numOfPopulatedSymbols = m_numberOfPopulatedSymbols;
            if (previousSpinResult != null)
            {
                string symbolId = previousSpinResult.resultSet.actualSymbols[reelIndex][0].itemIdentifier;
                string symbolIdCurr = currentSpinResult.resultSet.actualSymbols[reelIndex][0].itemIdentifier;
                var showPaddedSymbol = false;
                // Example with a base count of 10: previous top blank and current top "A" gives
                // odd, 11; the same blank status in both spins keeps 10, while a base of 9 would
                // become 10.
                if (symbolId != blankSymbol && symbolIdCurr != blankSymbol)
                {
                    showPaddedSymbol = true;
                }
                else if (symbolIdCurr == blankSymbol && symbolId == blankSymbol)
                {
                    showPaddedSymbol = true;
                }
                if (showPaddedSymbol)
                {
                    if (m_reel.numOfPopulatedSymbols % 2 != 0)
                    {
                        m_reel.numOfPopulatedSymbols += 1;
                    }
                }
                else
                {
                    if (m_reel.numOfPopulatedSymbols % 2 == 0)
                    {
                        m_reel.numOfPopulatedSymbols += 1;
                    }
                }
            }
        }
        public void HandleStripList(List<Symbol> stripList)
        {
            // 1 means odd indices get blanks. If entry 1 isn't already blank, entry 0 is blanked
            // and even indices are used instead.
            int evenOrOdd = 1;
            var blankSymbol = (int)m_machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.symbolIdentifier;
            List<string> spriteName = new List<string>();
            spriteName.Add(m_machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.blankSpriteName);
            // Indexes 1 and Count - numOfRows - 1 are read, so a non-empty strip must hold more
            // than numOfRows entries.
            if (stripList.Count > 0)
            {
                if (stripList[1].spriteName != m_machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.blankSpriteName)
                {
                    stripList[0].setSymbol(blankSymbol, spriteName, m_machineSettings.HEIGHT_CONFIGURATION);
                    evenOrOdd = 0;
                }

                // If the first of the final numOfRows entries isn't blank, the entry just above it
                // is blanked. With Count 20 and 3 rows, index 17 is checked and index 16 is set.
                if (stripList[stripList.Count - numOfRows].spriteName != m_machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.blankSpriteName)
                {
                    stripList[stripList.Count - numOfRows - 1].setSymbol(blankSymbol, spriteName, m_machineSettings.HEIGHT_CONFIGURATION);
                }
            }
            // With Count 20 and 3 rows, i runs from 0 to 15, so the loop never reaches the final
            // rows.
            for (int i = 0; i < stripList.Count - numOfRows - 1; i++)
            {
                if (i % 2 == evenOrOdd)
                {
                    stripList[i].setSymbol(blankSymbol, spriteName, m_machineSettings.HEIGHT_CONFIGURATION);
                }
            }
        }
    }
}
