/*
 * Builds a per-symbol pay table for one slot machine configuration and answers payout lookups from
 * it. The constructor fills tableData, one list per symbol index. It takes the rows either from
 * the settings' configured SymbolPayData array or, when that is switched off, from a hard-coded
 * table chosen by MachineTableType and then by wild height, stacked symbols, constant reel, bonus
 * and progressive jackpot flags. Every row goes through setDataForSymbol, which keeps at most one
 * PayTableValue per value type for each symbol. getPayTableValue and getBetMultiplierWin index the
 * stored int array by the matches argument, and the hard-coded builders also set the low and high
 * payout thresholds. After construction the class never modifies the table itself, though
 * tableData and getPaytableValues hand out the live lists.
 */
using System.Collections.Generic;
using MelriRia;





	/// <summary>
	/// Instances are built once per machine settings and flavour (normal or free-spins), and no
	/// field keeps a reference to the MachineSettings afterwards.
	/// </summary>
	public class PayTable : IPayTable
	{
	    /// <summary>
	    /// Number format of the stored multipliers. Only the configured-data path assigns it, so
	    /// tables from the hard-coded builders keep the default value of PayTableData.TYPE, and
	    /// getBetMultiplierWin applies decimal scaling to them only if that default is DECIMAL.
	    /// </summary>
	    private PayTableData.TYPE m_Type;
	    /// <summary>
	    /// isFreeSpinsTable matters in two places. On the configured path it selects the scatter
	    /// data and the scatter combination configuration. On the hard-coded path it changes the
	    /// SCATTER SPECIAL row of the 4x5 constant-reel table. Every other builder ignores it.
	    /// </summary>
	    public PayTable(MachineSettings machineSettings, bool isFreeSpinsTable = false)
	    {


	        // One empty list per symbol index is created before any row is added, because
	        // setDataForSymbol and every lookup index tableData by the symbol enum cast to int. A
	        // symbol whose int value is SYMBOLS_NUM or more would throw.
	        tableData = new List<List<PayTableValue>>();
	        for (int i = 0; i < OddsData.SYMBOLS_NUM; i++)
	        {
	            tableData.Add(new List<PayTableValue>());
	        }

	        // Read here but used only by the hard-coded switch below.
	        MachineTableType type = machineSettings.MACHINE_TABLE_TYPE;

	        // Default combination configuration with hasSymbolCombination off. It survives only on
	        // the hard-coded path, because the configured path replaces it at the end of its
	        // block.
	        combinationConfiguration = new CombinationConfiguration();
	        combinationConfiguration.hasSymbolCombination = false;

	        bool useTableData = machineSettings.payTableData.useTableData;
	        // useTableData decides the whole source of rows: when it is true, none of the
	        // hard-coded builders run, whatever the table type.
	        if (useTableData)
	        {

	            // Scatter data is used only when isFreeSpinsTable and useScatterTableData are both
	            // true. In every other case the normal data is used, including free-spins tables
	            // that have the flag off.
	            SymbolPayData[] data = (isFreeSpinsTable && machineSettings.payTableData.useScatterTableData) ? machineSettings.payTableData.scatterData : machineSettings.payTableData.data;
	            // Only this path sets the value format that getBetMultiplierWin reads.
	            m_Type = machineSettings.payTableData.type;
	            foreach (var symbolData in data)
	            {
	                // Each entry passes through setDataForSymbol, so a second entry with the same
	                // symbol and value type is logged and dropped, and the first one wins.
	                setDataForSymbol(symbolData.symbolIdentifier, symbolData.pay, symbolData.valueType);
	            }
	            // This follows the same two-flag rule as the data choice, but the two checks are
	            // independent: a free-spins table may get scatter pay data with the normal
	            // combination configuration, or the reverse. lowPayoutThreshold and
	            // highPayoutThreshold are never assigned on this path and stay 0.
	            combinationConfiguration = (isFreeSpinsTable && machineSettings.payTableData.useScatterCombination) ? machineSettings.payTableData.combinationConfigurationScatter : machineSettings.payTableData.combinationConfiguration;
	        }
	        else
	        {
	            // On the hard-coded path each builder fills the rows and sets both thresholds. A
	            // table type not listed falls to default, which leaves every symbol list empty and
	            // both thresholds at 0. Every later lookup then logs an error and returns 0.
	            switch (type)
	            {
	                // The 3x5 builder does not stop at the table type; it also checks the machine
	                // definition and the wild height.
	                case MachineTableType.TABLE_3X5:
	                    buildTableDataFor3x5Machine(machineSettings);
	                    break;
	                case MachineTableType.TABLE_4X5:
	                    // Only the 4x5 builder receives isFreeSpinsTable.
	                    buildTableDataFor4x5Machine(machineSettings, isFreeSpinsTable);
	                    break;
	                case MachineTableType.TABLE_4X4X4X3X2:
	                    buildTableDataFor4x4x4x3x2Machine(machineSettings);
	                    break;
	                case MachineTableType.TABLE_3X4X4X4X3:
	                    buildTableDataFor3x4x4x4x3Machine(machineSettings);
	                    break;
	                case MachineTableType.TABLE_3X3:
	                // Both 3x3 variants share the same builders, and the bonus flag picks between
	                // them.
	                case MachineTableType.TABLE_3X3_CLASSIC_RETRO:
	                    if (machineSettings.BONUS_CONFIGURATION.hasBonus)
	                    {
	                        // With a bonus, the 3x3 table has eight regular symbols; without one
	                        // it has nine.
	                        buildTableDataFor3x3Machine(machineSettings);
	                    }
	                    else
	                    {
	                        buildTableDataFor3x3NoBonusMachine(machineSettings);
	                    }
	                    break;
	                case MachineTableType.TABLE_1X3:
	                    buildTableDataFor1x3Machine(machineSettings);
	                    break;
	                default:
	                    break;
	            }
	        }

	        // Logs the finished table in the ToString format. For the 1x3 table, for example, one
	        // line reads WILD BET_MULTIPLIER 0,30,300,
	        LogManager.sharedManager.Log("PayTable Created: \n" + ToString());
	    }

	    /// <summary>
	    /// The outer index is the symbol cast to int, with SYMBOLS_NUM entries. Each inner list
	    /// holds at most one PayTableValue per value type. The getter returns the live lists, so
	    /// callers can change the table.
	    /// </summary>
	    public List<List<PayTableValue>> tableData { get; private set; }

	    /// <summary>
	    /// Only the hard-coded builders assign the thresholds. Each builder sets both, and the low
	    /// value is always below the high one.
	    /// </summary>
	    public int lowPayoutThreshold { get; private set; }
	    public int highPayoutThreshold { get; private set; }

	    public CombinationConfiguration combinationConfiguration { get; private set; }

	    /// <summary>
	    /// Rows here have three entries, so a matches index of 3 or more throws in
	    /// getPayTableValue. No SCATTER, BONUS or JACKPOT rows are added, so SPECIAL lookups for
	    /// those symbols log an error and return 0.
	    /// </summary>
	    private void buildTableDataFor1x3Machine(MachineSettings machineSettings)
	    {
	        setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 200, 1000 });
	        setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 15, 25 });
	        setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 7, 15 });
	        setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 2, 4 });
	        setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 1, 2 });
	        setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 30, 300 });

	        // highPayoutThreshold 15 is the lowest high threshold set by any builder.
	        lowPayoutThreshold = 5;
	        highPayoutThreshold = 15;
	    }

	    private void buildTableDataFor3x5Machine(MachineSettings machineSettings)
	    {
	        // The machine definition from MachineDefiner selects QUAD_24W or the default branch.
	        // Inside default, the wild height picks between two tables.
	        switch (this.getMachineDefinition(machineSettings))
	        {
	            // QUAD_24W sets the same rows and thresholds as the non-tall default branch below.
	            // The values are repeated rather than shared, so an edit to one is not seen by the
	            // other.
	            case eMachineDefinition.QUAD_24W:
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 7, 50, 200, 1200 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 30, 150, 600 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 30, 100, 400 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 20, 80, 200 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 20, 60, 150 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 15, 50, 120 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 30, 70 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 20, 50 });
	                // WILD pays from index 1 here, while NORMAL_4 to NORMAL_8 start at index 2.
	                setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 15, 150, 300, 1500 });
	                // SCATTER and BONUS get only SPECIAL rows. getBetMultiplierWin therefore logs
	                // an error and returns 0 for them on this table; they must be read through
	                // getPayTableValue with SPECIAL.
	                setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	                setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	                // With progressive jackpots the JACKPOT SPECIAL row is {0,0,2,2,2}, which is
	                // nonzero from index 2. Without them it is {0,0,0,1,2}, which starts at index
	                // 3. Every builder below repeats this same choice.
	                if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	                {
	                    setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                }
	                else
	                {
	                    setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                }

	                lowPayoutThreshold = 50;
	                highPayoutThreshold = 100;
	                break;
	            default:

	                // Tall wilds (wild height above 1) lower every regular and WILD row: NORMAL_1
	                // at index 4 is 800 instead of 1200, and WILD at index 1 is 0 instead of 15.
	                // SCATTER, BONUS, JACKPOT and the thresholds match the other branch.
	                if (isTallWildsMachine(machineSettings))
	                {
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 30, 80, 800 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 3, 20, 60, 400 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 50, 200 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 15, 40, 150 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 15, 30, 100 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 20, 80 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 15, 60 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 10, 50 });
	                    setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 40, 80, 300 });
	                    setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	                    setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	                    if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	                    {
	                        setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                    }
	                    else
	                    {
	                        setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                    }

	                    lowPayoutThreshold = 50;
	                    highPayoutThreshold = 100;
	                }
	                else
	                {
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 7, 50, 200, 1200 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 30, 150, 600 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 30, 100, 400 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 20, 80, 200 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 20, 60, 150 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 15, 50, 120 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 30, 70 });
	                    setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 20, 50 });
	                    setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 15, 150, 300, 1500 });
	                    setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	                    setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	                    if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	                    {
	                        setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                    }
	                    else
	                    {
	                        setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	                    }

	                    lowPayoutThreshold = 50;
	                    highPayoutThreshold = 100;
	                }
	                break;
	        }

	       
	    }

	    /// <summary>
	    /// The branches are tested in order: stacked symbols, then tall wilds, then constant reel,
	    /// then the plain table. A machine that is both stacked and tall-wild therefore gets the
	    /// stacked table, and a tall-wild machine with a constant reel gets the tall-wild table.
	    /// </summary>
	    private void buildTableDataFor4x5Machine(MachineSettings machineSettings, bool isFreeSpinsTable)
	    {
	        if (machineSettings.HEIGHT_CONFIGURATION.isStackedSymbols())
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 25, 120, 700 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 20, 70, 500 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 15, 50, 300 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 40, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 7, 30, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 5, 20, 70 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 45 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 25 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
	            // A stacked machine with a constant reel also gets NORMAL_9 to NORMAL_11, each
	            // copying the NORMAL_8 row. Without a constant reel those symbols have no rows.
	            if (machineSettings.data.useConstantReel)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_9, new int[] { 0, 0, 3, 7, 25 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_10, new int[] { 0, 0, 3, 7, 25 });
	                setDataForSymbol(OddsData.SYMBOLS.NORMAL_11, new int[] { 0, 0, 3, 7, 25 });
	            }
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	        else if (isTallWildsMachine(machineSettings))
	        {
	            // This branch differs from the plain 4x5 table only in NORMAL_5 to NORMAL_8. For
	            // example, NORMAL_5 at index 3 is 40 here and 50 in the plain table.
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 40, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 25, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 15, 60 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	        else if (machineSettings.data.useConstantReel)
	        {
	            // There are eleven regular symbols, and NORMAL_1 to NORMAL_5 pay from index 1,
	            // which no other five-reel table here does.
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 40, 100, 200, 300 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 30, 75, 150, 250 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 30, 75, 150, 250 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 20, 50, 100, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 20, 50, 100, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 50, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 40, 125 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 10, 40, 125 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_9, new int[] { 0, 0, 5, 30, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_10, new int[] { 0, 0, 5, 20, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_11, new int[] { 0, 0, 5, 20, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
	            // SCATTER gets two rows of different value types, this BET_MULTIPLIER row and a
	            // SPECIAL row below, so both pass the duplicate check. On a non-decimal table,
	            // getBetMultiplierWin for SCATTER at index 2 with bet 100 gives 2 × 100 = 200.
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 2, 10, 20 }, PayTableValue.PayTableValueType.BET_MULTIPLIER);
	            // For free-spins tables the SPECIAL row also holds 5 at index 1. Normal tables
	            // start at index 2.
	            if (isFreeSpinsTable)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 5, 8, 15, 20 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 8, 15, 20 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	        else
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	    }

	    /// <summary>
	    /// Both branches set the same rows and the same thresholds of 50 and 100, so the tall-wild
	    /// test changes nothing here. A change meant for one kind of machine must be made in that
	    /// branch only.
	    /// </summary>
	    private void buildTableDataFor3x4x4x4x3Machine(MachineSettings machineSettings)
	    {
	        if (isTallWildsMachine(machineSettings))
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 8, 20, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	        else
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 8, 20, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	    }

	    /// <summary>
	    /// The tall-wild branch uses the 3x4x4x4x3 rows with lower thresholds of 40 and 80. The
	    /// other branch uses the plain 4x5 rows with 50 and 100.
	    /// </summary>
	    private void buildTableDataFor4x4x4x3x2Machine(MachineSettings machineSettings)
	    {
	        if (isTallWildsMachine(machineSettings))
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 8, 20, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 40;
	            highPayoutThreshold = 80;
	        }
	        else
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 50;
	            highPayoutThreshold = 100;
	        }
	    }

	    /// <summary>
	    /// Regular, WILD, SCATTER and BONUS rows have three entries, but JACKPOT rows keep five
	    /// entries like the five-reel tables. Tall wilds lower NORMAL_1 to NORMAL_3 and WILD (WILD
	    /// at index 2 is 100 rather than 200), and lower the thresholds from 10 and 40 to 5 and 30.
	    /// </summary>
	    private void buildTableDataFor3x3Machine(MachineSettings machineSettings)
	    {
	        if (isTallWildsMachine(machineSettings))
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 8, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 6, 80 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 40 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 20 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 10 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 2 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 5;
	            highPayoutThreshold = 30;
	        }
	        else
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 10, 150 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 8, 100 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 50 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 20 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 10 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 2 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 200 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 10;
	            highPayoutThreshold = 40;
	        }
	    }

	    /// <summary>
	    /// Compared with the bonus 3x3 table, this one adds NORMAL_9. Its two branches differ only
	    /// in the SCATTER SPECIAL row ({0,0,5} with tall wilds, {0,4,8} otherwise) and in the
	    /// thresholds.
	    /// </summary>
	    private void buildTableDataFor3x3NoBonusMachine(MachineSettings machineSettings)
	    {

	        if (isTallWildsMachine(machineSettings))
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 10, 80 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 8, 60 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 30 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 10 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 8 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_9, new int[] { 0, 0, 2 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 70 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 5;
	            highPayoutThreshold = 30;
	        }
	       
	        else
	        {
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 10, 80 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 8, 60 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 30 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 10 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 8 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3 });
	            setDataForSymbol(OddsData.SYMBOLS.NORMAL_9, new int[] { 0, 0, 2 });
	            setDataForSymbol(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 70 });
	            setDataForSymbol(OddsData.SYMBOLS.SCATTER, new int[] { 0, 4, 8 }, PayTableValue.PayTableValueType.SPECIAL);
	            setDataForSymbol(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 }, PayTableValue.PayTableValueType.SPECIAL);
	            if (machineSettings.JACKPOT_CONFIGURATION.hasProgressiveJackpots)
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 2, 2, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            else
	            {
	                setDataForSymbol(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 }, PayTableValue.PayTableValueType.SPECIAL);
	            }
	            lowPayoutThreshold = 10;
	            highPayoutThreshold = 40;
	        }
	    }

	    /// <summary>
	    /// Builds one line per symbol index in enum order: the symbol name, then, for each stored
	    /// row, its type name followed by every value and a comma. A symbol without rows still gets
	    /// a line that holds only its name, for example NORMAL_9 on most hard-coded tables.
	    /// </summary>
	    public override string ToString()
	    {
	        string table = string.Empty;

	        for (int i = 0; i < tableData.Count; i++)
	        {
	            // Casting the index back to the enum relies on the symbol values running from 0
	            // upward. An index with no named member prints as its number.
	            OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)i;
	            table += symbol.ToString() + " ";

	            foreach (var paytableValue in tableData[i])
	            {
	                table += paytableValue.type.ToString() + " ";
	                for (int j = 0; j < paytableValue.values.Length; j++)
	                {
	                    table += paytableValue.values[j] + ",";
	                }
	            }
	            table += "\n";
	        }
	        return table;
	    }

	    /// <summary>
	    /// True when the configured wild is taller than one row. A height of 1 or less counts as a
	    /// normal wild.
	    /// </summary>
	    private bool isTallWildsMachine(MachineSettings machineSettings)
	    {
	        return (1 < machineSettings.HEIGHT_CONFIGURATION.wildDimensions.height);
	    }

	    /// <summary>
	    /// valueType defaults to BET_MULTIPLIER. If the symbol already has a row of this type, the
	    /// call logs an error and keeps the old row, so a later call cannot overwrite an earlier
	    /// one. To replace a row, change or remove the earlier call.
	    /// </summary>
	    private void setDataForSymbol(OddsData.SYMBOLS symbol, int[] matchResult, PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER)
	    {
	        // The duplicate check is per symbol and type, so the same type may appear once for
	        // each symbol.
	        bool exists = tableData[(int)symbol].Exists(match => match.type == valueType);
	        if (exists)
	        {
	            LogManager.sharedManager.LogError("PayTable tried to insert two of the same value type for symbol:" + symbol.ToString());
	            return;
	        }
	        // Rows are appended, so each symbol's list keeps insertion order, and getPayTableValue
	        // finds the first row of the requested type.
	        tableData[(int)symbol].Add(new PayTableValue(valueType, matchResult));
	    }

	    /// <summary>
	    /// Returns the live inner list, so changes made by the caller affect later lookups. A
	    /// symbol with no rows gives an empty list, not null.
	    /// </summary>
	    public List<PayTableValue> getPaytableValues(OddsData.SYMBOLS symbol)
	    {
	        return tableData[(int)symbol];
	    }

	    /// <summary>
	    /// Reads the BET_MULTIPLIER row at index matches and scales it by the bet. On a DECIMAL
	    /// table the multiplier counts tenths: multiplier 15 with bet 100 gives 15 × 0.1 × 100 =
	    /// 150, and multiplier 7 with bet 3 gives 2.1, cut to 2. Otherwise the product is plain, so
	    /// 15 × 100 = 1500. A missing row yields multiplier 0 and a win of 0.
	    /// </summary>
	    public long getBetMultiplierWin(OddsData.SYMBOLS symbol, long bet, int matches)
	    {
	        long multiplier = getPayTableValue(symbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, matches);

	        if (m_Type == MelriRia.PayTableData.TYPE.DECIMAL)
	        {
	            // The cast from double to long truncates toward zero rather than rounding.
	            return (long)((double)multiplier * 0.1 * (double)bet);
	        }
	        else
	        {
	            // In C#'s default unchecked context, an overflowing product wraps instead of
	            // throwing.
	            return multiplier * bet;
	        }
	    }

	    /// <summary>
	    /// Takes the first row of the requested type for the symbol and returns its entry at index
	    /// matches. matches must lie within that row, for example 0 to 4 for five-entry rows or 0
	    /// to 2 for three-entry rows, or the array access throws. If the symbol has no row of that
	    /// type, it logs an error and returns 0.
	    /// </summary>
	    public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches)
	    {
	        PayTableValue payTableValue = null;
	        // This is a linear scan, kept short because setDataForSymbol allows only one row per
	        // value type.
	        foreach (var paytableValue in tableData[(int)symbol])
	        {
	            if (paytableValue.type == valueType)
	            {
	                payTableValue = paytableValue;
	                break;
	            }
	        }

	        if (payTableValue != null)
	        {
	            return payTableValue.values[matches];
	        }

	        // The error is logged on every failed call, so a table without a requested row logs
	        // each time that row is asked for.
	        LogManager.sharedManager.LogError("Could Not Find PayTable Value For Symbol:" + symbol.ToString() + " withType:" + valueType.ToString());
	        return 0;
	    }

	    /// <summary>
	    /// Delegates to MachineDefiner using MACHINE_TAG. buildTableDataFor3x5Machine calls it to
	    /// detect QUAD_24W.
	    /// </summary>
	    public eMachineDefinition getMachineDefinition(MachineSettings machineSettings)
	    {
	        return MachineDefiner.getMachineDefinition(machineSettings.MACHINE_TAG);
	    }


	}
