/*
 * A 3D reel system that records each strip's symbol dimensions and flags bonus anticipation while
 * strips are populated. populateAllStrips counts BONUS symbols across all reels and sets
 * pendingBonusAnticipation once the count reaches the configured threshold, then populates through
 * the base class. populateStrip builds a logic strip, copies the visible symbols into stripList
 * and places the 3D animated symbols.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class Custom3DReelSystem : ReelSystem
    {
        public Dictionary<int, SymbolDimensions[]> SymbolDimensionsDict;
        public bool pendingBonusAnticipation;

        private MachineSettings m_MachineSettings = null;


        private void Awake()
        {
            SymbolDimensionsDict = new Dictionary<int, SymbolDimensions[]>();
        }

        public void Reset()
        {
            SymbolDimensionsDict.Clear();
            resetCollection();
        }

        public override void Construct(MachineSettings machineSettings)
        {
            m_MachineSettings = machineSettings;
            // Settings are stored before the base call, so populateAllStrips can read the scatter
            // threshold.
            base.Construct(machineSettings);
        }

        public override void populateAllStrips()
        {
            int bonusCount = 0;

            for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
            {
                foreach (var resultSymbol in GetsymbolsToLoad().resultSymbols[reelIndex])
                {
                    if (resultSymbol.IsOfType(OddsData.SYMBOLS.BONUS))
                    {
                        bonusCount++;
                        // Example: with a threshold of 3 and bonuses on reels 0, 2 and 4, the flag
                        // turns true at the third one. Nothing in this class sets it back to
                        // false.
                        if (bonusCount >= m_MachineSettings.data.scatterBuildupConfiguration.scattersNeededForBuildup)
                        {
                            pendingBonusAnticipation = true;
                        }
                    }
                }
            }

            base.populateAllStrips();
        }

        public override void populateStrip(int stripIndex, int numOfAddedSymbols)
        {

            Reel reel = reelsList[stripIndex];
            Reel prevReel = null;

            if (0 < stripIndex)
            {
                prevReel = reelsList[stripIndex - 1];
            }

            if (0 != numOfAddedSymbols)
            {

                int symIndex = 0;

                MelriRia.ResultSymbolData[] resultSymbolData = GetsymbolsToLoad().resultSymbols[stripIndex];

                // Symbols still needed beyond those already visible and those kept above the
                // result. For example, 10 - 3 - 2 = 5.
                int symbolsToAdd = numOfAddedSymbols - reel.symbolList.Count - reel.previousSymbolsAboveResult.Count;

                SymbolDimensions[] dimms = populateLogicStrip(stripIndex, symbolsToAdd, symIndex, resultSymbolData);
                // Dictionary.Add throws if this strip already has an entry, so Reset has to clear
                // the dictionary before strips are populated again.
                SymbolDimensionsDict.Add(stripIndex, dimms);

                for (int i = 0; i < reel.symbolList.Count; i++)
                {
                    reel.stripList.Add(reel.symbolList[i]);
                }

                reel.place3DAnimatedSymbols();
            }
        }
    }
}
