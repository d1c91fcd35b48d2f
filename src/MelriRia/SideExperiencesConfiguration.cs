/*
 * Gathers all side-experience switches and settings for a machine into one serializable object: a
 * long run of has... flags that default to false, loose tuning values, and one instance of each
 * per-feature configuration type. Most nested configuration objects are created by their
 * initializers, so their sub-fields can be read on a fresh instance. featureReels and
 * oddsTableChangeForFreeSpinsSettings have no initializer. The struct-valued settings are built
 * with positional constructors, so each argument list has to follow its struct's parameter order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [Serializable]
    public class SideExperiencesConfiguration
    {
        public bool hasNightOfTheWolfExperience = false;
        public bool hasTeslaCoilExperience = false;
        public bool hasLuckyCallExperience = false;
        public bool has3dReelsExperience = false;
        public bool hasSecondStrikeSideExperience = false;
        public bool hasJumpingWildsExperience = false;
        public bool hasPuzzleSideExperience = false;
        public bool hasWildDragonSideExperience = false;
        public bool hasSymbolSideBarSideExperience = false;
        public bool hasCoinRain = false;
        public bool hasMatchAnySideExperience = false;
        public bool hasSymbolsRewardFreeSpinsExperience = false;
        public bool hasWildMultiplierSideExperience = false;
        public bool hasSymbolsToWildSideExperience = false;
        public bool hasGenieSideExperience = false;
        public bool hasFreeSpinsConstReelChangeSideExprerience = false;
        public bool hasSelectConstReelSideExprerience = false;
        public bool hasAllWaysWildSideExperience = false;
        public bool hasStickySymbolsSideExperience = false;
        public bool hasSymbolSwappingSideExperience = false;
        public bool hasRespinSideExperience = false;
        public bool hasSymbolOddsScatterChangeSideExperience = false;
        public bool hasFreeSpinsNumberGeneratorSideExperience = false;
        public bool hasOnReelsWildSideExperience = false;
        public bool hasPandaRaceSideExperience = false;
        public bool hasWildPathSideExperience = false;
        public bool hasDragonChiliSideExperience = false;
        public bool hasTornadoSideExperience = false;
        public bool stickySymbolsDisableBigWin = false;
        public FeatureReels[] featureReels;
        public bool hasEnforceReelStateExperience = false;
        public bool hasDetectReelStateExperience = false;
        public bool hasOddsTableCangeForFreeSpinsExperience = false;
        public OddsTableChangeForFreeSpinsSettings oddsTableChangeForFreeSpinsSettings;
        public bool hasRespinsLeftIndication = false;
        public bool HasFrenzyExperience = false;
        public MirrorReelsConfiguration mirrorReelsConfiguration = new MirrorReelsConfiguration();
        public ExpandedWildsConfiguration expandedWildsConfiguration = new ExpandedWildsConfiguration();
        public RespinSideExperienceConfiguration respinSideExperienceConfiguration = new RespinSideExperienceConfiguration();
        /// <summary>
        /// Uses the general SymbolLockConfiguration type, so this lock's on/off flag is
        /// hasSymbolLockSideExperience inside the object, not a field in the flag run above.
        /// </summary>
        public SymbolLockConfiguration tallSymbolLockSideExperienceConfiguration = new SymbolLockConfiguration();
        public ConsecutiveWinsSideExperienceConfiguration consecutiveWinsSideExperienceConfiguration = new ConsecutiveWinsSideExperienceConfiguration();
        public AdditionalFreeSpinsFromSymbolConfiguration additionalFreeSpinsFromSymbolConfiguration = new AdditionalFreeSpinsFromSymbolConfiguration();
        public RewardFromSymbolSideExperienceConfiguration rewardFromSymbolSideExperienceConfiguration = new RewardFromSymbolSideExperienceConfiguration();

        /// <summary>
        /// These three string lists start empty rather than null.
        /// </summary>
        public List<string> puzzleAtlases = new List<string>();
        public List<string> sideBarSymbolToCollect = new List<string>();
        public List<string> stickySymbolsToStick = new List<string>();
        public bool shouldChangeSymbolsIdentifierDurnigStickyExperience = true;
        public bool enableStickyParticleOnReelStop = true;
        public bool runStickyOnScatters = true;
        public bool stickyOnFirstScatterSpin = true;
        /// <summary>
        /// 0.3334 is just above one third.
        /// </summary>
        public float symbolSwappingOdds = 0.3334f;
        public SymbolSwappingConfiguration symbolSwappingConfiguration = new SymbolSwappingConfiguration();
        /// <summary>
        /// Three weights that sum to 10.
        /// </summary>
        public int[] oddsPerNumOfSymbolsToSwap = new int[3] { 5, 3, 2 };
        public float respinExperienceOdds = 0.00667f;  // one in ~150 win lines get a respin
        public float respinSecondarySymbolOdds = 0.25f;
        /// <summary>
        /// Eight weights with only the last one non-zero, so a draw in proportion to them can only
        /// land on index 7.
        /// </summary>
        public int[] numberOfRespinsWeights = { 0, 0, 0, 0, 0, 0, 0, 1 };
        public string respinSymbolForLeftColumn = string.Empty;
        public string respinSymbolToTurnTo = string.Empty;
        public float matchAnyLoseOdds = 0.29f;
        public float matchAnyWildOdds = 0.1f;
        /// <summary>
        /// About one in 130.
        /// </summary>
        public float matchAnyGenieOdds = 0.00769f;
        public int matchAnyGenieCooldown = 65;
        public bool matchAnyIsWildActive = true;
        /// <summary>
        /// Six weights that sum to 100, so each one reads directly as a percentage share; the first
        /// is 40 of 100.
        /// </summary>
        public int[] matchAnyWildsWeights = new int[6] { 40, 25, 15, 10, 7, 3 };
        public string wildPathSpecialSymbol = string.Empty;
        public SymbolSideBarConfiguration symbolSideBarConfiguration = new SymbolSideBarConfiguration();
        /// <summary>
        /// Eight per-symbol odds and an increase of 1000. The int literal converts implicitly to
        /// the float parameter.
        /// </summary>
        public SymbolOddsScatterChangeValues symbolOddsScatterChangeValues = new SymbolOddsScatterChangeValues(new int[8] { 2, 5, 7, 9, 12, 14, 16, 20 }, 1000);
        /// <summary>
        /// Nine odds falling from 9 to 1 alongside nine numbers rising from 1 to 9. The equal
        /// lengths come only from these defaults; the struct does not enforce them.
        /// </summary>
        public FreeSpinNumberGeneratorValues freeSpinNumberGeneratorValues = new FreeSpinNumberGeneratorValues(new int[9] { 9, 8, 7, 6, 5, 4, 3, 2, 1 }, new int[9] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        /// <summary>
        /// Positional arguments in constructor order: DisableDuringStickyWilds true,
        /// SymbolReplaceOdds 0.55, FreeSpinSymbolReplaceOdds 0.55, BuildupDisplayOdds 0,
        /// ExperienceDisplayOdds 0.00125, FreeSpinExperienceDisplayOdds 0.00125.
        /// </summary>
        public WildDragonValues wildDragonValues = new WildDragonValues(true, 0.55f, 0.55f, 0f, 0.00125f, 0.00125f);
        public JumpingWildsSideExperienceConfiguration jumpingWildsSideExperienceConfiguration = new JumpingWildsSideExperienceConfiguration();
        public WildMultiplierSideExperienceConfiguration wildMultiplierSideExperienceConfiguration = new WildMultiplierSideExperienceConfiguration();
        public SymbolsToWildConfiguration symbolsToWildConfiguration = new SymbolsToWildConfiguration();
        /// <summary>
        /// Starts with the five ALLWAYSWILD identifiers from the type's own initializer.
        /// </summary>
        public AllWaysWildConfiguration allWaysWildConfiguration = new AllWaysWildConfiguration();
        public SymbolsRewardFreeSpinsConfiguration symbolsRewardFreeSpinsConfiguration = new SymbolsRewardFreeSpinsConfiguration();
        public EnforceReelStateConfiguration enforceReelStateConfiguration = new EnforceReelStateConfiguration();
        public DetectReelStateConfiguration detectReelStateConfiguration = new DetectReelStateConfiguration();
        public BlankSymbolPaddingConfiguration blankSymbolPaddingConfiguration = new BlankSymbolPaddingConfiguration();
        public CluedoSideExperienceConfiguration CluedoSideExperienceConfiguration = new CluedoSideExperienceConfiguration();
        /// <summary>
        /// Arguments follow the constructor order: thresholds 3, 6, 9 and 12, then four reel tags,
        /// one collect name, and four end-of-free-spin animation names.
        /// </summary>
        public SelectConstReelValues selectConstReelValues = new SelectConstReelValues(new int[4] { 3, 6, 9, 12 },
                                                                                       new string[4] { "wildlionslots_scatter1", "wildlionslots_scatter2", "wildlionslots_scatter3", "wildlionslots_scatter4" },
                                                                                       new string[1] { "WILD_DIAMOND" },
                                                                                       new string[4] { "NORMAL_4_WILD", "NORMAL_3_WILD", "NORMAL_2_WILD", "NORMAL_1_WILD" });
        public WildLineWinMultiplierSideExperienceConfiguration wildLineWinMultiplierSideExperienceConfiguration = new WildLineWinMultiplierSideExperienceConfiguration();
        public SymbolPopulationOddsSideExperienceConfiguration symbolPopulationOddsSideExperienceConfiguration = new SymbolPopulationOddsSideExperienceConfiguration();
        public StickyLineWinsDuringRespinSideExperienceConfiguration stickyLineWinsDuringRespinSideExperienceConfiguration = new StickyLineWinsDuringRespinSideExperienceConfiguration();
        public RewardOnTriggerSideExperienceConfiguration rewardOnTriggerSideExperienceConfiguration = new RewardOnTriggerSideExperienceConfiguration();
        public ThunderCatSideExperienceConfigurations thunderCatSideExperienceConfigurations = new ThunderCatSideExperienceConfigurations();
        public BunnyHopSideExperienceConfiguration bunnyHopSideExperienceConfiguration = new BunnyHopSideExperienceConfiguration();
        public HotRoadExperienceConfigutarions HotRoadExperienceConfigutarions = new HotRoadExperienceConfigutarions();
    }
}
