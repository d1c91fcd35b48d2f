/*
 * Runs slot-machine spins: it debits the bet, builds a symbol grid from the current odds, scores
 * it, pays wins and score to the player, and tracks free spins, flying sacks and pending bonuses.
 * A configurable list of side experiences, built once in the constructor, is called in a fixed
 * order during each spin. Each one may change the bet, the odds, the grid and the wins, and may
 * add rewards or free spins. The private spin method drives one spin from start to finish. If a
 * spin leaves a sack or bonus pending, the caller must later resolve it through
 * addFlyingSackToSpinResult or addBonusToSpinResult; runSpinEnd fires only once nothing is
 * pending. The counters, last result, last win amount and sticky-wild snapshot carry state from
 * one spin to the next.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// The sideExperiences list, the odds service, the machine settings and the player come from
/// AbstractSpinService; this class fills and drives them.
/// </summary>
public class SpinService : AbstractSpinService, ISpinService
{
    protected ISymbolsGenerator symbolsGenerator;
    /// <summary>
    /// Shared by reference with many side experiences, which receive this same instance in
    /// AddSideExperiences; its pay table is swapped on every spin between the base and free-spin
    /// tables.
    /// </summary>
    protected SpinResultsCalcualtor spinResultsCalculator;
    protected FlyingSackGenerator sackGenerator;

    protected bool processingScatter;
    /// <summary>
    /// Set to true on follow-up spins and false on paid spins; getResultSet reads it to decide
    /// whether the previous grid's wilds carry over, and it is passed to the side-experience hooks.
    /// </summary>
    public bool stickWilds;

    /// <summary>
    /// Odds are polled on spins 8, 16, 24 and so on, because spin checks NumOfSpins modulo this
    /// value.
    /// </summary>
    private static int pollEveryXSpins = 8;

    /// <summary>
    /// Multiplier applied to the per-spin score, together with premiumCoinScoreFactor; both default
    /// to 1, which leaves the score equal to convertedBet * lines.
    /// </summary>
    public int lineNumberScoreFactor
    {
        get;
        set;
    }

    public float premiumCoinScoreFactor
    {
        get;
        set;
    }

    /// <summary>
    /// Copy of the last generated grid, taken after sticky wilds were applied, so a wild keeps
    /// carrying forward across a run of follow-up spins.
    /// </summary>
    protected ResultSet lastResultForStickyWilds;
    protected IMachineData machineData;

    protected SpinCounters spinCounters;
    /// <summary>
    /// The result that addFlyingSackToSpinResult, addBonusToSpinResult and the free-spin adjusters
    /// modify after spin returns; didSpinEnd also reads it to decide whether the spin is finished.
    /// </summary>
    protected SpinResult lastSpinResult;
    private IStageData m_StageData;
    /// <summary>
    /// True while the last spin's bonus is still waiting for addBonusToSpinResult; while it is set,
    /// didSpinEnd returns false.
    /// </summary>
    private bool hasBonus;

    private PayTable paytable;
    private PayTable freeSpinPaytable;

    private CurrencyType m_currencyType;
    /// <summary>
    /// A single instance reused on every spin; the current odds are copied into it, and side
    /// experiences then modify its Odds list.
    /// </summary>
    private OddsTypeData clonedOdds = new OddsTypeData();

    /// <summary>
    /// Holds the total win of the current sequence. A paid spin resets it to that spin's win.
    /// Follow-up spins, caught sacks and bonus wins add to it.
    /// </summary>
    private long _lastWinAmount;

    public long LastWinAmount 
    {
        get 
        {
            return _lastWinAmount;
        }
    }

    /// <summary>
    /// The order matters: the symbol generator, pay tables and calculator must exist before
    /// AddSideExperiences, because many side experiences are built around those same instances.
    /// </summary>
    public SpinService(MachineSettings machineSettings, IMachineData machineData) : base()
    {
        lineNumberScoreFactor = 1;
        premiumCoinScoreFactor = 1.0f;
        this.machineSettings = machineSettings;
        this.machineData = machineData;
        this.spinCounters = new SpinCounters();
        this.oddService = new OddService(machineSettings);
        this.m_currencyType = machineSettings.CURRENCY_TYPE;

        // A constant-reel machine takes its generator from the machine tag alone; every other
        // machine generates from the full settings.
        if (machineSettings.data.useConstantReel)
        {
            this.symbolsGenerator = new SymbolsGeneratorConstReel(machineSettings.MACHINE_TAG);
        }
        else
        {
            this.symbolsGenerator = new SymbolsGenerator(machineSettings);
        }
        // Two pay tables are built, one for normal play and one for free spins, where the second
        // argument is true; spin picks between them on every call.
        paytable = new PayTable(machineSettings, false);
        freeSpinPaytable = new PayTable(machineSettings, true);
        this.spinResultsCalculator = new SpinResultsCalcualtor(paytable, machineSettings.LOWEST_BONUS_DENOMINATION, machineSettings.BONUS_CONFIGURATION, machineSettings.GetMachineTableDimensions(),
                                                               machineSettings.MACHINE_TABLE_TYPE, machineSettings.data.limitToOneSpecialSymbolPerReel, machineSettings.data.useContinousSpecialSymbolWin, 
                                                               machineSettings.data.calculateTallSpecialSymbolsAsSingleSymbol, machineSettings.HEIGHT_CONFIGURATION, 
                                                               machineSettings.data.scatterBuildupConfiguration.buildUpSymbol, machineSettings.data.symbolsForContinuousWin, machineSettings.CALCULATION_TYPE, machineSettings.CURRENCY_TYPE);

        this.sackGenerator = new FlyingSackGenerator(machineSettings.ENABLE_FLYING_SACK, machineSettings.ENABLE_DIAMOND_SACK);

        AddSideExperiences();

        // Race side experiences are added last, so their hooks run after all configured ones in
        // each loop over sideExperiences.
        handleRaceSideExperience(machineSettings.data.instanceStageData.stageData);
    }

    /// <summary>
    /// Creates each enabled side experience in a fixed order; the list order is the order in which
    /// every spin hook runs. Many experiences also register an odds parser with the current odds
    /// service, but some, such as mirror reels and expanded wilds, register none here.
    /// </summary>
    private void AddSideExperiences()
    {
        // 1. Mirror Reels
        if (machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration.hasMirrorReelsExperience)
        {
            // Receives the shared calculator, so any change it makes through the calculator
            // affects the spin's own scoring.
            MirrorReelsSideExperience mirrorReelsSideExperience = new MirrorReelsSideExperience(machineSettings, spinResultsCalculator);
            sideExperiences.Add(mirrorReelsSideExperience);
        }

        // 2. Tornado Side Experience
        if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience)
        {
            TornadoSlotsSideExperience tornadoExperience = new TornadoSlotsSideExperience(spinResultsCalculator);
            sideExperiences.Add(tornadoExperience);
            oddService.addSideExperienceParser(tornadoExperience.getSideExperinceOddsParser());
        }

        // 3. Puzzle side experience
        if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
        {
            PuzzleSideExperience puzzleSideExperience = new PuzzleSideExperience();
            sideExperiences.Add(puzzleSideExperience);
            oddService.addSideExperienceParser(puzzleSideExperience.getSideExperinceOddsParser());
        }

        //// 4. Genie Side Experience
        if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
        {
            GenieSideExperience genieSideExperience = new GenieSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES);
            sideExperiences.Add(genieSideExperience);
            oddService.addSideExperienceParser(genieSideExperience.getSideExperinceOddsParser());
        }

        // 5. SymbolSideBarSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
        {
            SymbolSideBarSideExperience symbolSideBarSideExperience = new SymbolSideBarSideExperience(machineSettings.MACHINE_TAG, machineSettings.data.sideExperiencesConfiguration.sideBarSymbolToCollect,
                machineSettings.data.sideExperiencesConfiguration.symbolSideBarConfiguration, (int)machineSettings.NUMBER_OF_LINES);
            sideExperiences.Add(symbolSideBarSideExperience);
            oddService.addSideExperienceParser(symbolSideBarSideExperience.getSideExperinceOddsParser());
        }

        // 7. CoinRainSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain)
        {
            CoinRainSideExperience experience = new CoinRainSideExperience();
            sideExperiences.Add(experience);
            oddService.addSideExperienceParser(experience.getSideExperinceOddsParser());
        }

        // 8. Night of the wolf
        if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience) 
        {
            NightOfTheWolfSideExperience nowSE = new NightOfTheWolfSideExperience(machineSettings, spinResultsCalculator);
            sideExperiences.Add(nowSE);
        }

        // 13. expanded wilds
        if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds)
        {
            // Built around the shared symbols generator, together with the free-spins-only flag,
            // the reel list and the flag for disabling other wilds.
            ExpandedWildSideExperience expandedWildsExperience =
                new ExpandedWildSideExperience(symbolsGenerator, machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.isExpandedWildsOnlyDuringFreeSpins,
                                               machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.inReels,
                                               machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.disableOtherWilds);
            sideExperiences.Add(expandedWildsExperience);
        }

        // 14. DetectReelStateExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasDetectReelStateExperience)
        {
            ISideExperience detectReelStateExperience = new DetectReelStateExperience(machineSettings.data.sideExperiencesConfiguration.detectReelStateConfiguration);
            sideExperiences.Add(detectReelStateExperience);
        }

        // 15. EnforceReelStateSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
        {

            EnforceReelStateSideExperience enforceReelStateSideExperience = new EnforceReelStateSideExperience(machineSettings);
            sideExperiences.Add(enforceReelStateSideExperience);
            oddService.addSideExperienceParser(enforceReelStateSideExperience.getSideExperinceOddsParser());
        }

        // 16. SymbolsRewardFreeSpinsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience)
        {
            SymbolsRewardFreeSpinsSideExperience symbolsRewardFreeSpinsSideExperience = new SymbolsRewardFreeSpinsSideExperience(machineSettings);
            sideExperiences.Add(symbolsRewardFreeSpinsSideExperience);
        }

        // 17. WildMultiplierSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
        {
            WildMultiplierSideExperience wildMultiplierSideExperience = new WildMultiplierSideExperience(machineSettings);
            sideExperiences.Add(wildMultiplierSideExperience);
            oddService.addSideExperienceParser(wildMultiplierSideExperience.getSideExperinceOddsParser());
        }

        // 18. ConstReelsChangedDuringFreeSpinsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
        {
            // Given the shared symbols generator and the configured feature reels for free spins.
            ConstReelsChangedDuringFreeSpinsSideExperience constReelsChangedDuringFreeSpinsSideExprerience = new ConstReelsChangedDuringFreeSpinsSideExperience(symbolsGenerator,
                                                                                                                                                                  machineSettings.data.sideExperiencesConfiguration.featureReels);
            sideExperiences.Add(constReelsChangedDuringFreeSpinsSideExprerience);
        }

        // 19. OddsTableChangeForFreeSpinsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasOddsTableCangeForFreeSpinsExperience)
        {
            OddsTableChangeForFreeSpinsSideExperience oddsTableChangeForFreeSpinsSideExperience = new OddsTableChangeForFreeSpinsSideExperience(machineSettings);
            sideExperiences.Add(oddsTableChangeForFreeSpinsSideExperience);
            oddService.addSideExperienceParser(oddsTableChangeForFreeSpinsSideExperience.getSideExperinceOddsParser());
        }

        // 20. SelectConstReelByItemSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience)
        {
            SelectConstReelByItemSideExperience selectConstReelByItemSideExperience =
                new SelectConstReelByItemSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
            sideExperiences.Add(selectConstReelByItemSideExperience);
        }

        // 21. MatchAnySideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
        {
            MatchAnySideExperience matchAnySideExperience = new MatchAnySideExperience(spinResultsCalculator, machineSettings.HEIGHT_CONFIGURATION.regularSymbols, machineSettings);
            sideExperiences.Add(matchAnySideExperience);
            oddService.addSideExperienceParser(matchAnySideExperience.getSideExperinceOddsParser());
        }

        // 24. AllWaysWildSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
        {
            AllWaysWildSideExperience allWaysWildSideExperience = new AllWaysWildSideExperience(machineSettings);
            sideExperiences.Add(allWaysWildSideExperience);
            oddService.addSideExperienceParser(allWaysWildSideExperience.getSideExperinceOddsParser());
        }
            
        // 25. RespinSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
        {
            RespinSideExperience respinSideExperience = new RespinSideExperience(machineSettings, spinResultsCalculator, symbolsGenerator);
            sideExperiences.Add(respinSideExperience);
            oddService.addSideExperienceParser(respinSideExperience.getSideExperinceOddsParser());
        }

        // 31. SymbolSwappingSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience) 
        {
            SymbolSwappingSideExperience symbolSwappingSideExperience = new SymbolSwappingSideExperience(spinResultsCalculator, machineSettings, symbolsGenerator);
            sideExperiences.Add(symbolSwappingSideExperience);
            oddService.addSideExperienceParser(symbolSwappingSideExperience.getSideExperinceOddsParser());
        }
            
        // 34. StickyLineWinsDuringRespinSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration.hasStickyLineWinsDuringRespinSideExperience)
        {
            sideExperiences.Add(new StickyLineWinsDuringRespinSideExperience(machineSettings, spinResultsCalculator, machineSettings.data.sideExperiencesConfiguration.stickyLineWinsDuringRespinSideExperienceConfiguration));
        }
            
        // 35. StickySymbolsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience) 
        {
            StickySymbolsSideExperience stickySymbolsSideExperience = new StickySymbolsSideExperience(machineSettings, spinResultsCalculator);
            sideExperiences.Add(stickySymbolsSideExperience);
        }

        // 36. SymbolsToWildSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience)
        {
            SymbolsToWildSideExperience symbolsToWildSideExperience = new SymbolsToWildSideExperience(machineSettings);
            sideExperiences.Add(symbolsToWildSideExperience);
        }

        // 37. SymbolOddsScatterChangeSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience)
        {
            SymbolOddsScatterChangeSideExperience symbolOddsScatterChangeSideExperience = new SymbolOddsScatterChangeSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(symbolOddsScatterChangeSideExperience);
            oddService.addSideExperienceParser(symbolOddsScatterChangeSideExperience.getSideExperinceOddsParser());
        }

        // 38. FreeSpinNumberGeneratorSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience)
        {
            FreeSpinNumberGeneratorSideExperience freeSpinNumberGeneratorSideExperience = new FreeSpinNumberGeneratorSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(freeSpinNumberGeneratorSideExperience);
            oddService.addSideExperienceParser(freeSpinNumberGeneratorSideExperience.getSideExperinceOddsParser());
        }

        // 41. JackpotEligibilitySideExperience
        if (machineSettings.data.minimumBetJackpotEligibility > 1)
        {
            sideExperiences.Add(new JackpotEligibilitySideExperience(machineSettings));
        }

        // 43. JumpingWildsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience)
        {
            JumpingWildsSideExperience jumpinWildsSideExperience = new JumpingWildsSideExperience(machineSettings);
            sideExperiences.Add(jumpinWildsSideExperience);
        }

        // 44. WildDragonSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
        {
            WildDragonSideExperience wildDragonSideExperience = new WildDragonSideExperience(machineSettings);
            sideExperiences.Add(wildDragonSideExperience);
            oddService.addSideExperienceParser(wildDragonSideExperience.getSideExperinceOddsParser());
        }

        // 46. WildPathSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience)
        {
            WildPathSideExperience wildPathSideExperience = new WildPathSideExperience(machineSettings);
            sideExperiences.Add(wildPathSideExperience);
        }

        // 47. OnReelsWildSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience)
        {
            OnReelsWildSideExperience onReelsWildSideExperience = new OnReelsWildSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(onReelsWildSideExperience);
        }

        // 43. AdditionalFreeSpinsFromSymbolSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol)
        {
            AdditionalFreeSpinsFromSymbolSideExperience additionalFreeSpinsFromSymbolSideExperience = 
                new AdditionalFreeSpinsFromSymbolSideExperience(machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.symbolsList, true);
            sideExperiences.Add(additionalFreeSpinsFromSymbolSideExperience);
            oddService.addSideExperienceParser(additionalFreeSpinsFromSymbolSideExperience.getSideExperinceOddsParser());
        }

        // 44. GoldenReelsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience)
        {
            sideExperiences.Add(new GoldenReelsSideExperience());
        }

        // 47. SecondStrikeSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience)
        {
            sideExperiences.Add(new SecondStrikeSideExperience(machineSettings));
        }
            
        // 48. ConsecutiveWinsSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience) 
        {
            ConsecutiveWinsSideExperience consecutiveWinsExperience = new ConsecutiveWinsSideExperience(spinResultsCalculator, machineSettings);
            sideExperiences.Add(consecutiveWinsExperience);
            oddService.addSideExperienceParser(consecutiveWinsExperience.getSideExperinceOddsParser());
        }

        // 48. BlankSymbolsPadding
        if (machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.hasBlankPadding) 
        {
            sideExperiences.Add(new BlankSymbolsPadding(machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.symbolIdentifier,
                machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.firstSymbolBlankOnReelOdds));
        }

        // TallSymbolLockSideExprience
        if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience) 
        {
            sideExperiences.Add(new TallSymbolLockSideExperience(machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.symbolToLock));
        }
      
        // 49. CluedoSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience)
        {
            CluedoSideExperience ce = new CluedoSideExperience(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration);
            sideExperiences.Add(ce);
            oddService.addSideExperienceParser(ce.getSideExperinceOddsParser());
        }

        // 50. RewardFromSymbolSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience)
        {
            sideExperiences.Add(new RewardFromSymbolSideExperience(machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration,(int)machineSettings.NUMBER_OF_LINES));
        }

        // 51. WildWinLineMultiplierSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience)
        {
            // The population odds stay an empty list unless the symbol-population side experience
            // is also enabled, and only then is its list passed in.
            List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds> odds = new List<SymbolPopulationOddsSideExperienceConfiguration.SymbolPopulationOdds>();
            if (machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience)
            {
                odds = machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.symbolPopulationOddsList;
            }

            sideExperiences.Add(new WildWinLineMultiplierSideExperience(spinResultsCalculator, (int)machineSettings.NUMBER_OF_LINES,
                                                                                                        machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.wildMultiplierList,
                                                                                                        machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.shouldCalculateAllWildsInLine,
                                                                                                        odds));
        }

        // 52. RewardOnTriggerSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience)
        {
            sideExperiences.Add(new RewardOnTriggerSideExperience(machineSettings,machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration));
        }
            
        // 53. LuckyCallExperience
        if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience)
        {
            // Receives whatever player the base class holds at construction time, since setPlayer
            // is a separate call.
            LuckyCallExperience luckyCallExperience = new LuckyCallExperience(this.player);
            sideExperiences.Add(luckyCallExperience);
            oddService.addSideExperienceParser(luckyCallExperience.getSideExperinceOddsParser());
        }

        // 57. ThunderCatSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience)
        {
            sideExperiences.Add(new ThunderCatSideExperience(spinResultsCalculator, symbolsGenerator,
                                                             machineSettings, machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations));
        }

        // 58. BunnyHopSideExperience
        if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience)
        {
            sideExperiences.Add(new BunnyHopSideExperience(machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration,(int)machineSettings.NUMBER_OF_LINES));
        }

        // 59 Frenzy
        if (machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience)
        {
            sideExperiences.Add(new FrenzyProgressiveValuesSideExperience((int)machineSettings.NUMBER_OF_LINES));
        }

        // 60 HotRaod:

		if (machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience)
		{
			// Enabled by the HotRoad configuration flag and given the shared calculator along with
			// its own configuration.
			sideExperiences.Add(new HotRaodBonusSideExperience(machineSettings, spinResultsCalculator,machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions));
		}
    }

    /// <summary>
    /// Replaces the odds service and re-registers, on the new service, the parser of each side
    /// experience that returns one. The parsers added in AddSideExperiences were registered on the
    /// OddService built in the constructor, so the new service only gets them through this loop.
    /// </summary>
    public void setOddsService(IOddsService oddsService)
    {
        this.oddService = oddsService;
        foreach (var sideExperience in sideExperiences)
        {
            if (sideExperience.getSideExperinceOddsParser() !=  null)
            {
                oddsService.addSideExperienceParser(sideExperience.getSideExperinceOddsParser());
            }
        }
    }

    /// <summary>
    /// Adds a RaceSideExperience only when the stage data is non-null and of race type. Each call
    /// that meets this condition appends another instance, so after the constructor's own call, a
    /// second call with race data would leave two in the list.
    /// </summary>
    public void handleRaceSideExperience(IStageData stageData)
    {
        if (stageData != null && (stageData.getStageDataType() == eStageDataType.RACE_DATA))
        {
            RaceSideExperience raceExperience = new RaceSideExperience(machineSettings, spinResultsCalculator, ((RaceStageData)stageData).raceManager);
            sideExperiences.Add(raceExperience);
        }
    }

    /// <summary>
    /// Convenience overload that uses the odds service's current non-free-spin odds directly; side
    /// experiences do not modify the odds along this path.
    /// </summary>
    public virtual ResultSet getResultSet ( int columns, int rows )
    {
        return getResultSet(columns, rows, oddService.getCurrentOdds(spinCounters,false).Odds);
    }

    /// <summary>
    /// Fills a new grid from the symbols generator, then rolls the sack win using the sack odds and
    /// the spins counted since the last flying and diamond sacks.
    /// </summary>
    public virtual ResultSet getResultSet(int columns, int rows, List<OddsData> odds)
    {
        List<OddsData> newOdds = odds;
        ResultSet result = new ResultSet(machineSettings.HEIGHT_CONFIGURATION, machineSettings.GetMachineTableDimensions());

        result.setActualAndVisibleSymbols(this.symbolsGenerator.generate(columns, rows, newOdds));
        result.SackWin = sackGenerator.GenerateSackWin(oddService.getSackOdds(), spinCounters.NumOfSpinsBetweenFlyingSack,spinCounters.NumOfSpinsBetweenDiamondSack);

        // Sticky wilds apply only when the machine enables them, the current spin is a follow-up
        // (stickWilds), and an earlier grid exists. Every cell whose symbolIdentifier is 10 in the
        // earlier grid overwrites the same cell in the new one, with its itemIdentifier set to the
        // WILD name.
        if (machineSettings.ENABLE_STICKY_WILDS && stickWilds && lastResultForStickyWilds != null)
        {
            for (int i = 0; i < lastResultForStickyWilds.actualSymbols.Length; i++)
            {
                for (int j = 0; j < lastResultForStickyWilds.actualSymbols[i].Length; j++)
                {
                    if (lastResultForStickyWilds.actualSymbols[i][j].symbolIdentifier == 10)
                    {
                        result.actualSymbols[i][j].symbolIdentifier = 10;
                        result.actualSymbols[i][j].itemIdentifier = OddsData.SYMBOLS.WILD.ToString();
                    }
                }
            }
        }

        // The snapshot is taken on every call while the feature is enabled, including paid spins,
        // so the next follow-up spin inherits the wilds of whatever grid was generated last.
        if (machineSettings.ENABLE_STICKY_WILDS)
        {
            lastResultForStickyWilds = result.Clone();
        }

        return result;
    }

    /// <summary>
    /// Lets each side experience add its own starting data to a result set; the calls follow the
    /// list order.
    /// </summary>
    public void addInitialSideExperienceData(ResultSet result)
    {
        foreach (ISideExperience sideExperience in sideExperiences)
        {
            sideExperience.addSideExperienceInitialData(result);
        }
    }

    public int getCurrentFreeSpins()
    {
        return this.spinCounters.CurrentFreeSpins;
    }

    /// <summary>
    /// The public entry point always polls, so each spin advances the spin and sack counters.
    /// </summary>
    public ISpinResult spin(long bet, int lines, SpinOptions spinOptions)
    {
        ISpinResult result = this.spin(bet, lines, true, spinOptions);
        return result;
    }

    /// <summary>
    /// The win ratio is CONSTANT_GAMBLE_PAYOUT / odds, and a win happens when a uniform random
    /// value falls below odds. For example, with a payout constant of 1, odds of 0.5 and a bet of
    /// 100, winRate is 2, so a win pays 200 after the 100 was debited, for a net gain of 100.
    /// </summary>
    public IGambleResult gamble(float odds, long bet)
    {
        IGambleResult result = new GambleResult();

        double winRate = machineSettings.CONSTANT_GAMBLE_PAYOUT / odds;

        result.bet = bet;
        // The bet is debited before the draw, so a loss needs no further balance change.
        this.player.addBalance(-result.bet);

        float rand = UnityEngine.Random.value;

        if (rand < odds)
        {
            // The cast to long truncates; a winRate of 1.9 on a bet of 105 yields 199.
            result.winAmount = (long)(winRate * bet);
            this.player.addBalance(result.winAmount);
        }
        
        // Every side experience is notified, whether the gamble won or lost.
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.onGambleEnd(result.winAmount, bet);
        }

        AnalyticsManager.sharedManager().ReportSpin(result.winAmount, 1, result.bet, "N/A", "gamble", "N/A", 0);

        return result;
    }

    #region privates

    /// <summary>
    /// A side experience that wants another spin takes priority over pending free spins, so free
    /// spins are not used up while a side-experience respin is due. NONE means the next spin is a
    /// paid one.
    /// </summary>
    public FOLLOW_UP_SPIN_TYPE hasFollowUpSpin()
    {
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            if (sideExperience.hasFollowUpSpin())
            {
                return FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN;
            }
        }
        if (0 < this.spinCounters.CurrentFreeSpins)
        {
            return FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
        }

        return FOLLOW_UP_SPIN_TYPE.NONE;
    }

    /// <summary>
    /// Performs one full spin. Several steps have a fixed order: the bet is adjusted, the counters
    /// and polling run, the bet is debited or a free spin is used, the odds are modified, the grid
    /// is generated and modified, then calculated, the side-experience rewards are added, the free
    /// spins and sacks are updated, and finally the win and score are paid. Side experiences see
    /// this sequence through their hooks.
    /// </summary>
    private ISpinResult spin(long bet, int lines, bool pollServer, SpinOptions spinOptions)
    {
        // A spin that starts while a sack or bonus is still pending is only logged; it goes on and
        // replaces lastSpinResult.
        if ( ! this.didSpinEnd())
        {
            LogManager.sharedManager.LogError("Spin Happened again before spin had ended!!!");
        }

        List<long> newBets = new List<long>();
        // hasFollowUpSpin is evaluated before this spin uses up a free spin, so side experiences
        // judge the bet against the state left by the previous spin.
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            if (sideExperience.shouldChangeBet(bet, this.hasFollowUpSpin()))
            {
                newBets.Add(sideExperience.getNewBet(bet));
            }
        }

        // A bet change applies only when exactly one side experience asks for it; if two or more
        // ask, the original bet is kept.
        if (newBets.Count > 1)
        {
            LogManager.sharedManager.LogError("More than one side experience tried to change the bet, ignoring bet change");
        }
        else if (newBets.Count == 1)
        {
            bet = newBets[0];
        }
        // For regular coins the bet is used as the per-line amount. For premium coins the bet is
        // first converted to regular coins and then split across lines, with the result truncated:
        // a conversion of 5000 over 20 lines gives 250 per line.
        long convertedBet = bet;
        if(m_currencyType == CurrencyType.PREMIUM_COINS)
        {
            convertedBet = (int)(machineSettings.data.premiumCoinConfigurations.ConvertPremiumCoinsToRegularCoins(bet) / lines);
        }
        long singleLineBet = convertedBet * lines;

        // The total stake of the spin. With a per-line bet of 100 over 20 lines it is 2000, and a
        // FEATURE_TAX_PERCENTAGE of 0.1 adds a tax of 200, so 2200 is debited for coin play.
        long baseSpinWin = convertedBet * lines;

        long tax = (long)((baseSpinWin) * machineSettings.FEATURE_TAX_PERCENTAGE);
        long totalBetFactoredForTax = baseSpinWin + tax;
        bool currDespinFree = false;

        if (pollServer)
        {
            this.spinCounters.NumOfSpins += 1;

            this.spinCounters.NumOfSpinsBetweenFlyingSack += 1;
            this.spinCounters.NumOfSpinsBetweenDiamondSack += 1;

            // The poll uses the counter after it has been incremented, so the 8th spin is the
            // first to poll.
            if (this.spinCounters.NumOfSpins%pollEveryXSpins==0)
            {
                this.oddService.pollOdds(this.player,lines);
            }
        }

        // These analytics parameters are set only while the application is playing, which keeps
        // edit-time runs from reporting.
        if (Application.isPlaying)
        {
            AnalyticsManager.sharedManager().setSharedParameter("odds_id",oddService.getOddsId());
            AnalyticsManager.sharedManager().setSharedParameter("spin_id",Guid.NewGuid().ToString());
        }

        FOLLOW_UP_SPIN_TYPE followUpSpinType = this.hasFollowUpSpin();
        bool isFollowUpSpin = followUpSpinType != FOLLOW_UP_SPIN_TYPE.NONE;
        // A follow-up spin charges nothing and pays from the free-spin table. Only a scatter
        // follow-up uses up one of CurrentFreeSpins; a side-experience respin leaves the count
        // alone.
        if (isFollowUpSpin)
        {
            singleLineBet = 0;
            if (followUpSpinType == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN)
            {
                spinCounters.CurrentFreeSpins--;
            }
            currDespinFree = true;
            this.stickWilds = true;
            spinResultsCalculator.setPayTable(freeSpinPaytable);
        }
        else
        {
            // If there are no spin options, the bet is removed; options can switch removal off, in
            // which case the balance is not debited for this spin.
            bool removeTotalBet = true;
            if (spinOptions != null)
            {
                removeTotalBet = spinOptions.removeTotalBetFromBalance;
            }

            if (removeTotalBet)
            {
                switch (m_currencyType)
                {
                    case CurrencyType.COINS:
                        player.addBalance(-totalBetFactoredForTax);
                        break;
                    // The premium balance is debited by the raw bet in premium coins, not by the
                    // converted or taxed amount.
                    case CurrencyType.PREMIUM_COINS:
                        // Premium coins always have 0 tax
                        long premiumBet = -bet;
                        player.addPremiumBalance(premiumBet);
                        break;
                }
            }
            this.stickWilds = false;
            spinResultsCalculator.setPayTable(paytable);
        }
        // The generator is told whether this is a free spin before any odds or grid work, so
        // generation can depend on it.
        this.symbolsGenerator.setIsFreeSpin(currDespinFree);

        MachineTableDimensions machineDimensions = machineSettings.GetMachineTableDimensions();

        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.OnBeforeResultSetOddsGeneration();
        }

        // Free-spin odds are requested when the spin is a follow-up, and side experiences then
        // edit the copied list in place, following the list order.
        clonedOdds.Copy(oddService.getCurrentOdds(spinCounters,currDespinFree));

        List<OddsData> newOdds = clonedOdds.Odds;
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.ModifyOddsData(newOdds, currDespinFree);
        }

        ResultSet resultSet = getResultSet(machineDimensions.numOfColumns,machineDimensions.numOfRows, newOdds);
        // Each side experience gets the final odds list and then changes the grid before scoring.
        // It also receives the spin count, the sticky flag, whether this is a follow-up, the
        // per-line bet and the remaining free spins.
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.SetOddsData(newOdds);
            sideExperience.ModifyResultSetBeforeCalculation(resultSet, spinCounters.NumOfSpins, this.stickWilds, isFollowUpSpin, convertedBet, spinCounters.CurrentFreeSpins);    
        }

        IJackpot jackpot = null;
        // Only one jackpot type applies to a spin: progressive takes priority over quick hit, and
        // otherwise the machine's own jackpot is built with the minimum-bet eligibility.
        if (machineSettings.data.jackpotConfiguration.hasProgressiveJackpots)
        {
            jackpot = new ProgressiveJackpot(machineSettings.data.jackpotConfiguration.progressiveJackpotConfig, player, convertedBet, machineSettings);
        }
        else if (machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) 
        {
            jackpot = new QuickHitJackpot(machineSettings.data.jackpotConfiguration.quickHitJackpotConfig, player, convertedBet, machineSettings.data.jackpotConfiguration,machineSettings);
        }
        else
        { 
            jackpot = new MelriRia.Jackpot(machineData.Jackpot, convertedBet, machineSettings.data.minimumBetJackpotEligibility);
        }
        jackpot.onSpin();
        // Scoring uses the per-line bet and line count, with the tax rate and win thresholds. The
        // results are then copied onto the result set, so later hooks and callers see the bonus,
        // free-spin and scatter state there.
        SpinResult spinResult = this.spinResultsCalculator.calculate(resultSet, convertedBet, lines, machineSettings.FEATURE_TAX_PERCENTAGE, machineSettings.data.winThresholdConfiguration, jackpot, resultSet.SackWin);
        spinResult.resultSet.BonusResult = spinResult.bonusResult;
        spinResult.isFreeSpin = currDespinFree;
        spinResult.resultSet.hasScatter = spinResult.hasScatter;
        spinResult.odds_id = oddService.getOddsId();

        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.ModifyWinningSymbolsCombinationWinsAfterCalculation(spinResult.lineWinsList, spinResult.specialWins);
        }

        // Only rewards from experiences that ask for a big-win recalculation are added up here,
        // and the running total is passed on each time. For example, rewards of 100 and then 50
        // lead to recalculations with 100 and then 150.
        long sideExperienceWinAmountSoFar = 0;
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.ModifyResultSetAfterCalculation(spinResult.resultSet, singleLineBet, this.stickWilds, 
                                                           spinResult.winAmount, baseSpinWin, totalBetFactoredForTax);
            // An experience that can complete adds its reward and extra free spins and may grant a
            // scatter. It is then Reset, so it starts fresh for the next spin.
            if (sideExperience.canCompleteExperience())
            {
                long reward = sideExperience.getReward();
                spinResult.sideExperincesWins += reward;
                spinResult.freeSpins += sideExperience.GetAdditionalFreeSpins();

                // A side experience can grant a scatter only when the calculation did not already
                // produce one; once hasScatter is true, it stays true.
                if (!spinResult.hasScatter)
                {
                    spinResult.hasScatter = sideExperience.shouldRewardScatter(spinResult.resultSet);
                }
                if (sideExperience.ShouldRecalculateBigWinsAfterCalculation(spinResult.resultSet))
                {
                    sideExperienceWinAmountSoFar += reward;
                    spinResultsCalculator.AddSideExperienceWinResult(spinResult,sideExperienceWinAmountSoFar, machineSettings.data.winThresholdConfiguration);
                }
                sideExperience.Reset();
            }
        }

        // Side-experience rewards are added to winAmount only after the loop, so the hooks inside
        // it were given the calculator's win alone.
        spinResult.winAmount += spinResult.sideExperincesWins;
        // hasFollowUpSpin is checked again here, after the hooks, so a respin requested by this
        // spin is seen. With the disable setting, the scatter is cleared and freeSpins is set to
        // 1, but because hasScatter is then false, that 1 is not added to CurrentFreeSpins.
        if (this.hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.SIDE_EXP_SPIN)
        {
            if (machineSettings.data.shouldDisableScatterWinOnRespinWin)
            {
                spinResult.hasScatter = false;
                spinResult.freeSpins = 1;
            }
            else
            {
                spinResult.freeSpins++;
            }
        }

        // The free spins in the result are added to the counter only when there is a scatter;
        // without one, the count reported in the result is not stored.
        if (spinResult.hasScatter)
        {
            spinCounters.CurrentFreeSpins += spinResult.freeSpins;
        
        }

        // Catching a small sack resets the flying-sack spin count, and catching a big sack resets
        // the diamond-sack count; all other spins leave both counts growing.
        if (spinResult.sackWinType != SackWinType.NONE)
        {
            if (spinResult.sackWinType == SackWinType.SMALL)
            {
                spinCounters.NumOfSpinsBetweenFlyingSack = 0;
            }
            if (spinResult.sackWinType == SackWinType.BIG)
            {
                spinCounters.NumOfSpinsBetweenDiamondSack = 0;
            }
        }

        // The full win, side-experience rewards included, is credited even on free spins. Sack and
        // bonus winnings are paid later by their own methods.
        this.player.addBalance(spinResult.winAmount);

        // Add points only if there is no follow up spin, or a follow up spign with extra score.
        bool canPayoutScore = true;
        if (!machineSettings.ADD_EXPERINCE_DURING_FREE_SPINS && currDespinFree) 
        {
            canPayoutScore = false;
        }


        // With default factors, a per-line bet of 100 over 20 lines adds 2000 score. The level-up
        // check runs only when score was actually added.
        if (canPayoutScore)
        {
            long score = (long)(convertedBet * lines * lineNumberScoreFactor * premiumCoinScoreFactor);
            this.player.addScore(score);
            spinResult.score = score;

            if (LevelComponent.shouldLevelUp(this.player))
            {
                spinResult.hasLevelUp = true;
                spinResult.levelUpAmount = LevelComponent.getLevelUpBonus(this.player.getLevel());
            }
        }
        // Follow-up spins add to the running sequence total, while a paid spin starts a new one.
        // For example, a paid win of 500 followed by two free-spin wins of 100 leaves 700.
        if(currDespinFree)
        {
            this._lastWinAmount += spinResult.winAmount;
        }
        else
        {
            this._lastWinAmount = spinResult.winAmount; 
        }
        this.lastSpinResult = spinResult;
        this.hasBonus = spinResult.hasBonus;

        // If a sack or bonus is pending, runSpinEnd is deferred until the method that resolves the
        // last of them.
        if (didSpinEnd())
        {
            runSpinEnd(this.lastSpinResult);
        }

        return spinResult;
    }

    /// <summary>
    /// Notifies every side experience that the spin sequence step is finished, then reports the
    /// spin with its final win, which includes any sack or bonus added since spin returned.
    /// </summary>
    private void runSpinEnd(SpinResult lastSpinResult)
    {
        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.onSpinEnded(lastSpinResult);
        }

        AnalyticsManager.sharedManager().ReportSpin(lastSpinResult.winAmount, lastSpinResult.lines, 
                                                    lastSpinResult.getReportTotalBetAmount(), lastSpinResult.odds_id, "spin", "N/A", lastSpinResult.getTotalBet());
    }

    /// <summary>
    /// Called after the sack was shown. Catching it recalculates the result with the sack win, then
    /// credits the balance and the running win total and notifies the side experiences. Missing it
    /// changes nothing but the sack state.
    /// </summary>
    public ISpinResult addFlyingSackToSpinResult(bool didCatchSack, long win)
    {
        if (this.lastSpinResult.sackWinType == SackWinType.NONE)
        {
            LogManager.sharedManager.LogError("addFlyingSackToSpinResult when flying sack shouldnt have been displayed!!!");
            return this.lastSpinResult;
        }
    
        if (didCatchSack)
        {
            this.lastSpinResult = (SpinResult)this.spinResultsCalculator.AddFlyingSackToSpinResult(win, this.lastSpinResult, machineSettings.data.winThresholdConfiguration);
            this.player.addBalance(win);
            _lastWinAmount += win;
            foreach (ISideExperience sideExperience in this.sideExperiences)
            {
                sideExperience.OnAddFlyingSackToSpinResult(this.lastSpinResult);
            }
        }
        // The sack type is cleared whether or not the sack was caught, which is what lets
        // didSpinEnd report true afterwards.
        this.lastSpinResult.sackWinType = SackWinType.NONE;

        if (didSpinEnd())
        {
            runSpinEnd(this.lastSpinResult);
        }

        return this.lastSpinResult;
    }

    /// <summary>
    /// Without a pending bonus, it only logs and returns the unchanged result. Otherwise the bonus
    /// score is folded into the result, and hasBonus is cleared before the spin-end check, so the
    /// check can succeed.
    /// </summary>
    public ISpinResult addBonusToSpinResult(int bonusScore)
    {
        if (!this.hasBonus)
        {
            LogManager.sharedManager.LogError("addBonusToSpinResult when bonus shouldnt have been displayed!!!");
            return this.lastSpinResult;
        }
        this.lastSpinResult = (SpinResult)this.spinResultsCalculator.AddBonusScoreToWinResult(bonusScore, this.lastSpinResult, machineSettings.data.winThresholdConfiguration);
        this.hasBonus = false;

        // The bonusWin credited here comes from the result that AddBonusScoreToWinResult returned,
        // not from the bonusScore argument.
        this.player.addBalance(this.lastSpinResult.bonusResult.bonusWin);
        _lastWinAmount += this.lastSpinResult.bonusResult.bonusWin;

        foreach (ISideExperience sideExperience in this.sideExperiences)
        {
            sideExperience.OnAddBonusToSpinResult(this.lastSpinResult);
        }

        if (didSpinEnd())
        {
            runSpinEnd(this.lastSpinResult);
        }

        return this.lastSpinResult;
    }

    /// <summary>
    /// Only positive amounts are applied. They go both to the live counter, which drives future
    /// scatter follow-ups, and to the last result, and side experiences are told how many were
    /// added.
    /// </summary>
    public ISpinResult addFreeSpinsToSpinResult(int freeSpins)
    {
        if (freeSpins > 0)
        {
            this.spinCounters.CurrentFreeSpins += freeSpins;

            foreach (ISideExperience sideExperience in this.sideExperiences)
            {
                sideExperience.OnAddedFreeSpins(freeSpins);
            }
            this.lastSpinResult.freeSpins += freeSpins;
        }

        return this.lastSpinResult;
    }

    /// <summary>
    /// Subtracts the given amount from both the counter and the last result. Unlike
    /// addFreeSpinsToSpinResult, it does not filter by sign and does not notify side experiences.
    /// </summary>
    public ISpinResult decreaseFreeSpinsFromSpinResult(int freeSpins)
    {
        this.spinCounters.CurrentFreeSpins -= freeSpins;
        this.lastSpinResult.freeSpins -= freeSpins;
        return this.lastSpinResult;
    }

    #endregion

    #region Helpers

    // The spin has ended only if there are no flying sacks and no bonus games need to be played.
    private bool didSpinEnd()
    {
        // Before the first spin there is no result, so the spin counts as ended.
        if (this.lastSpinResult != null)
        {
            bool noSackWin = this.lastSpinResult.sackWinType == SackWinType.NONE;
            bool noBonus = this.hasBonus == false;
            return noSackWin && noBonus; 
        }

        return true;
    }

    /// <summary>
    /// True only when no side experience wants a follow-up spin and free spins remain, because
    /// side-experience respins take priority in hasFollowUpSpin.
    /// </summary>
    public bool isFollowUpSpinScatter()
    {
        return this.hasFollowUpSpin() == FOLLOW_UP_SPIN_TYPE.SCATTER_SPIN;
    }

    #endregion

    /// <summary>
    /// Always returns the base pay table, even while spins are scoring against the free-spin table.
    /// </summary>
    public IPayTable getPayTable
    {
        get
        {
            return paytable;
        }
    }

    /// <summary>
    /// The explicit interface implementation forwards to the base setPlayer. Side experiences that
    /// were handed a player in the constructor keep the one they were given then.
    /// </summary>
    void ISpinService.setPlayer(MelriRia.IPlayer player)
    {
        this.setPlayer(player);
    }
}
