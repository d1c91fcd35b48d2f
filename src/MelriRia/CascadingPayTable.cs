/*
 * Builds a table of payouts per symbol and answers lookups on it; each symbol holds at most one
 * value array per value type, and the array index is the match count. The constructor fills the
 * table either from machine settings data, choosing the free-spin scatter array when asked and
 * available, or from a hard-coded layout picked by table type and, for 3x5, by cascade settings.
 * Every path goes through setDataForSymbol, and the finished table is logged via ToString.
 * Afterwards getPayTableValue reads one entry, getBetMultiplierWin scales it by the bet, and
 * getPaytableValues returns a symbol's whole list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace MelriRia
{
    public class CascadingPayTable : IPayTable
    {
        /// <summary>
        /// Set only when the table comes from settings data; on the hard-coded paths it keeps the
        /// enum's default value, and getBetMultiplierWin checks it for DECIMAL.
        /// </summary>
        private PayTableData.TYPE m_Type;

        public CascadingPayTable(MachineSettings machineSettings, bool isFreeSpinsTable = false)
        {
            MachineTableType machineType = machineSettings.MACHINE_TABLE_TYPE;
            // Must exist before any setDataForSymbol call, since every branch below writes through
            // it.
            tableData = new Dictionary<OddsData.SYMBOLS, System.Collections.Generic.List<PayTableValue>>();
            // This fresh configuration is kept only on the hard-coded paths; the data-driven
            // branch replaces it at the end.
            combinationConfiguration = new CombinationConfiguration();
            combinationConfiguration.hasSymbolCombination = false; //Regular symbol combinations do not exist.

            if (machineSettings.payTableData.useTableData)
            {
                m_Type = machineSettings.payTableData.type;
                // Scatter data is used only when isFreeSpinsTable and useScatterTableData are both
                // true; a free-spin table with useScatterTableData false still reads the regular
                // data array.
                SymbolPayData[] payTableData = isFreeSpinsTable && machineSettings.payTableData.useScatterTableData
                    ? machineSettings.payTableData.scatterData
                    : machineSettings.payTableData.data;
                for (int i = 0, count = payTableData.Length; i < count; i++)
                {
                    var symbolPayData = payTableData[i];
                    // Entries go in array order, so if the settings list the same symbol and value
                    // type twice, the first is kept and the second is logged as an error and
                    // dropped.
                    setDataForSymbol(symbolPayData.symbolIdentifier, symbolPayData.pay, symbolPayData.valueType);
                }

                // Replaces the configuration built above. lowPayoutThreshold and
                // highPayoutThreshold are not assigned on this path and stay 0.
                combinationConfiguration = machineSettings.payTableData.combinationConfiguration;
            }
            else
            {
                // Any table type other than 4x5 and 3x3, including 3x5 itself, gets the 3x5
                // layout.
                switch (machineType)
                {
                    case MachineTableType.TABLE_3X5:
                        buildTableDataFor3x5Machine(machineSettings);
                        break;

                    case MachineTableType.TABLE_4X5:
                        buildTableDataFor4x5Machine();
                        break;

                    case MachineTableType.TABLE_3X3:
                        buildTableDataFor3x3Machine();
                        break;

                    default:
                        buildTableDataFor3x5Machine(machineSettings);
                        break;
                }
            }

            // Runs on every construction, so the whole table is formatted and logged each time a
            // pay table is built.
            LogManager.sharedManager.Log("PayTable Created: \n" + ToString());
        }

        /// <summary>
        /// Keyed by symbol; each list holds one PayTableValue per value type, because
        /// setDataForSymbol refuses a second entry of a type already present.
        /// </summary>
        public Dictionary<OddsData.SYMBOLS, System.Collections.Generic.List<PayTableValue>> tableData { get; private set; }

        /// <summary>
        /// The 3x5 and 4x5 layouts set these to 50 and 100, and the 3x3 layout to 5 and 20; they
        /// remain 0 when the table is data-driven or no 3x5 branch matches.
        /// </summary>
        public int lowPayoutThreshold { get; private set; }

        public int highPayoutThreshold { get; private set; }

        public CombinationConfiguration combinationConfiguration { get; private set; }

        private void buildTableDataFor3x5Machine(MachineSettings machineSettings)
        {
            // With disabelSpecialSymbolsOnCascade true the layout depends on CASCADE_TYPE: SIMPLE
            // and MATCH_ANY share one set and BURSTING has another. Any other cascade type adds no
            // symbols and leaves both thresholds at 0.
            if (machineSettings.data.disabelSpecialSymbolsOnCascade)
            {
                if (machineSettings.CASCADE_TYPE == CascadeType.SIMPLE ||
                    machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY)
                {
                    // Each array is indexed by match count, so NORMAL_1 here has multiplier 0, 5,
                    // 35, 200 or 800 for 0 to 4 matches; a count of 5 or more falls outside the
                    // array, and getPayTableValue returns 0.
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] {0, 5, 35, 200, 800},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] {0, 3, 30, 150, 600},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] {0, 2, 25, 100, 400},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] {0, 0, 20, 70, 200},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 0, 15, 50, 150},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] {0, 0, 10, 35, 100},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] {0, 0, 7, 20, 60},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] {0, 0, 5, 15, 40},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);

                    setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] {0, 10, 50, 200, 1000},
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);

                    // SCATTER, BONUS and JACKPOT are stored as SPECIAL, so getBetMultiplierWin
                    // finds no BET_MULTIPLIER entry for them and returns 0 after logging an error;
                    // their numbers are read through getPayTableValue with SPECIAL.
                    setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] {0, 0, 5, 10, 15},
                        PayTableValue.PayTableValueType.SPECIAL);

                    setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] {0, 0, 1, 2, 3 },
                        PayTableValue.PayTableValueType.SPECIAL);

                    setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 },
                        PayTableValue.PayTableValueType.SPECIAL);

                    lowPayoutThreshold = 50;
                    highPayoutThreshold = 100;
                }
                else if (machineSettings.CASCADE_TYPE == CascadeType.BURSTING)
                {
                    // The BURSTING set keeps the same WILD and special rows as the other 3x5 sets;
                    // only the NORMAL rows differ.
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 30, 150, 1200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 25, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 80, 250 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 15, 60, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 12, 40, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 35, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 7, 25, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 20, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

                    setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 },
                        PayTableValue.PayTableValueType.BET_MULTIPLIER);

                    setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 },
                        PayTableValue.PayTableValueType.SPECIAL);

                    setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 },
                        PayTableValue.PayTableValueType.SPECIAL);

                    setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 },
                        PayTableValue.PayTableValueType.SPECIAL);

                    lowPayoutThreshold = 50;
                    highPayoutThreshold = 100;
                }
            }
            else
            {
                // This 3x5 layout is used whenever disabelSpecialSymbolsOnCascade is false,
                // regardless of CASCADE_TYPE.
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
                setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

                setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 },
                    PayTableValue.PayTableValueType.BET_MULTIPLIER);

                setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 },
                    PayTableValue.PayTableValueType.SPECIAL);

                setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 },
                    PayTableValue.PayTableValueType.SPECIAL);

                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 },
                    PayTableValue.PayTableValueType.SPECIAL);

                lowPayoutThreshold = 50;
                highPayoutThreshold = 100;
            }
        }

        /// <summary>
        /// Takes no settings; it has the same WILD and special rows as the 3x5 layouts and the same
        /// 50 and 100 thresholds.
        /// </summary>
        private void buildTableDataFor4x5Machine()
        {
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 25, 200, 600 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 400 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 100, 200 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 40, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 7, 25, 120 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 5, 15, 80 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 3, 10, 50 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);

            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);

            setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }

        private void buildTableDataFor3x3Machine()
        {
            // The 3x3 arrays have three entries, so only match counts 0 to 2 return values; for
            // example NORMAL_1 with 2 matches gives multiplier 60.
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 6, 60 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 40 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 4, 30 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 15 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 8 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 2 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 150 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);

            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);

            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);

            // JACKPOT is registered with all zeros, so on this layout lookups for counts 0 to 2
            // return 0 without logging an error.
            setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] {0, 0, 0}, PayTableValue.PayTableValueType.SPECIAL);

            lowPayoutThreshold = 5;
            highPayoutThreshold = 20;
        }

        public override string ToString()
        {
            string s = string.Empty;
            // Walks numeric enum values from 0 up to one less than the number of table entries,
            // casting each to a symbol. Each output line holds the name, then each value type
            // followed by its values, each value ending in a comma, e.g. "WILD BET_MULTIPLIER
            // 0,10,50,200,1000,". A symbol missing from the table prints its name alone.
            for (int i = 0; i < tableData.Count; i++)
            {
                var symbol = (OddsData.SYMBOLS)i;
                s += symbol.ToString() + " ";
                if (tableData.ContainsKey(symbol))
                {
                    foreach (var payTableValue in tableData[symbol])
                    {
                        s += payTableValue.type.ToString() + " ";
                        for (int j = 0; j < payTableValue.values.Length; j++)
                        {
                            s += payTableValue.values[j] + ",";
                        }
                    }
                }

                s += "\n";
            }

            return s;
        }

        public System.Collections.Generic.List<PayTableValue> getPaytableValues(OddsData.SYMBOLS symbol)
        {
            // Uses the dictionary indexer, so an absent symbol throws KeyNotFoundException rather
            // than getting the log-and-zero fallback of getPayTableValue.
            return tableData[symbol];
        }

        /// <summary>
        /// This function tries to add a set of values for a symbol. In case there are already values for that symbol it throw error on a log mananger of that type.
        /// Doesnt modify any values at all, just inserts for the first time
        /// </summary>
        /// <param name='symbol'>Symbol.</param>
        /// <param name='matchResult'>Values per number of matches.</param>
        /// <param name='valueType'>Value type.</param>
        private void setDataForSymbol(OddsData.SYMBOLS symbol, int[] matchResult, [Optional] [DefaultParameterValue(PayTableValue.PayTableValueType.BET_MULTIPLIER)] PayTableValue.PayTableValueType valueType)
        {
            // The symbol's list is created on first use; later calls with a different value type
            // append to the same list.
            if (!tableData.ContainsKey(symbol))
            {
                tableData.Add(symbol, new System.Collections.Generic.List<PayTableValue>());
            }

            bool containsValues = tableData[symbol].Exists(match => match.type == valueType);
            if (containsValues)
            {
                LogManager.sharedManager.LogError("PayTable tried to insert two of the same value type for symbol:" + symbol.ToString());
                return;
            }

            // The array is stored as given, not copied, so later changes to the caller's array
            // show up in lookups.
            tableData[symbol].Add(new PayTableValue(valueType, matchResult));
        }

        public long getBetMultiplierWin(OddsData.SYMBOLS symbol, long bet, int matches)
        {
            // A missing entry or an out-of-range count yields multiplier 0, so the win is 0 and an
            // error is logged.
            long betMultiplier = getPayTableValue(symbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, matches);
            // DECIMAL tables scale the multiplier by 0.1: multiplier 5 with bet 3 gives 5 × 0.1 ×
            // 3 = 1.5, which the cast truncates to 1. Other tables return the plain product, 5 × 3
            // = 15.
            if(m_Type == PayTableData.TYPE.DECIMAL)
            {
                return (long)(betMultiplier * 0.1 * bet);
            }

            return betMultiplier * bet;
        }

        public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches)
        {
            if (tableData.ContainsKey(symbol))
            {
                PayTableValue payTableValue = tableData[symbol].Find(value => value.type == valueType);
                // A negative match count passes this check and makes the array access throw
                // IndexOutOfRangeException, so callers must pass 0 or more. Counts at or past the
                // array length fall through to the error log and return 0.
                if (payTableValue != null && matches < payTableValue.values.Length)
                {
                    return payTableValue.values[matches];
                }
            }

            LogManager.sharedManager.LogError("Could Not Find PayTable Value For Symbol:" + symbol.ToString() + " withType:" + valueType.ToString());
            return 0;
        }
    }
}
