/*
 * Runs a slot machine's spins as sequences of cascade steps. Each call to spin either draws a
 * fresh board or collapses and refills the previous one, prices it through the results calculator,
 * and lets the configured side experiences adjust and reward it. State kept between calls
 * (isInCascade, lastSymbols, lastLineWins, currentCascadeWin) links the steps, and only the final
 * step of a sequence receives the summed win, big win type, score and spin-end reporting. A
 * pending bonus or flying sack holds back spin-end handling until addBonusToSpinResult or
 * addFlyingSackToSpinResult clears it. Free spins are counted in spinCounters and switch both the
 * paytable and the charging, while gamble settles a separate bet with one random roll.
 */
using System.Collections.Generic;

public class CascadingSpinService : MelriRia.AbstractSpinService, ISpinService {
    protected SymbolsGenerator symbolsGenerator;
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;
    protected MelriRia.IMachineData machineData;
    protected SpinCounters spinCounters;
    /// <summary>
    /// Sum of the wins of every step in the current cascade sequence; reset on the first step and
    /// written into the result of the last step.
    /// </summary>
    private long currentCascadeWin;
    public ICascadeLogic cascadeLogic;
    /// <summary>
    /// Board of the previous step, which the next cascade step collapses and refills.
    /// </summary>
    private MelriRia.ResultSet lastSymbols;
    /// <summary>
    /// True while the last step's board should collapse, so the next spin call continues the
    /// sequence instead of charging a new bet.
    /// </summary>
    private bool isInCascade;
    /// <summary>
    /// Line wins of the previous step, passed to collapseResultSet to pick the symbols to remove.
    /// </summary>
    private List<WinningSymbolsCombination> lastLineWins;
    /// <summary>
    /// Bet reported to side experiences; set to zero on free spins because nothing is charged.
    /// </summary>
    private long reportBetAmount;
    private long totalBetThisSpin;
    /// <summary>
    /// Bet plus feature tax, which is what a coin spin debits from the balance.
    /// </summary>
    private long totalBetWithFeatureTax;
    private CascadingSpinResult lastSpinResult;
    /// <summary>
    /// Win shown for the last spin: replaced on paid spins, accumulated across free spins, bonuses
    /// and caught sacks.
    /// </summary>
    private long _lastWinAmount;
    private MelriRia.CascadingPayTable paytable;
    private MelriRia.CascadingPayTable freeSpinPaytable;
    private MelriRia.CurrencyType m_currencyType;
    /// <summary>
    /// True while the last result has a bonus not yet resolved by addBonusToSpinResult; blocks
    /// spin-end handling through didSpinEnd.
    /// </summary>
    private bool hasBonus;
    /// <summary>
    /// Stays set for every cascade step of a free spin, so refill odds also use the free-spin odds.
    /// </summary>
    protected bool isFreeSpin;

    /// <summary>
    /// Odds are polled from the server on every spin whose count is a multiple of this, e.g. spins
    /// 8, 16 and 24.
    /// </summary>
    private static int pollEveryXSpins = 8;

    /// <summary>
    /// Both factors scale the score granted at the end of a sequence; they start at 1 so the score
    /// equals the total bet.
    /// </summary>
    public int lineNumberScoreFactor { get; set; }
    public float premiumCoinScoreFactor { get; set; }

    public long LastWinAmount {
        get { return _lastWinAmount; }
    }

    public IPayTable getPayTable {
        get { return paytable; }
    }

    /// <summary>
    /// The order of construction matters: oddService, symbolsGenerator, spinResultsCalculator and
    /// cascadeLogic must exist before AddSideExperiences, because side experiences are built from
    /// them, register odds parsers with oddService and, for dragon chili, add an extension to
    /// cascadeLogic.
    /// </summary>
    public CascadingSpinService(MelriRia.MachineSettings machineSettings, MelriRia.IMachineData machineData) {
        paytable = new MelriRia.CascadingPayTable(machineSettings, false);
        freeSpinPaytable = new MelriRia.CascadingPayTable(machineSettings, true);
        m_currencyType = machineSettings.data.currencyType;
        lineNumberScoreFactor = 1;
        premiumCoinScoreFactor = 1f;
        this.machineData = machineData;
        this.machineSettings = machineSettings;
        spinCounters = new SpinCounters();
        oddService = new OddService(machineSettings);
        symbolsGenerator = new SymbolsGenerator(machineSettings);
        spinResultsCalculator = new SpinResultsCalcualtor(new MelriRia.CascadingPayTable(machineSettings, false), machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(), machineSettings.MACHINE_TABLE_TYPE, machineSettings.CALCULATION_TYPE, machineSettings.CURRENCY_TYPE);
        sackGenerator = new FlyingSackGenerator(machineSettings.ENABLE_FLYING_SACK, machineSettings.ENABLE_DIAMOND_SACK);
        // CASCADING and MATCH_ANY share the same collapse logic; BURSTING uses its own.
        if (machineSettings.CASCADE_TYPE == MelriRia.CascadeType.CASCADING || machineSettings.CASCADE_TYPE == MelriRia.CascadeType.MATCH_ANY) {
            cascadeLogic = new CascadingLogic();
        } else if (machineSettings.CASCADE_TYPE == MelriRia.CascadeType.BURSTING) {
            cascadeLogic = new BurstingLogic();
        }
        AddSideExperiences();
        handleRaceSideExperience(machineSettings.data.instanceStageData.stageData);
    }

    /// <summary>
    /// Builds side experiences from independent config flags; list order is the order in which
    /// every hook later runs, and only the experiences that contribute odds register a parser with
    /// oddService.
    /// </summary>
    private void AddSideExperiences() {
        var config = machineSettings.data.sideExperiencesConfiguration;
        if (config.hasTeslaCoilExperience) {
            MelriRia.TeslaSideExperience tesla = new MelriRia.TeslaSideExperience(machineSettings);
            sideExperiences.Add(tesla);
        }
        if (config.hasPuzzleSideExperience) {
            MelriRia.PuzzleSideExperience puzzle = new MelriRia.PuzzleSideExperience();
            sideExperiences.Add(puzzle);
            oddService.addSideExperienceParser(puzzle.getSideExperinceOddsParser());
        }
        if (config.hasWildDragonSideExperience) {
            MelriRia.WildDragonSideExperience wildDragon = new MelriRia.WildDragonSideExperience(machineSettings);
            sideExperiences.Add(wildDragon);
            oddService.addSideExperienceParser(wildDragon.getSideExperinceOddsParser());
        }
        if (config.hasSymbolSideBarSideExperience) {
            MelriRia.SymbolSideBarSideExperience sideBar = new MelriRia.SymbolSideBarSideExperience(machineSettings.MACHINE_TAG, config.sideBarSymbolToCollect, config.symbolSideBarConfiguration, (int)machineSettings.NUMBER_OF_LINES);
            sideExperiences.Add(sideBar);
            oddService.addSideExperienceParser(sideBar.getSideExperinceOddsParser());
        }
        if (config.hasCoinRain) {
            MelriRia.CoinRainSideExperience coinRain = new MelriRia.CoinRainSideExperience();
            sideExperiences.Add(coinRain);
            oddService.addSideExperienceParser(coinRain.getSideExperinceOddsParser());
        }
        if (config.hasWildMultiplierSideExperience) {
            MelriRia.WildMultiplierSideExperience wildMultiplier = new MelriRia.WildMultiplierSideExperience(machineSettings);
            sideExperiences.Add(wildMultiplier);
        }
        if (config.hasGenieSideExperience) {
            MelriRia.GenieSideExperience genie = new MelriRia.GenieSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES);
            sideExperiences.Add(genie);
            oddService.addSideExperienceParser(genie.getSideExperinceOddsParser());
        }
        if (config.hasMatchAnySideExperience) {
            MelriRia.MatchAnySideExperience matchAny = new MelriRia.MatchAnySideExperience(spinResultsCalculator, machineSettings.HEIGHT_CONFIGURATION.regularSymbols, machineSettings);
            sideExperiences.Add(matchAny);
            oddService.addSideExperienceParser(matchAny.getSideExperinceOddsParser());
        }
        if (config.hasRespinSideExperience) {
            MelriRia.RespinSideExperience respin = new MelriRia.RespinSideExperience(machineSettings, spinResultsCalculator, symbolsGenerator);
            sideExperiences.Add(respin);
            oddService.addSideExperienceParser(respin.getSideExperinceOddsParser());
        }
        if (config.hasStickySymbolsSideExperience) {
            MelriRia.StickySymbolsSideExperience sticky = new MelriRia.StickySymbolsSideExperience(machineSettings, spinResultsCalculator);
            sideExperiences.Add(sticky);
        }
        if (config.hasSymbolSwappingSideExperience) {
            MelriRia.SymbolSwappingSideExperience swapping = new MelriRia.SymbolSwappingSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
            sideExperiences.Add(swapping);
            oddService.addSideExperienceParser(swapping.getSideExperinceOddsParser());
        }
        // The eligibility experience is added only when more than the minimum bet of one is needed
        // for a jackpot.
        if (machineSettings.data.minimumBetJackpotEligibility > 1) {
            sideExperiences.Add(new MelriRia.JackpotEligibilitySideExperience(machineSettings));
        }
        if (config.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience) {
            MelriRia.ConsecutiveWinsSideExperience consecutiveWins = new MelriRia.ConsecutiveWinsSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(consecutiveWins);
        }
        if (config.hasEnforceReelStateExperience) {
            MelriRia.EnforceReelStateSideExperience enforceReelState = new MelriRia.EnforceReelStateSideExperience(machineSettings);
            sideExperiences.Add(enforceReelState);
            oddService.addSideExperienceParser(enforceReelState.getSideExperinceOddsParser());
        }
        if (config.hasDragonChiliSideExperience) {
            MelriRia.DragonChiliSideExperience dragonChili = new MelriRia.DragonChiliSideExperience();
            sideExperiences.Add(dragonChili);
            cascadeLogic.addExtension(dragonChili.patternExtension);
        }
        if (config.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience) {
            // Population odds stay an empty list unless their own experience is enabled alongside
            // the wild line multiplier.
            List<MelriRia.SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> populationOdds = new List<MelriRia.SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();
            if (config.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience) {
                populationOdds = config.symbolPopulationOddsSideExperienceConfiguration.symbolPopulationOddsList;
            }
            sideExperiences.Add(new MelriRia.WildWinLineMultiplierSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES, config.wildLineWinMultiplierSideExperienceConfiguration.wildMultiplierList, config.wildLineWinMultiplierSideExperienceConfiguration.shouldCalculateAllWildsInLine, populationOdds));
        }
        if (config.hasLuckyCallExperience) {
            MelriRia.LuckyCallExperience luckyCall = new MelriRia.LuckyCallExperience(player);
            sideExperiences.Add(luckyCall);
            oddService.addSideExperienceParser(luckyCall.getSideExperinceOddsParser());
        }
    }

    /// <summary>
    /// Adds a race experience only when the stage data is race data, whose race manager is passed
    /// along.
    /// </summary>
    public void handleRaceSideExperience(MelriRia.IStageData stageData) {
        if (stageData != null && stageData.getStageDataType() == MelriRia.eStageDataType.RACE_DATA) {
            MelriRia.RaceSideExperience race = new MelriRia.RaceSideExperience(machineSettings, spinResultsCalculator, ((MelriRia.RaceStageData)stageData).raceManager);
            sideExperiences.Add(race);
        }
    }

    /// <summary>
    /// Replaces the service that the constructor created and that side experiences registered their
    /// odds parsers with.
    /// </summary>
    public void setOddsService(IOddsService oddsService) {
        oddService = oddsService;
    }

    /// <summary>
    /// Draws a fresh board with the odds chosen for the current counters and free-spin state, then
    /// rolls a sack win from the sack odds and the spins since the last small and big sack.
    /// </summary>
    public virtual MelriRia.ResultSet getResultSet(int columns, int rows) {
        List<OddsData> odds = oddService.getCurrentOdds(spinCounters, isFreeSpin).Odds;
        MelriRia.ResultSet resultSet = new MelriRia.ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
        resultSet.setActualAndVisibleSymbols(symbolsGenerator.generate(columns, rows, odds));
        resultSet.SackWin = sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinCounters.NumOfSpinsBetweenFlyingSack, spinCounters.NumOfSpinsBetweenDiamondSack);
        return resultSet;
    }

    /// <summary>
    /// Always polls the server path of the private spin, which is the only caller of that overload.
    /// </summary>
    public ISpinResult spin(long bet, int lines, SpinOptions spinOptions) {
        return spin(bet, lines, true);
    }

    /// <summary>
    /// The bet is debited before the roll and the win credited on success; with a constant payout
    /// of 1 and odds 0.25 the payout is 4, so a bet of 100 returns 400 when the roll is below 0.25.
    /// </summary>
    public MelriRia.IGambleResult gamble(float odds, long bet) {
        MelriRia.IGambleResult result = new MelriRia.GambleResult();
        double payout = machineSettings.CONSTANT_GAMBLE_PAYOUT / odds;
        result.bet = bet;
        player.addBalance(-result.bet);
        float roll = UnityEngine.Random.value;
        if (roll < odds) {
            result.winAmount = (long)(payout * bet);
            player.addBalance(result.winAmount);
        }
        // Side experiences receive the result's win amount, which the code assigns only on a win.
        foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
            sideExperience.onGambleEnd(result.winAmount, bet);
        }
        MelriRia.AnalyticsManager.sharedManager().ReportSpin(result.winAmount, 1, result.bet, "N/A", "gamble", "N/A", 0L);
        return result;
    }

    /// <summary>
    /// Free spins and cascade steps both count as a scatter follow-up here, so the client spins
    /// again without a new bet.
    /// </summary>
    public FOLLOW_UP_SPIN_TYPE hasFollowUpSpin() {
        if (spinCounters.CurrentFreeSpins > 0 || isInCascade) {
            return FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
        }
        return FOLLOW_UP_SPIN_TYPE.NONE;
    }

    /// <summary>
    /// Unlike hasFollowUpSpin, a pending cascade step is not reported as a scatter spin, letting
    /// callers tell a cascade from a free spin.
    /// </summary>
    public bool isFollowUpSpinScatter() {
        if (isInCascade) {
            return false;
        }
        return spinCounters.CurrentFreeSpins > 0;
    }

    public int getCurrentFreeSpins() {
        return spinCounters.CurrentFreeSpins;
    }

    /// <summary>
    /// Each call plays one step: the first step of a sequence charges and draws a fresh board,
    /// later steps collapse and refill, and only the step whose board no longer collapses finalises
    /// totals and reporting.
    /// </summary>
    private CascadingSpinResult spin(long bet, int lines, bool pollServer) {
        // Only logs when a bonus or sack is still pending; the spin still goes ahead.
        if (!didSpinEnd()) {
            MelriRia.LogManager.sharedManager.LogError("Spin Happened again before spin had ended!!!");
        }
        long lineBet = bet;
        // Premium bets are converted to regular coins and split per line, truncating: 10 premium
        // coins worth 2000 coins over 20 lines give a line bet of 100.
        if (m_currencyType == MelriRia.CurrencyType.PREMIUM_COINS) {
            lineBet = (int)(machineSettings.data.premiumCoinConfigurations.ConvertPremiumCoinsToRegularCoins(bet) / lines);
        }
        List<MelriRia.ResultSymbolData> cascadedSymbols = new List<MelriRia.ResultSymbolData>();
        MelriRia.ResultSet resultSet;
        bool isFirstInCascade;
        // New sequence: reset the running win and the cascade logic, count the spin and charge the
        // bet.
        if (!isInCascade) {
            isFirstInCascade = true;
            currentCascadeWin = 0L;
            cascadeLogic.reset();
            if (pollServer) {
                spinCounters.NumOfSpins++;
                spinCounters.NumOfSpinsBetweenFlyingSack++;
                spinCounters.NumOfSpinsBetweenDiamondSack++;
                // Polling happens after the counter is incremented, so the first poll comes on
                // spin 8.
                if (spinCounters.NumOfSpins % pollEveryXSpins == 0) {
                    oddService.pollOdds(player, lines);
                }
            }
            MelriRia.AnalyticsManager.sharedManager().setSharedParameter("odds_id", oddService.getOddsId());
            // A new spin id is set once per sequence, so all cascade steps share it in analytics.
            MelriRia.AnalyticsManager.sharedManager().setSharedParameter("spin_id", System.Guid.NewGuid().ToString());
            reportBetAmount = lineBet * lines;
            totalBetThisSpin = lineBet * lines;
            // With a line bet of 100 on 20 lines and a tax of 0.05 the total bet is 2000, the tax
            // 100 and the debit 2100.
            long featureTax = (long)(totalBetThisSpin * machineSettings.FEATURE_TAX_PERCENTAGE);
            totalBetWithFeatureTax = totalBetThisSpin + featureTax;
            // A free spin uses up one counter, charges nothing and switches the calculator to the
            // free-spin paytable.
            if (spinCounters.CurrentFreeSpins > 0) {
                reportBetAmount = 0L;
                spinCounters.CurrentFreeSpins--;
                isFreeSpin = true;
                spinResultsCalculator.setPayTable(freeSpinPaytable);
            } else {
                isFreeSpin = false;
                if (m_currencyType == MelriRia.CurrencyType.COINS) {
                    player.addBalance(-totalBetWithFeatureTax);
                } else if (m_currencyType == MelriRia.CurrencyType.PREMIUM_COINS) {
                    player.addPremiumBalance(-bet);
                }
                spinResultsCalculator.setPayTable(paytable);
            }
            // Hooks run before the odds are drawn and again on the generated board, before any win
            // is calculated.
            foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
                sideExperience.OnBeforeResultSetOddsGeneration();
            }
            MelriRia.MachineTableDimensions dimensions = machineSettings.GetMachineTableDimensions();
            resultSet = getResultSet(dimensions.numOfColumns, dimensions.numOfRows);
            foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
                sideExperience.ModifyResultSetBeforeCalculation(resultSet, spinCounters.NumOfSpins, false, isFreeSpin, lineBet, spinCounters.CurrentFreeSpins);
            }
        } else {
            isFirstInCascade = false;
            // Cascade step: remove the previous step's winning symbols and refill the gaps with
            // symbols drawn from the current odds.
            MelriRia.ResultSymbolData[][] collapsed = cascadeLogic.collapseResultSet(lastSymbols.actualSymbols, lastLineWins);
            List<OddsData> odds = oddService.getCurrentOdds(spinCounters, isFreeSpin).Odds;
            // When the flag is set, refill odds carry no scatter, bonus or jackpot weight, so
            // those symbols cannot drop in during a cascade.
            if (machineSettings.data.disabelSpecialSymbolsOnCascade) {
                odds = getBonanzaOddsWithoutSpecialSymbols(odds);
            }
            MelriRia.CascadeGenerateResultContainer generated = symbolsGenerator.generate(collapsed, odds);
            cascadedSymbols = generated.cascadedSymbols;
            resultSet = new MelriRia.ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());
            resultSet.setResultSymbols(generated.resultSymbols);
            // The new result set starts with no side-experience data before the cascade hooks add
            // theirs.
            resultSet.CleanSideExperienceResultData();
            foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
                sideExperience.ModifyResultBeforeCascadeCalculation(resultSet, lineBet, cascadedSymbols);
            }
        }
        // Cascade logic data is attached in both branches, before the win is calculated.
        cascadeLogic.addDataToResultSet(resultSet);
        MelriRia.IJackpot jackpot;
        // The jackpot is rebuilt for every step with the current line bet; progressive takes
        // precedence over quick hit, then the basic jackpot.
        if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots) {
            jackpot = new MelriRia.ProgressiveJackpot(machineSettings.data.jackpotConfiguration.progressiveJackpotConfig, player, lineBet, machineSettings);
        } else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {
            jackpot = new MelriRia.QuickHitJackpot(machineSettings.data.jackpotConfiguration.quickHitJackpotConfig, player, lineBet, machineSettings.data.jackpotConfiguration, machineSettings);
        } else {
            jackpot = new MelriRia.Jackpot(machineData.Jackpot, lineBet, machineSettings.MINIMUM_BET_JACKPOT_ELIGIBILITY);
        }
        // The first calculation only decides whether the board collapses.
        ISpinResult spinResult = spinResultsCalculator.calculate(resultSet, lineBet, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, resultSet.SackWin, false);
        CascadingSpinResult calculatedResult = new CascadingSpinResult(spinResult);
        calculatedResult.bet = lineBet;
        calculatedResult.lines = lines;
        calculatedResult.isFreeSpin = isFreeSpin;
        calculatedResult.odds_id = oddService.getOddsId();
        lastSpinResult = calculatedResult;
        hasBonus = calculatedResult.hasBonus;
        // No collapse ends the sequence, so the result is calculated again through the overload
        // without the trailing false argument and replaces the first one.
        if (!cascadeLogic.shouldCollapse(calculatedResult)) {
            isInCascade = false;
            spinResult = spinResultsCalculator.calculate(resultSet, lineBet, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, resultSet.SackWin);
            calculatedResult = new CascadingSpinResult(spinResult);
            calculatedResult.lines = lines;
            calculatedResult.bet = lineBet;
            calculatedResult.isFreeSpin = isFreeSpin;
            calculatedResult.odds_id = oddService.getOddsId();
            lastSpinResult = calculatedResult;
            hasBonus = lastSpinResult.hasBonus;
        } else {
            // Intermediate steps carry no big win type; it is set on the summed win when the
            // sequence ends.
            isInCascade = true;
            calculatedResult.hasCascade = true;
            calculatedResult.bigWinType = BIG_WIN_TYPE.NONE;
        }
        foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
            // The first step gets the post-calculation hook with the bet figures, later steps the
            // cascade hook with the dropped-in symbols.
            if (isFirstInCascade) {
                sideExperience.ModifyResultSetAfterCalculation(calculatedResult.resultSet, reportBetAmount, false, calculatedResult.winAmount, totalBetThisSpin, totalBetWithFeatureTax);
            } else {
                sideExperience.ModifyResultSetAfterCascade(calculatedResult.resultSet, cascadedSymbols);
            }
            // A completed experience's reward is added into this step's win before it enters the
            // running total.
            if (sideExperience.canCompleteExperience()) {
                completeSideExp(sideExperience, ref calculatedResult);
            }
        }
        currentCascadeWin += calculatedResult.winAmount;
        // Each step's win is credited immediately; the running total is only for what the last
        // result shows.
        player.addBalance(calculatedResult.winAmount);
        if (!isInCascade) {
            // Wins of 100, 50 and 0 over three steps leave the last result showing 150.
            calculatedResult.winAmount = currentCascadeWin;
            if (isFreeSpin) {
                _lastWinAmount += calculatedResult.winAmount;
            } else {
                _lastWinAmount = calculatedResult.winAmount;
            }
            addBigWinTypeToSpinResult(bet, lines, calculatedResult);
            // Spin-end handling is deferred when a bonus or sack is pending; the methods that
            // resolve them call runSpinEnd instead.
            if (didSpinEnd()) {
                runSpinEnd(lastSpinResult);
            }
            // Score for a line bet of 100 on 20 lines with both factors at 1 is 2000.
            long score = (long)(lineBet * lines * lineNumberScoreFactor * premiumCoinScoreFactor);
            player.addScore(score);
            calculatedResult.score = score;
            if (MelriRia.LevelComponent.shouldLevelUp(player)) {
                calculatedResult.hasLevelUp = true;
                calculatedResult.levelUpAmount = MelriRia.LevelComponent.getLevelUpBonus(player.getLevel());
            }
            // The odds service counts a spin once per sequence, not once per cascade step.
            oddService.IncrementSpin();
        }
        // Saved so the next call can collapse this board if the sequence continues.
        lastLineWins = calculatedResult.lineWinsList;
        // Scatter free spins are added on any step, including cascade steps.
        if (calculatedResult.hasScatter) {
            spinCounters.CurrentFreeSpins += calculatedResult.freeSpins;
        }
        // A small sack restarts the flying sack counter and a big sack the diamond sack counter.
        if (calculatedResult.sackWinType != SackWinType.NONE) {
            if (calculatedResult.sackWinType == SackWinType.SMALL) {
                spinCounters.NumOfSpinsBetweenFlyingSack = 0;
            }
            if (calculatedResult.sackWinType == SackWinType.BIG) {
                spinCounters.NumOfSpinsBetweenDiamondSack = 0;
            }
        }
        // Last in sequence only when no cascade is pending and no free spins remain.
        calculatedResult.isLastInSequence = hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.NONE;
        lastSymbols = calculatedResult.resultSet;
        return calculatedResult;
    }

    /// <summary>
    /// Adds the reward to both the total and the side-experience win, recomputes big win data when
    /// the experience asks, and resets it so the same reward is not paid again.
    /// </summary>
    private void completeSideExp(MelriRia.ISideExperience sideExperience, ref CascadingSpinResult calculatedResult) {
        long reward = sideExperience.getReward();
        calculatedResult.winAmount += reward;
        calculatedResult.sideExperincesWins += reward;
        if (sideExperience.ShouldRecalculateBigWinsAfterCalculation(calculatedResult.resultSet)) {
            spinResultsCalculator.AddSideExperienceWinResult(calculatedResult, calculatedResult.winAmount, machineSettings.data.winThresholdConfiguration);
        }
        sideExperience.Reset();
    }

    private void addBigWinTypeToSpinResult(long bet, int lines, CascadingSpinResult calculatedResult) {
        spinResultsCalculator.setBigWinTypeInSpinResult(bet, calculatedResult.featureTaxPercentage, lines, calculatedResult, machineSettings.data.winThresholdConfiguration);
    }

    public void addInitialSideExperienceData(MelriRia.ResultSet results) {
        foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
            sideExperience.addSideExperienceInitialData(results);
        }
    }

    /// <summary>
    /// Lets side experiences react to the finished spin, then reports it to analytics with its
    /// total bet.
    /// </summary>
    private void runSpinEnd(CascadingSpinResult lastSpinResult) {
        foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
            sideExperience.onSpinEnded(lastSpinResult);
        }
        MelriRia.AnalyticsManager.sharedManager().ReportSpin(lastSpinResult.winAmount, lastSpinResult.lines, lastSpinResult.getReportTotalBetAmount(), lastSpinResult.odds_id, "spin", "N/A", lastSpinResult.getTotalBet());
    }

    /// <summary>
    /// A spin has ended once no sack and no bonus are pending; before any spin it counts as ended.
    /// </summary>
    private bool didSpinEnd() {
        if (lastSpinResult != null) {
            bool noSack = lastSpinResult.sackWinType == SackWinType.NONE;
            return noSack && !hasBonus;
        }
        return true;
    }

    /// <summary>
    /// Copies each odds row and moves special-symbol weight onto regular symbols, so the total
    /// weight stays the same: NORMAL_8 30 with SCATTER 5 becomes NORMAL_8 35 and SCATTER 0.
    /// </summary>
    private List<OddsData> getBonanzaOddsWithoutSpecialSymbols(List<OddsData> odds) {
        List<OddsData> result = new List<OddsData>();
        for (int i = 0; i < odds.Count; i++) {
            OddsData copy = new OddsData(odds[i]);
            result.Add(copy);
            SymbolOddsData normal8Odds = copy.getOddForSymbol("NORMAL_8");
            // Rows without a NORMAL_8 entry are copied unchanged.
            if (normal8Odds != null) {
                int normal8 = copy.getOddForSymbol("NORMAL_8").probability;
                int scatter = copy.getOddForSymbol("SCATTER").probability;
                copy.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 0);
                copy.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, normal8 + scatter);
                int normal7 = copy.getOddForSymbol("NORMAL_7").probability;
                int bonus = copy.getOddForSymbol("BONUS").probability;
                copy.setOddForSymbol(OddsData.SYMBOLS.BONUS, 0);
                copy.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, normal7 + bonus);
                int normal6 = copy.getOddForSymbol("NORMAL_6").probability;
                int jackpot = copy.getOddForSymbol("JACKPOT").probability;
                copy.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                copy.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, normal6 + jackpot);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds the bonus win to the last result and balance; clearing hasBonus can let the spin end
    /// here.
    /// </summary>
    public ISpinResult addBonusToSpinResult(int bonusScore) {
        if (!hasBonus) {
            MelriRia.LogManager.sharedManager.LogError("addBonusToSpinResult when bonus shouldnt have been displayed!!!");
            return lastSpinResult;
        }
        lastSpinResult = (CascadingSpinResult)spinResultsCalculator.AddBonusScoreToWinResult(bonusScore, lastSpinResult, machineSettings.data.winThresholdConfiguration);
        hasBonus = false;
        player.addBalance(lastSpinResult.bonusResult.bonusWin);
        _lastWinAmount += lastSpinResult.bonusResult.bonusWin;
        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }
        return lastSpinResult;
    }

    public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win) {
        if (lastSpinResult.sackWinType == SackWinType.NONE) {
            MelriRia.LogManager.sharedManager.LogError("addFlyingSackToSpinResult when flying sack shouldnt have been displayed!!!");
            return lastSpinResult;
        }
        // A missed sack pays nothing but still clears the sack so the spin can end.
        if (didCatchSack) {
            lastSpinResult = (CascadingSpinResult)spinResultsCalculator.AddFlyingSackToSpinResult(win, lastSpinResult, machineSettings.data.winThresholdConfiguration);
            // A sack caught mid-cascade keeps the big win type empty, and its win joins the
            // running total for the final result.
            if (lastSpinResult.hasCascade) {
                lastSpinResult.bigWinType = BIG_WIN_TYPE.NONE;
            }
            currentCascadeWin += win;
            player.addBalance(win);
            _lastWinAmount += win;
        }
        lastSpinResult.sackWinType = SackWinType.NONE;
        if (didSpinEnd()) {
            runSpinEnd(lastSpinResult);
        }
        return lastSpinResult;
    }

    /// <summary>
    /// Only positive amounts are added and announced to side experiences.
    /// </summary>
    public ISpinResult addFreeSpinsToSpinResult(int freeSpins) {
        if (freeSpins > 0) {
            spinCounters.CurrentFreeSpins += freeSpins;
            foreach (MelriRia.ISideExperience sideExperience in sideExperiences) {
                sideExperience.OnAddedFreeSpins(freeSpins);
            }
            lastSpinResult.freeSpins += freeSpins;
        }
        return lastSpinResult;
    }

    /// <summary>
    /// Removes free spins from both the counter and the last result.
    /// </summary>
    public ISpinResult decreaseFreeSpinsFromSpinResult(int freeSpins) {
        spinCounters.CurrentFreeSpins -= freeSpins;
        lastSpinResult.freeSpins -= freeSpins;
        return lastSpinResult;
    }

    /// <summary>
    /// Forwards the interface call to the inherited setPlayer.
    /// </summary>
    void ISpinService.setPlayer(MelriRia.IPlayer player) {
        setPlayer(player);
    }
}
