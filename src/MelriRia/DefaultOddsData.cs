/*
 * Builds per-reel symbol weight tables (OddsTypeData) for a machine from its MachineSettings. The
 * public entry points either convert a configured symbol odds table (the main one, the free-spin
 * one, or one matched by identifier) through buildFromTable, or fall back to hard-coded defaults
 * picked by table shape, machine type and feature flags. Every entry point first stores the
 * machine tag in the static machineTag, which setDefaultOdds reads to spot the sack machine
 * definition. The tag therefore reflects whichever machine was requested last. Each hard-coded
 * builder appends five OddsData, one per reel, and sets the jackpot weight to 0 when the machine
 * has no jackpot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// This one will hold the data and the methods for generating
    /// default odds.
    /// </summary>
    public static class DefaultOddsData
    {
        /// <summary>
        /// Shared static state: written by each public entry point and by the private
        /// getDefaultOdds, and read only by setDefaultOdds through MachineDefiner.
        /// </summary>
        private static string machineTag;

        /// <summary>
        /// A configured table wins when its useSymbolOddsTable flag is set. Otherwise the machine's
        /// layout, flags and flying sack odds are unpacked into the private overload, which picks a
        /// hard-coded set.
        /// </summary>
        public static OddsTypeData getDefaultOdds(MachineSettings settings)
        {
            machineTag = settings.MACHINE_TAG;

            if (settings.symbolOddsTable.useSymbolOddsTable)
            {
                return buildFromTable(settings, settings.symbolOddsTable);
            }

            // The machine tag is passed again here and reassigned by the overload, so
            // setDefaultOdds sees the same value either way.
            return getDefaultOdds(settings.MACHINE_TABLE_TYPE, settings.ENABLE_STICKY_WILDS, settings.data.bonusConfiguration.hasBonus, settings.MACHINE_TYPE, settings.HEIGHT_CONFIGURATION, settings.IsTallWilds(), settings.data.jackpotConfiguration.hasJackpot, settings.MACHINE_TAG, (IFlyingSackOdds)settings.data.flyingSackOdds);
        }

        /// <summary>
        /// There is no hard-coded fallback for free spins: the result always comes from
        /// freeSpinSymbolOddsTable, whatever its flags say.
        /// </summary>
        public static OddsTypeData getFreeSpinOdds(MachineSettings settings)
        {
            machineTag = settings.MACHINE_TAG;

            return buildFromTable(settings, settings.freeSpinSymbolOddsTable);
        }

        /// <summary>
        /// Performs a linear search with exact string equality and returns the first matching
        /// table, so later tables with the same identifier are never used. A null array or no match
        /// logs an error and returns null, which callers must handle.
        /// </summary>
        public static OddsTypeData getOddsByIdentifier(MachineSettings settings, string identifier)
        {
            machineTag = settings.MACHINE_TAG;

            if (settings.symbolOddsTables != null)
            {
                for (int i = 0; i < settings.symbolOddsTables.Length; i++)
                {
                    if (settings.symbolOddsTables[i].symbolOddsIdentifier == identifier)
                    {
                        return buildFromTable(settings, settings.symbolOddsTables[i]);
                    }
                }
            }

            LogManager.instance.LogError("Couldn't find odds table with identifier: " + identifier);

            return null;
        }

        /// <summary>
        /// Turns a table of rows (one row per symbol, one weight per reel) into per-reel OddsData.
        /// The number of reels comes from the longest row, because reel entries are created on
        /// demand. Added categories are then layered on top as item-specific weights.
        /// </summary>
        private static OddsTypeData buildFromTable(MachineSettings settings, SymbolOddsTableData oddsTableData)
        {
            // The flying sack odds always come from settings.data, never from the table being
            // converted.
            OddsTypeData oddsTypeData = new OddsTypeData((IFlyingSackOdds)settings.data.flyingSackOdds);

            int i = 0;
            // Enum.GetValues, reached here through the enum type, returns the symbols ordered by
            // value. Row i of the table therefore pairs with the i-th symbol in that order, and i
            // must advance once per symbol to keep rows aligned.
            foreach (var symbol in OddsData.SYMBOLS.GetValues(typeof(OddsData.SYMBOLS)))
            {
                // Symbols beyond the last table row get no weights at all, but i still advances
                // for them.
                if (i < oddsTableData.table.Length)
                {
                    SymbolOddsPerReel symbolOddsPerReel = oddsTableData.table[i];
                    // A missing row is logged and skipped. The increment is repeated here because
                    // continue bypasses the one at the end of the loop, and skipping it would
                    // shift every later row onto the wrong symbol.
                    if (symbolOddsPerReel == null)
                    {
                        Debug.Log("DefaultOdds.buildFromTable() : Couldn't find odds for symbol: " + symbol.ToString());

                        ++i;
                        continue;
                    }

                    for (int j = 0; j < symbolOddsPerReel.odds.Length; j++)
                    {
                        int odds = symbolOddsPerReel.odds[j];

                        // j grows from 0 in steps of one, so it can never jump past Count, and a
                        // new reel is appended exactly when j reaches it. For example, if the
                        // first row has 3 weights and the second has 5, the second row creates
                        // reels 3 and 4.
                        if (j == oddsTypeData.Odds.Count)
                        {
                            oddsTypeData.Odds.Add(new OddsData());
                        }

                        OddsData reelOdds = oddsTypeData.Odds[j];

                        // A negative weight leaves this symbol unset on that reel, while 0 is
                        // stored as an explicit weight.
                        if (odds >= 0)
                        {
                            reelOdds.setOddForSymbol((OddsData.SYMBOLS)(int)symbol, odds);
                        }
                    }
                }

                ++i;
            }

            // Each added category sets a weight for a named item of a symbol, one value per reel,
            // using the same on-demand reel growth and the same rule of skipping negative values.
            foreach (var addedCategory in oddsTableData.tableAddedOdds)
            {
                for (int j = 0; j < addedCategory.odds.Length; j++)
                {
                    int odds = addedCategory.odds[j];

                    if (j == oddsTypeData.Odds.Count)
                    {
                        oddsTypeData.Odds.Add(new OddsData());
                    }

                    OddsData reelOdds = oddsTypeData.Odds[j];

                    if (odds >= 0)
                    {
                        reelOdds.setOddsForSymbol(addedCategory.symbol, addedCategory.itemName, odds);
                    }
                }

                ++i;
            }

            return oddsTypeData;
        }

        /// <summary>
        /// Selects a hard-coded builder from the table type first and then from the flags. Table
        /// types not listed here fall back to the regular five-reel defaults. Each builder appends
        /// to the fresh, empty Odds list, which lets the index-based edits in some builders address
        /// this call's own reels.
        /// </summary>
        private static OddsTypeData getDefaultOdds(MachineTableType machineTableType, bool isSticky, bool hasBonus, MachineType machineType, HeightConfiguration heightConfiguration, bool isTallWilds, bool hasJackpot, string machineName, IFlyingSackOdds flyingSackOdds)
        {
            OddsTypeData oddsTypeData = new OddsTypeData(flyingSackOdds);
            machineTag = machineName;

            switch (machineTableType)
            {
                case MachineTableType.TABLE_3X5:
                    // Sticky wilds on a 3x5 table reuse the tall-wild weights.
                    if (isSticky)
                    {
                        setDefaultOddsFor4X5Tall(oddsTypeData.Odds, hasJackpot);
                    }
                    else
                    {
                        setDefaultOdds(oddsTypeData.Odds, hasJackpot);
                    }

                    break;
                // On a 3x3 table, the bonus flag alone decides between the two 3x3 sets.
                case MachineTableType.TABLE_3X3:
                    if (hasBonus)
                    {
                        setDefaultOddsFor3x3Machine(oddsTypeData.Odds, hasJackpot);
                    }
                    else
                    {
                        setDefaultOddsFor3x3NoBonusMachine(oddsTypeData.Odds, hasJackpot);
                    }

                    break;
                case MachineTableType.TABLE_1X3:
                    // Only the classic machine type gets its own 1x3 set; any other type uses the
                    // regular defaults.
                    if (machineType == MachineType.CLASSIC)
                    {
                        setDefaultOddsFor1x3ClassicMachine(oddsTypeData.Odds, hasJackpot);
                    }
                    else
                    {
                        setDefaultOdds(oddsTypeData.Odds, hasJackpot);
                    }

                    break;
                case MachineTableType.TABLE_4X5:
                    // The checks have a set precedence: cascade beats stacked symbols, which beat
                    // tall wilds. A cascade machine with stacked symbols therefore gets the
                    // cascade weights.
                    if (machineType == MachineType.CASCADE)
                    {
                        setDefaultOddsFor4X5Cascade(oddsTypeData.Odds, hasJackpot);
                    }
                    else if (heightConfiguration.isStackedSymbols())
                    {
                        SetDefaultOddsFor4X5StackedSymbols(oddsTypeData.Odds, hasJackpot);
                    }
                    else if (isTallWilds)
                    {
                        setDefaultOddsFor4X5Tall(oddsTypeData.Odds, hasJackpot);
                    }
                    else
                    {
                        setDefaultOdds(oddsTypeData.Odds, hasJackpot);
                    }

                    break;
                case MachineTableType.TABLE_4X4X4X3X2:
                    if (isTallWilds)
                    {
                        setDefaultOddsFor4X4X4X3X2Tall(oddsTypeData.Odds, hasJackpot);
                    }
                    else
                    {
                        setDefaultOdds(oddsTypeData.Odds, hasJackpot);
                    }

                    break;
                case MachineTableType.TABLE_3X4X4X4X3:
                    // This table type ignores every flag except the jackpot.
                    setDefaultOddsFor3X4X4X4X3(oddsTypeData.Odds, hasJackpot);
                    break;
                default:
                    setDefaultOdds(oddsTypeData.Odds, hasJackpot);
                    break;
            }

            return oddsTypeData;
        }

        /// <summary>
        /// Regular Default Odds For 5 Reels
        /// </summary>
        private static void setDefaultOdds(List<OddsData> oddsData, bool hasJackpot)
        {
            // Reads the static machineTag, so an entry point must have set it first. For the sack
            // definition, each of the five reels gets its own weights. Otherwise all five reels
            // share one set.
            if (MachineDefiner.getMachineDefinition(machineTag).Equals(eMachineDefinition.DEFINITION_3_2_1_SACK))
            {
                // Only indices 0 to 4 have branches, which matches the loop bound, so every reel
                // gets a full set of weights.
                for (int i = 0; i < 5; i++)
                {
                    OddsData odds = new OddsData();

                    if (i == 0)
                    {
                        // Reel 0's eleven weights add up to 454, or 459 with the jackpot.
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
                        odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
                    }
                    else if (i == 1)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 20);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
                        odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
                    }
                    else if (i == 2)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 5);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 7);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 90);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 130);
                        odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 10);
                    }
                    else if (i == 3)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 8);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 10);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
                        odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
                    }
                    else if (i == 4)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 40);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
                        odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
                        odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
                        odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
                    }

                    // The jackpot weight is set after the per-reel branch, so it applies to all
                    // five reels in the same way.
                    if (hasJackpot)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                    }
                    else
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                    }

                    oddsData.Add(odds);
                }
            }
            else
            {
                // Every reel gets identical weights, which also add up to 454 before the jackpot
                // is counted.
                for (int i = 0; i < 5; i++)
                {
                    OddsData odds = new OddsData();
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 30);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
                    odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
                    odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
                    odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 16);

                    if (hasJackpot)
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                    }
                    else
                    {
                        odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                    }

                    oddsData.Add(odds);
                }
            }
        }

        /// <summary>
        /// Default Odds for 3x3 machines with bonus
        /// </summary>
        private static void setDefaultOddsFor3x3Machine(List<OddsData> oddsData, bool hasJackpot)
        {
            // Like every builder here, this produces five reel entries even though the table is
            // 3x3. The weights add up to 598 per reel before the jackpot.
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 43);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 50);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 50);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 30);

                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }

        /// <summary>
        /// Default odds for the 3x3 machines with no bonus
        /// </summary>
        private static void setDefaultOddsFor3x3NoBonusMachine(List<OddsData> oddsData, bool hasJackpot)
        {
            // This is the only default set that includes NORMAL_9. Its eleven non-zero weights add
            // up to 851 per reel before the jackpot.
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 73);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 82);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 85);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 85);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 85);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 90);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 95);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 100);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_9, 110);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 0); // No bonus at all!
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 21);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 25);

                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }

        /// <summary>
        /// The jackpot weight here is 3, not the 5 used by most of the other sets. The remaining
        /// weights add up to 413 per reel.
        /// </summary>
        private static void setDefaultOddsFor4X5Cascade(List<OddsData> oddsData, bool hasJackpot)
        {
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 20);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 20);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 25);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 40);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 13);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 13);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 12);
                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 3);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }

        private static void SetDefaultOddsFor4X5StackedSymbols(List<OddsData> oddsData, bool hasJackpot)
        {
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();

                // Reels 0 and 1 weight the first three normal symbols far more heavily (70, 80,
                // 130) than the later reels do (15, 15, 20). All other weights are the same on
                // every reel.
                if (i < 2)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 70);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 80);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 130);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
                    odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
                }

                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 63);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 90);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 40);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 40);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 25);

                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }

        /// <summary>
        /// Default odds for tall or sticky wilds
        /// </summary>
        private static void setDefaultOddsFor4X5Tall(List<OddsData> oddsData, bool hasJackpot)
        {
            // Reached for tall wilds on 4x5 tables and for sticky wilds on 3x5 tables, with
            // identical weights on all five reels.
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }

        private static void setDefaultOddsFor4X4X4X3X2Tall(List<OddsData> oddsData, bool hasJackpot)
        {
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 70);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 90);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 30);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);

                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }

            // After the loop, the wild weight on the fourth and fifth reels is set to 0. The
            // indices are correct only because the list was empty on entry, which holds for the
            // fresh list that getDefaultOdds passes in.
            oddsData[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
            oddsData[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
        }

        private static void setDefaultOddsFor3X4X4X4X3(List<OddsData> oddsData, bool hasJackpot)
        {
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 18);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 42);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 100);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 110);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
                odds.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 14);
                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                // Reel index 1 also gets an item-specific weight of 7 for NORMAL_1, set the same
                // way as the added categories in buildFromTable.
                if (i == 1)
                {
                    odds.setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "item_01_4X3", 7);
                }

                oddsData.Add(odds);
            }
        }

        /// <summary>
        /// Only five normal symbols, the wild and the jackpot get weights. No scatter or bonus
        /// weight is set, and the jackpot weight is 1 when enabled.
        /// </summary>
        private static void setDefaultOddsFor1x3ClassicMachine(List<OddsData> oddsData, bool hasJackpot)
        {
            for (int i = 0; i < 5; i++)
            {
                OddsData odds = new OddsData();
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 1);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 5);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 40);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 80);
                odds.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 120);
                odds.setOddForSymbol(OddsData.SYMBOLS.WILD, 3);

                if (hasJackpot)
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 1);
                }
                else
                {
                    odds.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                }

                oddsData.Add(odds);
            }
        }
    }
}
