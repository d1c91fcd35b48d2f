using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;
using System.Linq;

/// <summary>
/// This class holds all the logic and calculations required to build a spin result from a machines result set symbols.
/// NOTE: 1. the "Winning..." variable names are used to describe winning from ways, not line wins, I did not change due to altering too much existing code
///       2. "EachPayline" means payline as shown in the arcade color on the bottom of the symbol
///          "PayLine" is the visible line being bet on
///       3. "BonusResult" and "SideExperince" are similar, but not the same. 
///          "BonusResult" is when the player gets the physical game "Special Bonus Game", which we use for calculations
///           "SideExperince" is another games besides the main game we have some for Ra3, which are "Ra likes HALF/TWO ..." because we don't want to use that field within the same meaning we didn't create a new one
/// </summary>
public class SpinResultsCalcualtor {
    private IPayTable payTable;
    private BonusScoreGenerator bonusScoreGenerator;
    private MelriRia.FixedOptionBonusScoreGenerator fixedOptionBonusScoreGenerator;
    private LineDefinitions lineDefintions;
    private List<int> specailSymbols;
    private MachineTableDimensions machineDimensions;
    private BonusConfiguration bonusConfig;
    private CalculationType calculationType;
    // Whether the config file specifies the limitation of special symbols to number of reels. This is used for special symbol wins (Excludes BONUS)
    private bool limitSpecialSymbolToOneReel = true;
    // Whether the config file specifies that we should search for sequence wins for a specific special symbol
    private bool useContinousSpecialSymbolWin;
    // Which special symbols we should use sequence wins for
    private List<OddsData.SYMBOLS> symbolsForContinuousWin;

    private HeightConfiguration m_HeightConfiguration;
    private CurrencyType m_CurrencyType;

    private bool m_CalculateTallSpecialSymbolsAsSingleSymbol;

    private OddsData.SYMBOLS m_BuildUpSymbol;
	public SpinResultsCalcualtor(IPayTable paytable, int lowestBonusDenomination, BonusConfiguration bonusConfig, MachineTableDimensions machineDimensions, MachineTableType machineTableType, CalculationType calculationType = CalculationType.LINES, CurrencyType currencyType = CurrencyType.COINS) {
        payTable = paytable;

        this.bonusConfig = bonusConfig;

        this.calculationType = calculationType;

        lineDefintions = new LineDefinitions(machineTableType);

        specailSymbols = new List<int>();
        specailSymbols.Add((int)OddsData.SYMBOLS.SCATTER);
        specailSymbols.Add((int)OddsData.SYMBOLS.BONUS);
        specailSymbols.Add((int)OddsData.SYMBOLS.JACKPOT);
        specailSymbols.Add((int)OddsData.SYMBOLS.MYSTERY_BOX);

        bonusScoreGenerator = new BonusScoreGenerator(lowestBonusDenomination, bonusConfig.minBonusValue, bonusConfig.maxBonusValue);

        if (bonusConfig.fixedOptionBonus) {
            fixedOptionBonusScoreGenerator = new FixedOptionBonusScoreGenerator(bonusConfig.fixedOptionBonusType);
        }

        this.m_CurrencyType = currencyType;

        this.machineDimensions = machineDimensions;
    }

    public SpinResultsCalcualtor(   IPayTable paytable, int lowestBonusDenomination, BonusConfiguration bonusConfig, MachineTableDimensions machineDimensions, MachineTableType machineTableType, 
                                    bool limitSpecialSymbolToOneReel, bool useContinousSpecialSymbolWin, bool calculateTallSpecialSymbolsAsSingleSymbol, HeightConfiguration heightConfiguration, OddsData.SYMBOLS buildUpSmyobol, List<OddsData.SYMBOLS> symbolsForContinuousWin,
                                    CalculationType calculationType = CalculationType.LINES, CurrencyType currencyType = CurrencyType.COINS) :
        this(paytable, lowestBonusDenomination, bonusConfig, machineDimensions, machineTableType, calculationType, currencyType)
    {
        this.limitSpecialSymbolToOneReel = limitSpecialSymbolToOneReel;
        this.useContinousSpecialSymbolWin = useContinousSpecialSymbolWin;
        this.symbolsForContinuousWin = symbolsForContinuousWin;
        this.m_HeightConfiguration = heightConfiguration;
        this.m_CalculateTallSpecialSymbolsAsSingleSymbol = calculateTallSpecialSymbolsAsSingleSymbol;
        this.m_BuildUpSymbol = buildUpSmyobol;
    }

	public void setPayTable(IPayTable newPayTable) {
		this.payTable = newPayTable;
	}

    /// <summary>
    /// takes in the slots machine result and calculated the win for the line for the machines game type.
    /// there are 4 game types:
    /// 1. fixed line machines: bonus machines and some special machines use that.
    /// 2. dynamic lines machines: just like fixed only it deducts the chips based on the amount of lines being used.
    /// 3. way machines: payout is calculated through many variables which are not currently documented. 
    /// 4. Match Any: this machine calculates both vertical and horizental lines. when calculation each line it requires atleast 3 consecutive symbols (which is different from way machines)
    /// - Wild is not calculated as the defined symbol but just like the normal symbols.
    /// </summary>
    /// <param name="resultSet"> the machines result set</param>
    /// <param name="bet"> bet/line</param>
    /// <param name="numberOfLines"> number of lines</param>
    /// <param name="featureTaxPercentage"> percent to deduct from the win</param>
    /// <param name="winThresholdConfig"> threshold configuration of the game - used for setting of wins in the spin result</param>
    /// <param name="jackpot"> IJackpot object - of a game that contains a jackpot - used for setting of jackpot in the spin result </param>
    /// <param name="sackWin"> sackWin object - calculated a sack win in the game </param>
    /// <returns> represent the bet configuration result from the result set, using the payTable</returns>
    public SpinResult calculate(ResultSet resultSet, long bet, int numberOfLines, float featureTaxPercentage, WinThresholdConfiguration winThresholdConfig, IJackpot jackpot, FlyingSackGenerator.SackWin sackWin) {
        return calculate(resultSet, bet, numberOfLines, featureTaxPercentage, winThresholdConfig, jackpot, sackWin, true);
    }

    /// <param name="useSpecialWins"> ditermine if to calculate the special symbols of the machine (wild, bonus, scatter). if set to false, results will not cllculate special symbols, and will consider specail symbols a ordinary symbol. </param>
    public SpinResult calculate(ResultSet resultSet, long bet, int numberOfLines, float featureTaxPercentage, WinThresholdConfiguration winThresholdConfig, IJackpot jackpot, FlyingSackGenerator.SackWin sackWin, bool useSpecialWins) {
        SpinResult spinResult = new SpinResult(resultSet);

        spinResult.bet = bet;
        spinResult.lines = numberOfLines;
        spinResult.featureTaxPercentage = featureTaxPercentage;

        if (useSpecialWins) {
            foreach (OddsData.SYMBOLS specialSymbol in specailSymbols) {
                int winningSpecialMatches = 0;
                List<Vector2> specialWinCombination = new List<Vector2>(10);
                // Sequence mode counts a symbol only while each reel from the first has at least
                // one; once a reel has none, later reels add nothing, so a gap on reel 2 stops the
                // count even with hits on reels 3 to 5.
                if (useContinousSpecialSymbolWin && symbolsForContinuousWin != null && symbolsForContinuousWin.Contains(specialSymbol))
                {
                    // consectuive win like 10 in Destination 3 - One and Done
                    bool actionActivated = true;
                    for (int i = 0; i < resultSet.actualSymbols.Length; i++)
                    {
                        bool wasSymbolFound = false;
                        for (int j = 0; j < machineDimensions.reelLengths[i]; j++)
                        {
                            if (resultSet.actualSymbols[i][j].IsOfType(specialSymbol) && actionActivated)
                            {
                                specialWinCombination.Add(new Vector2(i, j));
                                winningSpecialMatches++;
                                if(specialSymbol == m_BuildUpSymbol)
                                {
                                    spinResult.buildUpSymbolPerReel[i]++;
                                }
                                wasSymbolFound = true;
                            }
                        }

                        if (!wasSymbolFound)
                            actionActivated = false;
                    }
                }
                else
                {
                    for (int i = 0; i < resultSet.actualSymbols.Length; i++)
                    {
                        // This is for calculating tall symbol
                        int currentSymbolHeight = 1;
                        string currentItemIdentifier = null;
                        
                        for (int j = 0; j < machineDimensions.reelLengths[i]; j++)
                        {
                            if (m_CalculateTallSpecialSymbolsAsSingleSymbol)
                            {
                                ResultSymbolData currentSymbolData = resultSet.actualSymbols[i][j];
                                if (currentSymbolData.IsOfType(specialSymbol))
                                {
                                    SymbolDimensions symbolDimensions = m_HeightConfiguration.getSymbolDimensionByItemId(resultSet.actualSymbols[i][j].itemIdentifier);
                                    // A tall symbol fills several cells with one item identifier;
                                    // only its first cell is counted, and the next height-1 cells
                                    // with the same identifier are passed over.
                                    if (currentItemIdentifier != currentSymbolData.itemIdentifier)
                                    {
                                        // Number of cells below this one still covered by the same
                                        // tall symbol; 0 means a normal one-cell symbol, so the
                                        // identifier is cleared and the next cell counts again.
                                        currentSymbolHeight = symbolDimensions.height - 1;

                                        if (currentSymbolHeight > 0)
                                        {
                                            currentItemIdentifier = currentSymbolData.itemIdentifier;
                                        }
                                        else
                                        {
                                            currentItemIdentifier = null;
                                        }

                                        winningSpecialMatches++;
                                        if(specialSymbol == m_BuildUpSymbol)
                                        {
                                            spinResult.buildUpSymbolPerReel[i] += 1;
                                        }

                                        specialWinCombination.Add(new Vector2(i, j));
                                    }
                                    else
                                    {
                                        currentSymbolHeight--;
                                        if (currentSymbolHeight == 0)
                                        {
                                            currentItemIdentifier = null;
                                        }
                                    }
                                }
                                else // Just set the identifier
                                {
                                    // A non-special cell still records its identifier, so a
                                    // special cell just below it with a different identifier
                                    // starts a new count.
                                    currentItemIdentifier = currentSymbolData.itemIdentifier;
                                }
                            }
                            // If we dont care about tall symbols
                            else if(resultSet.actualSymbols[i][j].IsOfType(specialSymbol))
                            {
                                winningSpecialMatches++;
                                if(specialSymbol == m_BuildUpSymbol)
                                {
                                    spinResult.buildUpSymbolPerReel[i] += 1;
                                }
                                specialWinCombination.Add(new Vector2(i, j));
                            }
                        }
                    }
                }

                // Caps the match count at the number of reels, so with 5 columns six scatters pay
                // the same as five; this is skipped when the limit is switched off.
                if (limitSpecialSymbolToOneReel && machineDimensions.numOfColumns < winningSpecialMatches)
                {
                    winningSpecialMatches = machineDimensions.numOfColumns;
                }

                if (0 < winningSpecialMatches) {
                    // Pay table arrays are indexed from zero, so 3 matching symbols read
                    // values[2]; jackpot and bet multiplier lookups take this same index.
                    int participatingReels = winningSpecialMatches - 1;

                    List<PayTableValue> paytableValues = payTable.getPaytableValues(specialSymbol);
                    foreach (PayTableValue payTableValue in paytableValues) {
                        // Special wins go by the number of reels
                        if (participatingReels < payTableValue.values.Length) {
                            long specialWinAmount = payTableValue.values[participatingReels];

                            // Bet multiplier values are added straight to the line win and set no
                            // special flags; only plain chip values trigger free spins, bonus,
                            // jackpot or mystery box.
                            if (payTableValue.type == global::PayTableValue.PayTableValueType.BET_MULTIPLIER) {
                                long betMultiplierWin = payTable.getBetMultiplierWin(specialSymbol, bet, participatingReels);
								spinResult.winAmount += betMultiplierWin;
								spinResult.lineWinAmount += betMultiplierWin;
                            }

                            else if (0L < specialWinAmount && payTableValue.type == global::PayTableValue.PayTableValueType.PLAIN_CHIPS) {
                                WinningSymbolsCombination tempWinningSymbolsCombination = new WinningSymbolsCombination(0, specialWinCombination, specialWinAmount, specialSymbol);

                                spinResult.addSpecialWin(tempWinningSymbolsCombination);

                                spinResult.hasSpecailSymbols = true;
                                if (specialSymbol == OddsData.SYMBOLS.SCATTER) {
                                    spinResult.hasScatter = true;
                                    // For scatters the plain chip value is the number of free
                                    // spins, not an amount of chips.
                                    spinResult.freeSpins = (int)specialWinAmount;
                                }
                                else if (specialSymbol == OddsData.SYMBOLS.BONUS) {
                                    BonusResult bonudResult = new BonusResult();
                                    if (!bonusConfig.fixedOptionBonus) {
                                        bonudResult.bonusScore = bonusScoreGenerator.GenerateBonusScore();
                                    }
                                    else {
                                        bonudResult.bonusScore = fixedOptionBonusScoreGenerator.GenerateBonusScore();

                                        // save BonusResultData for step over UI
                                        bonudResult.bonusResultData = fixedOptionBonusScoreGenerator.getBonusResultData();
                                        // save BonusReportParameters for OldBonus wins history
                                        bonudResult.reportParameters = fixedOptionBonusScoreGenerator.getBonusReportParameters();

                                        fixedOptionBonusScoreGenerator.Reset();
                                    }
                                    // The bonus win is not added here; AddBonusScoreToWinResult
                                    // later multiplies score, this multiplier and the bet.
                                    bonudResult.bonusMultiplier = (int)specialWinAmount;
                                    spinResult.hasBonus = true;
                                    spinResult.bonusResult = bonudResult;

                                }
                                else if (specialSymbol == OddsData.SYMBOLS.JACKPOT) {
                                    long jackpotWin = jackpot.getWinAmountByNumOfMatches(participatingReels);
                                    if (jackpotWin > 0) {
                                        spinResult.jackpotType = jackpot.JackpotType;
                                        spinResult.hasJackpot = true;
                                        spinResult.shouldDisplayJackpotWinScreen = jackpot.shouldDisplayJackpotWinScreen;

                                        // The pay table value works as a multiplier in halves: a
                                        // value of 2 pays the jackpot once and 4 pays it twice.
                                        // The float product is truncated to whole chips.
                                        long jackpotWinAmount = (long)(jackpotWin * (specialWinAmount / 2f));
                                        spinResult.jackpotWin = jackpotWinAmount;
                                        spinResult.winAmount += jackpotWinAmount;
                                    }
                                }
                                else if (specialSymbol == OddsData.SYMBOLS.MYSTERY_BOX) {
                                    // The mystery box is based on the total bet over all lines,
                                    // not the bet per line.
                                    MysteryBoxResult mysteryBox = new MysteryBoxResult(bet * numberOfLines, (int)specialWinAmount);
                                    spinResult.mysteryBoxWin = mysteryBox.Result;
                                    spinResult.hasMysteryBox = true;
                                    spinResult.winAmount += mysteryBox.Result;
                                }
                            }
                        }
                        else {
                            Debug.LogError("Could not find paytable value for:" + specialSymbol.ToString() + " number of matches:" + participatingReels);
                        }
                    }
                }

                // Set inside the symbol loop but uses only the result set, so it is the same
                // whatever the symbols are; it is skipped when useSpecialWins is false.
                if(resultSet.hasRespin) {
                    spinResult.hasRespin = true;
                }
            }
        }

        #region MatchAny Calculations
        // MatachAny has no lines or ways but regardless by the description has a calculation for both rows and columns.
        // for each line, it checks consecutive matches for each line and then check for patterns on the other line (the dynamic line is adjusted upon each check for repetitions)
        if (calculationType == CalculationType.MATCH_ANY) {
            // Horizontal and vertical runs are found first; they are added with win amount 0, and
            // the total is worked out below.
            calcMatches(resultSet, ref spinResult, true);
            calcMatches(resultSet, ref spinResult, false);
            // sum the bet multiplier win of every winning symbol
            List<Vector2> wildSymbols = new List<Vector2>(10);
            List<WinningSymbolsCombination> eachPaylineWins = spinResult.lineWinsList;
            long sumWildPayline = 0L;

            foreach (var eachPayline in eachPaylineWins) {
                foreach (Vector2 winningSymbol in eachPayline.winningSymbols) {
                    int reel = (int)winningSymbol.x;
                    int row = (int)winningSymbol.y;

                    // wildSymbols is never filled, so every position in every winning run is paid,
                    // and a cell that is in both a row win and a column win is paid twice.
                    if (!wildSymbols.Contains(winningSymbol)) {

                        OddsData.SYMBOLS winningSymbolValue =
                            (OddsData.SYMBOLS)spinResult.resultSet.actualSymbols[reel][row].symbolIdentifier;
                        // Each winning cell pays its own symbol's multiplier at index 0, so a run
                        // of 4 pays four single-symbol multipliers rather than a 4-match value.
                        long wildPaylineWin = payTable.getBetMultiplierWin(winningSymbolValue, bet, 0);

                        sumWildPayline += wildPaylineWin;

                    }
                }
            }

            spinResult.lineWinAmount += sumWildPayline;
            spinResult.winAmount += sumWildPayline;
        }
        #endregion

        #region WaysGameType
        // We calculat the ways with wild ie we calculate the symbol that is not a wild, after that we count the number of ways it apears and calculate the win. 
        // Asume to be the same for every type of way machines.
        else if (calculationType == CalculationType.WAYS) {
            spinWaysCalculation(resultSet, spinResult, bet, 0);
        }
        #endregion
        #region LinesGameType
        // calculation of lines game type.
        // count the number of similar symbols and return the win.
        else {
            for (int i = 0; i < numberOfLines; i++) {
                Vector2[] line = lineDefintions.lines[i];
                List<int> potentialFirstSymbol = new List<int>(10);
                int firstReelSymbol = resultSet.actualSymbols[(int)line[0].x][(int)line[0].y].symbolIdentifier;
                potentialFirstSymbol.Add(firstReelSymbol);
                List<OddsData.SYMBOLS> secondarySymbols = resultSet.actualSymbols[(int)line[0].x][(int)line[0].y]._secondarySymbols;

                foreach (var secondarySymbol in secondarySymbols) 
                {
                    potentialFirstSymbol.Add((int)secondarySymbol);
                }
                
                List<WinningSymbolsCombination> winningSymbolsCombinations = new List<WinningSymbolsCombination>();
                // The first reel position can count as its own symbol or any of its secondary
                // symbols; each candidate is scored separately and the best one is kept below.
                foreach (int symbolIteratorValue in potentialFirstSymbol) {

                    int symbolIterator = symbolIteratorValue;
                    // when the line starts with a wild, the first non wild symbol decides the paying symbol of the line
                    bool hadBuildUpSymbolAsWildOrFirst = symbolIterator == (int)OddsData.SYMBOLS.WILD;

                    int numberOftimesSameSymbollWins = 0;
                    // check all remaining symbols (reels) to match the existing symbol if there is any, if there is none then that line have no win and it returns defulat (0)
                    for (int j = 1; j < machineDimensions.numOfColumns; j++) {
                        ResultSymbolData currSymbol = resultSet.actualSymbols[(int)line[j].x][(int)line[j].y];

                        bool isSymbolEqualToExistingSymbol = currSymbol.IsOfType((OddsData.SYMBOLS)symbolIterator);
                        bool isCurrentSymbolWild = currSymbol.IsOfType(OddsData.SYMBOLS.WILD);
                        bool isCurrentSymbolSpecial = isSpecialSymbol(currSymbol.symbolIdentifier);

                        // Check payTable for any combination symbol wins.
                        bool isCurrentSymbolInSymbolCombination = false;
                        if (payTable.combinationConfiguration.hasSymbolCombination) {
                            foreach (CombinationCollectionConfiguration combination in payTable.combinationConfiguration.CombinationCollectionConfigurations) {
                                List<OddsData.SYMBOLS> combinationSymbols = combination.symbolsCombinationsCollection;
                                bool currIsInCombinationSymbols = combinationSymbols.Contains((OddsData.SYMBOLS)currSymbol.symbolIdentifier);
                                bool prevIsInCombinationSymbols = combinationSymbols.Contains((OddsData.SYMBOLS)symbolIterator);

                                if (currIsInCombinationSymbols && prevIsInCombinationSymbols) {
                                    isCurrentSymbolInSymbolCombination = true;
                                }
                            }
                        }

                        // A special symbol breaks the run even when it matches, because special
                        // symbols are paid in the special-symbol pass, not on lines.
                        if (((isCurrentSymbolWild || isSymbolEqualToExistingSymbol || hadBuildUpSymbolAsWildOrFirst) && !isCurrentSymbolSpecial) || isCurrentSymbolInSymbolCombination) {
                            numberOftimesSameSymbollWins++;

                            if (hadBuildUpSymbolAsWildOrFirst && !isCurrentSymbolWild) {
                                // From here on the line is matched against the first non-wild
                                // symbol, so a later different symbol ends the run.
                                symbolIterator = currSymbol.symbolIdentifier;
                                hadBuildUpSymbolAsWildOrFirst = false;
                            }
                        }
                        else {
                            // if the current symbol is neither a wild nor equal to previous symbol stop the calculations to save shorten computing time
                            break;
                        }
                    }

                    // special symbols are calculated separately
                    if (isSpecialSymbol(symbolIterator)) {
                        // A line whose paying symbol is special is skipped so it is not paid a
                        // second time after the special-symbol pass.
                        continue;
                    }

                    // first get the betmultiplierWin from the payTable
                    long betMultiplierWin = payTable.getBetMultiplierWin((OddsData.SYMBOLS)symbolIterator, bet, numberOftimesSameSymbollWins);

                    if (payTable.combinationConfiguration.hasSymbolCombination) {
                        foreach (var symbolCombinationCollection in payTable.combinationConfiguration.CombinationCollectionConfigurations) {
                            List<OddsData.SYMBOLS> collection = symbolCombinationCollection.symbolsCombinationsCollection;

                            // A combination win needs every symbol in the run to be in the
                            // collection and not all to be the same symbol or wild, so a plain run
                            // of one symbol keeps its normal pay.
                            bool isCombinationWinning = isCombinationWin(resultSet, symbolIterator, numberOftimesSameSymbollWins, line, collection);
                            if (isCombinationWinning) {
                                long combinationColletionBetMultiplierWin = payTable.combinationConfiguration.getPayTableValue(symbolCombinationCollection.payingSymbolIdentifier, PayTableValue.PayTableValueType.BET_MULTIPLIER, numberOftimesSameSymbollWins);
                                // The combination value is a multiplier, so it is scaled by the
                                // bet here; this replaces the plain line win, which is added again
                                // below as another candidate.
                                betMultiplierWin = combinationColletionBetMultiplierWin * bet;

                                if (betMultiplierWin != 0) {
                                    List<Vector2> winningSymbolsForPayline = new List<Vector2>(10);
                                    // The loop is inclusive because the run covers the first reel
                                    // plus numberOftimesSameSymbollWins more reels.
                                    for (int j = 0; j <= numberOftimesSameSymbollWins; j++) {
                                        winningSymbolsForPayline.Add(line[j]);
                                    }
                                    WinningSymbolsCombination winningSymbolsCombinationForSymbolCombinationCollection = new WinningSymbolsCombination(i, winningSymbolsForPayline, betMultiplierWin, (OddsData.SYMBOLS)symbolIterator);

                                    winningSymbolsCombinations.Add(winningSymbolsCombinationForSymbolCombinationCollection);
                                }
                            }
                        }
                    }
                    if (betMultiplierWin != 0) {
                        List<Vector2> winningSymbolsForPayline = new List<Vector2>(10);
                        for (int j = 0; j <= numberOftimesSameSymbollWins; j++) {
                            winningSymbolsForPayline.Add(line[j]);
                        }
                        WinningSymbolsCombination winningSymbolsCombination = new WinningSymbolsCombination(i, winningSymbolsForPayline, betMultiplierWin, (OddsData.SYMBOLS)symbolIterator);

                        winningSymbolsCombinations.Add(winningSymbolsCombination);
                    }
                }

                if (0 < winningSymbolsCombinations.Count) {
                    int maxWinningCombinationIndex = 0;
                    long eachPaylineWinAmount = 0;
                    // find max payline
                    for (int j = 0; j < winningSymbolsCombinations.Count; j++) {
                        if (eachPaylineWinAmount < winningSymbolsCombinations[j].winAmount) {
                            eachPaylineWinAmount = winningSymbolsCombinations[j].winAmount;
                            // Picks the single highest-paying combination for this payline; ties
                            // keep the earlier entry, so the base symbol from the reel beats a
                            // secondary symbol at the same amount, and only one win per line is
                            // ever added.
                            maxWinningCombinationIndex = j;
                        }
                    }

                    // The correct one
                    WinningSymbolsCombination finalEachPaylineWin = winningSymbolsCombinations[maxWinningCombinationIndex];


                    spinResult.addLineWin(finalEachPaylineWin);
                    spinResult.winAmount += finalEachPaylineWin.winAmount;
                    spinResult.lineWinAmount += finalEachPaylineWin.winAmount;
                }
            }
        }
        #endregion
        
        {
            if (sackWin != null && sackWin.winAmount > 0) {
                // The sack amount is a multiplier of the total bet: 3 × 20 lines × 5 bet = 300
                // chips. It is stored apart and not added to winAmount here.
                spinResult.flyingSackWinAmount = (long)sackWin.winAmount * numberOfLines * bet;
                spinResult.sackWinType = sackWin.sackType;
            }
            else {
                spinResult.flyingSackWinAmount = 0;
                spinResult.sackWinType = SackWinType.NONE;
            }
        }

        spinResult.lowPayoutThreshold = payTable.lowPayoutThreshold;
        spinResult.highPayoutThreshold = payTable.highPayoutThreshold;

        // Runs last so the big-win tier sees every amount added above.
        spinResult = (SpinResult) this.setBigWinTypeInSpinResult(bet, featureTaxPercentage, numberOfLines, spinResult, winThresholdConfig);

        return spinResult;
    }

    private bool isSpecialSymbol(int symbol) {
		bool isScatter = (symbol == (int)OddsData.SYMBOLS.SCATTER);
        bool isBonus = (symbol == (int)OddsData.SYMBOLS.BONUS);
        bool isJackPot = (symbol == (int)OddsData.SYMBOLS.JACKPOT);
        bool isMysteryBox = (symbol == (int)OddsData.SYMBOLS.MYSTERY_BOX);

        bool isSpecial = isScatter || isBonus || isJackPot || isMysteryBox;

        return isSpecial;
    }

    public ISpinResult setBigWinTypeInSpinResult(long bet, float featureTax, int numberOfLines, ISpinResult spinResult, WinThresholdConfiguration winThresholdConfig) {
        // The ratio uses the total bet plus the feature tax share: bet 10 × 20 lines = 200, with
        // tax 0.25 giving 250.
        float bettValue = bet * numberOfLines;
        bettValue = bettValue + (bettValue * featureTax);                    

        // Note: bigwins are currently triggered from a the lines wins and not special and such, that is an implication that sideExperiences may call for bigWins and such, but that is a rare case where a side expericne record is significantly larger then line wins


		float winRatio = spinResult.winAmount / bettValue;
        setBigWinAccordingToRatio(spinResult, winRatio, winThresholdConfig);

        return spinResult;
    }
    
	/// <summary>
	/// Needs a spin that already has a bonus result; the bonus win is score × multiplier × bet per
	/// line, e.g. 40 × 3 × 5 = 600, and the tier is worked out again with the new total.
	/// </summary>
	public ISpinResult AddBonusScoreToWinResult(int bonusScore, ISpinResult spinResult, WinThresholdConfiguration winThresholdConfig){
		BonusResult bonusResult = spinResult.bonusResult;
		bonusResult.bonusScore = bonusScore;
		bonusResult.bonusWin = ((long)bonusResult.bonusScore * (long)bonusResult.bonusMultiplier * spinResult.bet);
		spinResult.winAmount += bonusResult.bonusWin;
		// setBigWin
		spinResult = this.setBigWinTypeInSpinResult(spinResult.bet, spinResult.featureTaxPercentage, spinResult.lines, spinResult, winThresholdConfig);
		return spinResult;
	}

    /// <summary>
    /// Only the tier is updated; the extra win is used in the ratio but not added to winAmount, and
    /// this ratio leaves out the feature tax.
    /// </summary>
    public void AddSideExperienceWinResult(ISpinResult spinResult, long recalculateWins, WinThresholdConfiguration winThresholdConfig) {
        float lineBetAmount = spinResult.bet * spinResult.lines;
        float winRatio = (spinResult.winAmount + recalculateWins) / lineBetAmount;
        setBigWinAccordingToRatio(spinResult, winRatio, winThresholdConfig);
    }

    /// <summary>
    /// In threshold mode each group (line, bonus, side experience, sack) can raise the tier only;
    /// the top step sets ULTRA directly, and the lower steps never lower a tier set earlier.
    /// </summary>
    private ISpinResult setBigWinAccordingToRatio(ISpinResult spinResult, float winRatio, WinThresholdConfiguration winThresholdConfig) {
        if (winThresholdConfig.shouldUseThresholdConfiguration) {

            float lineBetAmount = spinResult.bet * spinResult.lines;
            // Turns the ratio back into chips over the bet without tax, so line tiers are 10, 15
            // and 25 times that bet.
            long lineWinAmount = (long)(winRatio * lineBetAmount);

            // line wins
            if (spinResult.lineWinAmount > 0) {
                if (lineWinAmount >= (lineBetAmount * 25f)) {
                    spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
                }
                else if (lineWinAmount >= (lineBetAmount * 15f)) {
                    if (spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
                        spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
                    }
                }
                else if (lineWinAmount >= (lineBetAmount * 10f)) {
                    if ((spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) &&
                        (spinResult.bigWinType != BIG_WIN_TYPE.MEGA_WIN)) {
                        spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
                    }
                }
            }

            // bonus wins
            if (spinResult.bonusResult != null && spinResult.bonusResult.bonusWin > 0) {
                // Bonus, side-experience and sack tiers compare the ratio with the configured
                // average plus 0, 3 or 7.
                if (winRatio >= winThresholdConfig.averageBonusWin + 7) {
                    spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
                }
                else if (winRatio >= winThresholdConfig.averageBonusWin + 3) {
                    if (spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
                        spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
                    }
                }
                else if (winRatio >= winThresholdConfig.averageBonusWin) {
                    if ((spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) &&
                        (spinResult.bigWinType != BIG_WIN_TYPE.MEGA_WIN)) {
                        spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
                    }
                }
            }

            // side experience wins
            if (spinResult.sideExperincesWins > 0) {
                if (winRatio >= winThresholdConfig.averageSideExperienceWin + 7) {
                    spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
                }
                else if (winRatio >= winThresholdConfig.averageSideExperienceWin + 3) {
                    if (spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
                        spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
                    }
                }
                else if (winRatio >= winThresholdConfig.averageSideExperienceWin) {
                    if ((spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) &&
                        (spinResult.bigWinType != BIG_WIN_TYPE.MEGA_WIN)) {
                        spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
                    }
                }
            }

            // sack wins
            if (spinResult.flyingSackWinAmount > 0) {
                if (winRatio >= winThresholdConfig.averageFlyingSackWin + 7) {
                    spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
                }
                else if (winRatio >= winThresholdConfig.averageFlyingSackWin + 3) {
                    if (spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) {
                        spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
                    }
                }
                else if (winRatio >= winThresholdConfig.averageFlyingSackWin) {
                    if ((spinResult.bigWinType != BIG_WIN_TYPE.ULTRA_WIN) &&
                        (spinResult.bigWinType != BIG_WIN_TYPE.MEGA_WIN)) {
                        spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
                    }
                }
            }
        }
        else {
            // Without threshold config the checks run in rising order, so the highest tier reached
            // wins: coins need 8, 16 or 24 times the bet and other currencies 1, 2 or 4 times. An
            // existing tier is kept when no threshold is reached.
            if ((m_CurrencyType == CurrencyType.COINS ? 8f : 1f) <= winRatio) {
                spinResult.bigWinType = BIG_WIN_TYPE.BIG_WIN;
            }
            if ((m_CurrencyType == CurrencyType.COINS ? 16f : 2f) <= winRatio) {
                spinResult.bigWinType = BIG_WIN_TYPE.MEGA_WIN;
            }
            if ((m_CurrencyType == CurrencyType.COINS ? 24f : 4f) <= winRatio) {
                spinResult.bigWinType = BIG_WIN_TYPE.ULTRA_WIN;
            }
        }

        return spinResult;
    }

	/// <summary>
	/// Sets the sack amount instead of adding to it, adds it to the total, and works out the tier
	/// again.
	/// </summary>
	public ISpinResult AddFlyingSackToSpinResult(long flyingSackWin, ISpinResult spinResult, WinThresholdConfiguration winThresholdConfig){
		
        spinResult.flyingSackWinAmount = flyingSackWin;
		spinResult.winAmount += spinResult.flyingSackWinAmount;
		spinResult = this.setBigWinTypeInSpinResult(spinResult.bet, spinResult.featureTaxPercentage, spinResult.lines, spinResult, winThresholdConfig);

		return spinResult;
	}

    /// <summary>
    /// Every distinct non-special symbol on the grid starts one ways check from its own column;
    /// startColumn only sets where the search begins.
    /// </summary>
    private void spinWaysCalculation(ResultSet resultSet, SpinResult spinResult, long bet, int startColumn) {
        long waysWinAmount = 0;
        List<int> symbolsAlreadyChecked = new List<int>(10);
        for (int reel = startColumn; reel < machineDimensions.numOfColumns; reel++) {          // from first to fifth
            for (int row = 0; row < machineDimensions.numOfRows; row++) {                                   // top to bottom ... for each row
                List<Vector2> winningSymbols = new List<Vector2>(10);

                // get symbol of the new result actualSymbols array that are in  the format of [reels][rows]
                int firstSymbol = resultSet.actualSymbols[reel][row].symbolIdentifier;

                // by the guildlines the special symbols don't win in any way on a way game, so continue to next symbol
                if (specailSymbols.Contains(firstSymbol) && firstSymbol != (int)OddsData.SYMBOLS.WILD) {
                    continue;
                }

                // it is a way win so there is no need rechecking the same symbol
                if (symbolsAlreadyChecked.Contains(firstSymbol)) {
                    continue;
                }

                symbolsAlreadyChecked.Add(firstSymbol);
                for (int j = 0; j < machineDimensions.numOfRows; j++) {
                    int currSymbol = resultSet.actualSymbols[reel][j].symbolIdentifier;
                    if (currSymbol == firstSymbol || currSymbol == (int)OddsData.SYMBOLS.WILD) 
                    {
                        winningSymbols.Add(new Vector2(reel, j));
                    }
                }
                  
                long numOfWaysWins = calcLinesWithFirstSymbol(firstSymbol, reel, resultSet, spinResult, bet, winningSymbols);

                if (0 != numOfWaysWins) {
                    waysWinAmount += numOfWaysWins;
                }
            }
        }

        spinResult.winAmount += waysWinAmount;
    }

    /// <summary>
    /// Ways count is the product of matching cells per reel: 2, 1 and 3 matches give 6 ways, each
    /// paying the per-way bet multiplier for a run of 3.
    /// </summary>
    private long calcLinesWithFirstSymbol(int firstSymbol, int startColumn, ResultSet resultSet, SpinResult spinResult, long bet, List<Vector2> winningSymbols) {
        long lineWinAmount = 0;
        int combinedWinningSymbols = 1;
        int consecutiveSameSymbolsCount = 0;

        // Earlier reels are multiplied in without a check; a reel with no matches makes the
        // product zero, so a symbol first seen after a gap pays nothing.
        if (startColumn > 0) {
            for (int i = 0; i < startColumn; i++) {
                int count = 0;
                for (int j = 0; j < machineDimensions.numOfRows; j++) {
                    int currSymbol = resultSet.actualSymbols[i][j].symbolIdentifier;
                    if (currSymbol == (int)OddsData.SYMBOLS.WILD || currSymbol == firstSymbol) {
                        winningSymbols.Add(new Vector2(i, j));
                        count++;
                    }
                }

                consecutiveSameSymbolsCount++;
                combinedWinningSymbols *= count;
            }
        }

        if (consecutiveSameSymbolsCount != startColumn) {
            return 0;
        }
        
        for (int i = startColumn; i < machineDimensions.numOfColumns; i++) {
            int symbolMatch = getNumOfSymbolMatch(firstSymbol, resultSet, i, winningSymbols);

            if (symbolMatch > 0) {
                consecutiveSameSymbolsCount++;
                combinedWinningSymbols *= symbolMatch;

                // A win over all columns is booked here, since the loop ends without reaching the
                // break branch.
                if (consecutiveSameSymbolsCount == machineDimensions.numOfColumns && combinedWinningSymbols > 0) {
                    // A run made only of wilds is paid as BLANK.
                    if (firstSymbol == (int)OddsData.SYMBOLS.WILD) {
                        firstSymbol = (int)OddsData.SYMBOLS.BLANK;
                    }
                    long lineWin = payTable.getBetMultiplierWin((OddsData.SYMBOLS)firstSymbol, bet, (consecutiveSameSymbolsCount - 1)) * combinedWinningSymbols;

                    WinningSymbolsCombination currLineWin = new WinningSymbolsCombination(0, winningSymbols, lineWin, (OddsData.SYMBOLS)firstSymbol);

                    spinResult.addLineWin(currLineWin);

                    spinResult.lineWinAmount += lineWin;

                    lineWinAmount += lineWin;
                }
            }
            else {
                // appending the current symbol to or start of reel symbol not allowed, since it has no winning, but could have been wins that we need to append the resultset with 
                if (combinedWinningSymbols > 0) {
                    if (firstSymbol == (int)OddsData.SYMBOLS.WILD) {
                        firstSymbol = (int)OddsData.SYMBOLS.BLANK;
                    }
                    long lineWin = payTable.getBetMultiplierWin((OddsData.SYMBOLS)firstSymbol, bet, (consecutiveSameSymbolsCount - 1)) * combinedWinningSymbols;

                    if (0 < lineWin) {
                        WinningSymbolsCombination currLineWin = new WinningSymbolsCombination(0, winningSymbols, lineWin, (OddsData.SYMBOLS)firstSymbol);

                        spinResult.addLineWin(currLineWin);

                        spinResult.lineWinAmount += lineWin;

                        lineWinAmount += lineWin;
                    }
                }

                break;
            }
        }

        return lineWinAmount;
    }

    private int getNumOfSymbolMatch(int symbol, ResultSet resultSet, int column, List<Vector2> winningSymbols) {
        int bestSymbolMatch = 0;

        // Uses the first reel's length for every column, which assumes all reels have the same
        // number of rows.
        for (int j = 0; j < resultSet.actualSymbols[0].Length; j++) {
            int currSymbol = resultSet.actualSymbols[column][j].symbolIdentifier;

            if (currSymbol == symbol || currSymbol == (int)OddsData.SYMBOLS.WILD) {
                bestSymbolMatch++;
                if (!winningSymbols.Contains(new Vector2(column, j))) {
                    winningSymbols.Add(new Vector2(column, j));
                }
            }
        }

        return bestSymbolMatch;
    }

    /// <summary>
    /// Scans each row or column for runs of one symbol, with wilds counting as any symbol. A run is
    /// added when its length reaches that symbol's MIN_MATCH pay table value. The loops go one past
    /// the end so the last run is closed by an empty cell.
    /// </summary>
    private void calcMatches(ResultSet resultSet, ref SpinResult spinResult, bool isHorizental) {
        int emptySymbol = -1;

        int numberOfReels = 0;
        int numberOfRows = 0;

        //Calulate length of reels and length of line
        numberOfReels = resultSet.actualSymbols[0].Length;
        numberOfRows = resultSet.actualSymbols.Length;

        // Switch numbers of reels with rows, since we are calculating vertical wins 
        if (!isHorizental) {
            numberOfReels = resultSet.actualSymbols.Length;
            numberOfRows = resultSet.actualSymbols[0].Length;
        }

        for (int actualRealAmount = 0; actualRealAmount <= numberOfRows; actualRealAmount++) {
            // Setting up default symbol name for first symbol vars
            int firstSymbolName = emptySymbol;
            // Setting up default symbol reel for first symbol vars 
            int firstSymbolReel = -1;
            int firstWildStartReel = -1;
            int firstWildEndReel = -1;


            for (int reel = 0; reel <= numberOfReels; reel++) {
                int symbolName = emptySymbol;
                if (reel < numberOfReels && actualRealAmount < numberOfRows) {
                    symbolName = isHorizental ? resultSet.actualSymbols[actualRealAmount][reel].symbolIdentifier : 
                        resultSet.actualSymbols[reel][actualRealAmount].symbolIdentifier;
                }

                // Remembers where a block of wilds starts so a run after it can be stretched back
                // over the wilds before it.
                if(symbolName == ((int)OddsData.SYMBOLS.WILD)) {
                    if(firstWildStartReel == -1) {
                        firstWildStartReel = reel;
                    }
                    if(firstWildEndReel == -1) {
                        firstWildEndReel = reel;
                    }
                }
                
                // if there is no first symbol yet or if there are wild symbols in the start of the row
                if (!specailSymbols.Contains(symbolName) && (firstSymbolReel == -1 || (firstSymbolName == ((int)OddsData.SYMBOLS.WILD) && symbolName != emptySymbol))) {
                    firstSymbolReel = reel;
                    firstSymbolName = symbolName;
                }
                else if (firstSymbolName != symbolName && symbolName != (int)OddsData.SYMBOLS.WILD) {
                    int firstStartWildSymbol = firstSymbolReel;
                    if(firstWildStartReel != -1) {
                        firstStartWildSymbol = Mathf.Min(firstSymbolReel, firstWildStartReel);
                    }
                    // Run length counts from the earlier of the first symbol and the leading wild
                    // up to this cell, not including it.
                    int mathsLength = reel - firstStartWildSymbol;

                    if (!specailSymbols.Contains(firstSymbolName) && firstSymbolName != emptySymbol) {
                        long winAmount = payTable.getPayTableValue((OddsData.SYMBOLS)firstSymbolName, global::PayTableValue.PayTableValueType.MIN_MATCH,0);
                        // If matches more then or equal to wining min match and there is paytable value win
                        if (winAmount <= mathsLength &&  0 < winAmount) {
                            List<Vector2> eachPaylineWinningSymbols = new List<Vector2>(10);
                            for (int j = 0; j < mathsLength; j++) {
                                int currMatch = j + firstStartWildSymbol;
                                if (isHorizental) {
                                    eachPaylineWinningSymbols.Add(new Vector2(actualRealAmount, currMatch));
                                }
                                else {
                                    eachPaylineWinningSymbols.Add(new Vector2(currMatch, actualRealAmount));
                                }
                            }
                            WinningSymbolsCombination eachPaylineWinningSymbolsCombination = new WinningSymbolsCombination(0, eachPaylineWinningSymbols, 0, (OddsData.SYMBOLS)firstSymbolName);
                            spinResult.addLineWin(eachPaylineWinningSymbolsCombination);
                        }
                    }

                    //Fixing wild symbols
                    if(firstWildEndReel != -1) {
                        // Wilds just before this cell also start the next run, so one wild block
                        // can count toward both sides.
                        firstWildStartReel = firstWildEndReel;
                    }else {
                        firstWildStartReel = -1;
                    }

                    // After an empty cell or a special symbol the state is reset, so no run goes
                    // across it.
                    if(firstSymbolName == emptySymbol || specailSymbols.Contains(symbolName)) {
                        firstWildStartReel = -1;
                        firstWildEndReel = -1;
                        firstSymbolReel = -1;
                        firstSymbolName = -1;
                    }else{
                        firstSymbolReel = reel;
                        firstSymbolName = symbolName;
                    }
                }
                // If symbol is WILD sign the end of each win, taking the larger win of all the payline that potentially could be
                if (symbolName != (int)OddsData.SYMBOLS.WILD) {
                    firstWildEndReel = -1;
                }
            }
        }
    }

    /// <summary>
    /// Check if the current reels are in the combination symbols collection, and checks the number of matches is equal to the number of symbols in the combination symbol list.
    /// this means if e.g there are two collactions of win and to variations t is only calcualted the one relevant, that is that will occour only once.
    /// </summary>
    /// <param name="resultSet"></param>
    /// <param name="firstSymbol"></param>
    /// <param name="numberOfMatches"></param>
    /// <param name="line"></param>
    /// <param name="symbolsCombinationsCollection"></param>
    /// <returns>True if the win is part of the combinationssymbols collection, False if it is not or if there is no win to check with</returns>
    private bool isCombinationWin(ResultSet resultSet, int firstSymbol, int numberOfMatches, Vector2[] line, List<OddsData.SYMBOLS> symbolsCombinationsCollection) {
        // Returns false when there is only one symbol, since numberOfMatches must be above 0.
        bool isValid = false;

        if (numberOfMatches > 0) {
            bool isAllRelevantSymbols = true;
            OddsData.SYMBOLS compareSymbol = (OddsData.SYMBOLS)firstSymbol;

            for (int i = 0; i <= numberOfMatches; i++) {
                if (resultSet.actualSymbols[(int)line[i].x][(int)line[i].y].symbolIdentifier != (int)compareSymbol
                    && resultSet.actualSymbols[(int)line[i].x][(int)line[i].y].symbolIdentifier != (int)OddsData.SYMBOLS.WILD)
                {
                    isAllRelevantSymbols = false;
                    break;
                }
            }

            bool allAreInCollection = true;


            for (int i = 0; i <= numberOfMatches; i++) {
                OddsData.SYMBOLS currSymbol = (OddsData.SYMBOLS)resultSet.actualSymbols[(int)line[i].x][(int)line[i].y].symbolIdentifier;
                bool isInCollection = symbolsCombinationsCollection.Contains(currSymbol);
                if (!isInCollection && currSymbol != OddsData.SYMBOLS.WILD) {
                    allAreInCollection = false;
                    break;
                }
            }

            isValid = allAreInCollection && !isAllRelevantSymbols;
        }

        return isValid;
    }
}
