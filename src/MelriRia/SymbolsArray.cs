/*
 * Wraps the jagged grid of ResultSymbolData, indexed as [column][row], and offers views of it
 * trimmed to the machine's reel lengths. The grid is either built from item identifiers, looking
 * up each one's dimension in the height configuration, or taken as a ready array. The trimmed
 * views copy the arrays but share the symbol objects, so changes made through them reach the
 * stored grid.
 */
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class SymbolsArray
    {
        private MachineTableDimensions machineTableDimensions;
        private HeightConfiguration heightConfiguration;

        /// <summary>
        /// Keeps the array as given and stores no height configuration.
        /// </summary>
        public SymbolsArray(ResultSymbolData[][] resultSymbols, MachineTableDimensions machineTableDimensions)
        {
            this.machineTableDimensions = machineTableDimensions;
            this.resultSymbols = resultSymbols;
        }

        /// <summary>
        /// Each identifier's dimension supplies the numeric symbol id and the secondary identifiers
        /// of the new ResultSymbolData; a missing dimension is logged before it is used.
        /// </summary>
        public SymbolsArray(string[][] identifiers, HeightConfiguration symbolConfiguration, MachineTableDimensions machineTableDimensions)
        {
            heightConfiguration = symbolConfiguration;
            this.machineTableDimensions = machineTableDimensions;
            resultSymbols = new ResultSymbolData[identifiers.Length][];
            for (int i = 0; i < identifiers.Length; i++)
            {
                resultSymbols[i] = new ResultSymbolData[identifiers[i].Length];

                for (int j = 0; j < identifiers[i].Length; j++)
                {
                    SymbolDimensions dimension = symbolConfiguration.getSymbolDimensionByItemId(identifiers[i][j]);
                    if (dimension == null)
                    {
                        LogManager.sharedManager.LogError("could not find dimension for:" + identifiers[i][j]);
                    }

                    resultSymbols[i][j] = new ResultSymbolData(identifiers[i][j], (int)dimension.symbolIdentifier, dimension.secondaryIdentifiers);
                }
            }
        }

        public ResultSymbolData[][] resultSymbols { get; private set; }

        /// <summary>
        /// Keeps the first reelLengths[c] rows of each column c below numOfColumns; a stored column
        /// of 5 rows with reel length 3 gives rows 0–2. Outer slots from numOfColumns up to
        /// resultSymbols.Length stay null.
        /// </summary>
        public ResultSymbolData[][] getResultSymbolsWithinDimensions()
        {
            ResultSymbolData[][] filteredSymbols = new ResultSymbolData[resultSymbols.Length][];

            for (int columnIdx = 0; columnIdx < machineTableDimensions.numOfColumns; columnIdx++)
            {
                int filteredColumnHeight = machineTableDimensions.reelLengths[columnIdx];

                filteredSymbols[columnIdx] = new ResultSymbolData[filteredColumnHeight];

                for (int symbolIdx = 0; symbolIdx < filteredColumnHeight; symbolIdx++)
                {
                    filteredSymbols[columnIdx][symbolIdx] = resultSymbols[columnIdx][symbolIdx];
                }
            }

            return filteredSymbols;
        }

        /// <summary>
        /// Refreshes each symbol's secondary list from its dimension; it relies on
        /// heightConfiguration, which only the identifier constructor sets.
        /// </summary>
        public void UpdateSecondaryIdentifiers()
        {
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    SymbolDimensions dimension = heightConfiguration.getSymbolDimensionByItemId(resultSymbols[i][j].itemIdentifier);
                    if (dimension == null)
                    {
                        LogManager.sharedManager.LogError("could not find dimension for:" + resultSymbols[i][j].itemIdentifier);
                    }
                    resultSymbols[i][j]._secondarySymbols = new List<OddsData.SYMBOLS>(dimension.secondaryIdentifiers);
                }
            }
        }

        /// <summary>
        /// Flattens the full grid column by column, including rows beyond the reel lengths.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsList()
        {
            List<ResultSymbolData> result = new List<ResultSymbolData>();
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    result.Add(resultSymbols[i][j]);
                }
            }

            return result;
        }

        /// <summary>
        /// Same order as getResultSymbolsList but limited to the trimmed view.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsListWithinDimensions()
        {
            List<ResultSymbolData> result = new List<ResultSymbolData>();
            ResultSymbolData[][] resultSymbols = getResultSymbolsWithinDimensions();
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    result.Add(resultSymbols[i][j]);
                }
            }

            return result;
        }
    }
}
