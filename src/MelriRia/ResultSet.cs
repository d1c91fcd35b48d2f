/*
 * Holds one spin's symbol grid together with its respin count, scatter and bonus flags,
 * flying-sack win and side-experience results. The grid is a SymbolsArray built from item
 * identifiers through the height configuration, from symbol-type integers mapped to default
 * identifiers, or from ready ResultSymbolData. The visual accessors return the same array as the
 * actual ones. Side experiences store data both in the set-level list and on individual symbols,
 * and CleanSideExperienceResultData clears both levels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia
{
    public class ResultSet
    {
        /// <summary>
        /// Maps item identifiers to symbol dimensions when the grid is built from strings; it is
        /// passed on unchanged to clones.
        /// </summary>
        private HeightConfiguration symbolsConfiguration;
        private List<ISideExperienceResultData> sideExperiencesResultData;
        private MachineTableDimensions machineTableDimensions;

        /// <summary>
        /// Stays zero unless setRespinForResultSet receives a positive value.
        /// </summary>
        private int numberOfRespins;

        public ResultSet(HeightConfiguration symbolsConfiguration, MachineTableDimensions machineDimensions)
        {
            this.machineTableDimensions = machineDimensions;
            this.symbolsConfiguration = symbolsConfiguration;
            sideExperiencesResultData = new List<ISideExperienceResultData>();
            SackWin = null;
        }

        public BonusResult BonusResult { get; set; }
        public bool hasRespin { get; private set; }
        public bool hasScatter { get; set; }
        public int getNumberOfRespins { get { return numberOfRespins; } }

        public SymbolsArray actualSymbolsArray { get; private set; }
        /// <summary>
        /// Null until one of the set methods has built actualSymbolsArray, so every grid accessor
        /// needs that call first.
        /// </summary>
        public ResultSymbolData[][] actualSymbols { get { return actualSymbolsArray.resultSymbols; } }

        /// <summary>
        /// Flattens the full grid to symbol ids column by column, writing -1 for null cells, so
        /// {{A,null}} with A of id 3 gives {{3,-1}}.
        /// </summary>
        public int[][] getResultSymbolsIntRepresntation()
        {
            ResultSymbolData[][] resultSymbols = actualSymbols;
            int[][] result = new int[resultSymbols.Length][];
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                result[i] = new int[resultSymbols[i].Length];
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    if(resultSymbols[i][j] == null)
                    {
                        result[i][j] = -1;
                    } else
                    {
                        result[i][j] = resultSymbols[i][j].symbolIdentifier;
                    }
                    
                }
            }

            return result;
        }

        /// <summary>
        /// The visual and actual views are the same object, so a change made through either one
        /// shows in both.
        /// </summary>
        public SymbolsArray visualSymbolsArray { get { return actualSymbolsArray; } }
        public ResultSymbolData[][] visualSymbols { get { return actualSymbolsArray.resultSymbols; } }

        /// <summary>
        /// Clears the set-level list and the side data on every symbol in the full grid, not only
        /// the visible part, so it must run after the grid has been set.
        /// </summary>
        public void CleanSideExperienceResultData()
        {
            sideExperiencesResultData.Clear();
            for (int i = 0; i < actualSymbols.Length; i++)
            {
                for (int j = 0; j < actualSymbols[i].Length; j++)
                {
                    actualSymbols[i][j].ClearSideExperienceData();
                }
            }
        }

        public FlyingSackGenerator.SackWin SackWin { get; set; }


        /// <summary>
        /// Builds a new SymbolsArray, replacing the old symbols along with any side data attached
        /// to them.
        /// </summary>
        public void setActualSymbols(string[][] symbols)
        {
            actualSymbolsArray = new SymbolsArray(symbols, symbolsConfiguration, machineTableDimensions);
        }

        public void setActualAndVisibleSymbols(string[][] symbols)
        {
            setActualSymbols(symbols);
        }

        /// <summary>
        /// Wraps the given array without copying it and without a height configuration, so
        /// UpdateSecondaryIdentifiers cannot be used on the result.
        /// </summary>
        public void setResultSymbols(ResultSymbolData[][] symbols)
        {
            actualSymbolsArray = new SymbolsArray(symbols, machineTableDimensions);
        }


        /// <summary>
        /// Turns each symbol-type integer into that type's default item identifier, for example
        /// {{0,1}} becomes the default identifiers for types 0 and 1, then builds the grid from
        /// those strings.
        /// </summary>
        public void setActualAndVisualBySymbolTypes(int[][] symbols)
        {
            string[][] idSymbols = new string[symbols.Length][];
            for (int i = 0; i < symbols.Length; i++)
            {
                idSymbols[i] = new string[symbols[i].Length];
                for (int j = 0; j < symbols[i].Length; j++)
                {
                    string symbolIdentifier = symbolsConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)symbols[i][j]);
                    idSymbols[i][j] = symbolIdentifier;
                }
            }

            setActualSymbols(idSymbols);
        }

        /// <summary>
        /// Copies each row into a new int[] through ArrayList, which boxes the values and unboxes
        /// them again in ToArray(typeof(int)).
        /// </summary>
        private int[][] cloneSymbolArray(int[][] arrayToClone)
        {
            var results = new ArrayList();

            for (int i = 0; i < arrayToClone.Length; i++)
            {
                var row = new ArrayList();

                for (int j = 0; j < arrayToClone[i].Length; j++)
                {
                    row.Add(arrayToClone[i][j]);
                }

                results.Add(row.ToArray(typeof(int)));
            }

            return (int[][])results.ToArray(typeof(int[]));
        }

        /// <summary>
        /// Rebuilds the grid from item identifiers, so the clone gets new ResultSymbolData objects
        /// without per-symbol side data. The set-level result list is a new list holding the same
        /// entries, and the sack win is copied field by field.
        /// </summary>
        public ResultSet Clone()
        {
            var clone = new ResultSet(symbolsConfiguration, machineTableDimensions);
            clone.SackWin = new FlyingSackGenerator.SackWin(SackWin.winAmount, SackWin.sackType);

            string[][] resultArray = new string[actualSymbols.Length][];
            for (int i = 0; i < actualSymbols.Length; i++)
            {
                resultArray[i] = new string[actualSymbols[i].Length];
                for (int j = 0; j < actualSymbols[i].Length; j++)
                {
                    resultArray[i][j] = actualSymbols[i][j].itemIdentifier;
                }
            }

            clone.setActualSymbols(resultArray);

            clone.sideExperiencesResultData = new List<ISideExperienceResultData>(sideExperiencesResultData);

            // Goes through the setter, so a respin count of zero leaves the clone's hasRespin
            // false.
            clone.setRespinForResultSet(numberOfRespins);
            return clone;
        }
        /// <summary>
        /// Every symbol is preceded by a comma and every column ends with a newline, so a column of
        /// A and B prints ",A,B\n".
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            for (int i = 0; i < actualSymbols.Length; i++)
            {
                for (int j = 0; j < actualSymbols[i].Length; j++)
                {
                    result += "," + actualSymbols[i][j].itemIdentifier;
                }
                result += "\n";
            }

            return result;
        }

        public void AddSideExperienceResultData(ISideExperienceResultData sideExperienceResultData)
        {
            sideExperiencesResultData.Add(sideExperienceResultData);
        }

        public List<ISideExperienceResultData> GetSideExperiencesResultData()
        {
            return sideExperiencesResultData;
        }

        /// <summary>
        /// Gathers the side data of every symbol in the full grid, column by column, into one list.
        /// </summary>
        public List<ISideExperienceSymbolData> GetSideExperienceSymbolData()
        {
            List<ISideExperienceSymbolData> resultSymbolSideExperiences = new List<ISideExperienceSymbolData>();

            actualSymbolsArray.getResultSymbolsList().ForEach((ResultSymbolData symbolData) =>
            {
                resultSymbolSideExperiences.AddRange(symbolData.sideExperiences);
            });

            return resultSymbolSideExperiences;
        }

        /// <summary>
        /// Zero and negative values are ignored, so once hasRespin is set this method never clears
        /// it.
        /// </summary>
        public void setRespinForResultSet(int numberOfRespins)
        {
            if (numberOfRespins > 0)
            {
                hasRespin = true;
                this.numberOfRespins = numberOfRespins;
            }
        }
    }
}
