/*
 * Declares the serializable data shapes that configure the optional reel features. Apart from the
 * premium coin conversions and the Weight accessors that let two classes serve as
 * IWeightedProperty entries, they only hold values. Unity stores the public fields and the
 * [SerializeField] private fields of the structs, so saved inspector values replace the
 * initializers shown here when an asset is loaded. The wrapper structs put their arrays behind
 * forwarding properties, but each array is still a single shared reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    /// <summary>
    /// Range(0, 1) only shapes the inspector slider. Values set from code or read from saved data
    /// are not clamped, so consumers see whatever was stored.
    /// </summary>
    [Serializable]
    public class RespinSideExperienceConfiguration {
        [UnityEngine.Range(0, 1)]
        public float odds;
        [UnityEngine.Range(0, 1)]
        public float secondarySymbolOddss;

        public RespinSymbolConfiguration[] symbolConfigs;
        public bool disableLinesDuringRespin;
        /// <summary>
        /// Space(5) adds five pixels of inspector padding before the next field and has no effect
        /// on the stored data.
        /// </summary>
        [Space(5)]
        public bool increaseReelSpinLength = true;
    }

    /// <summary>
    /// Weight is a read-only view of the weight field, so instances can be passed wherever
    /// IWeightedProperty is expected. The weight defaults to 0, and the two arrays start empty
    /// rather than null, so a fresh instance can be iterated without a null check.
    /// </summary>
    [Serializable]
    public class RespinSymbolConfiguration : IWeightedProperty
    {
        public int Weight { get { return weight; } }

        public int weight = 0;
        public string respinSymbol;
        public string symbolToTurnInto;
        public string[] triggeringSymbols = new string[0];
        public WeightedValue[] respinsRewards = new WeightedValue[0];
        public string oddsTable;
    }

    [Serializable]
    public class SymbolsRewardFreeSpinsConfiguration {
        public bool limitToFreeSpins;
        public string[] targetSymbols;
        public int targetAmount;
        public int freespinsReward;
    }

    /// <summary>
    /// The default gives five identical identifiers. itemIdentifiersForReelScatter has no
    /// initializer, so it is null on a fresh instance until it is assigned or deserialized.
    /// </summary>
    [Serializable]
    public class AllWaysWildConfiguration {
        public string[] itemIdentifiersForReel = new string[5]
        {
            "ALLWAYSWILD",
            "ALLWAYSWILD",
            "ALLWAYSWILD",
            "ALLWAYSWILD",
            "ALLWAYSWILD"
        };
        public string[] itemIdentifiersForReelScatter;
        public bool onlyInScatter;
    }

    [Serializable]
    public class SymbolsToWildConfiguration {
        public bool uniformSwapping;
        public WeightedSymbol[] weightedSymbols;
    }

    [Serializable]
    public class SymbolLockConfiguration {
        public bool hasSymbolLockSideExperience;
        public OddsData.SYMBOLS symbolToLock;
    }

    /// <summary>
    /// onlyInScatter starts true and targetSymbol starts as WILD. multiplierValues has no
    /// initializer.
    /// </summary>
    [Serializable]
    public class WildMultiplierSideExperienceConfiguration {
        public bool onlyInScatter = true;
        public OddsData.SYMBOLS targetSymbol = OddsData.SYMBOLS.WILD;
        public bool sharedMultiplier;
        public bool hasSpecialSprite = false;

        public WeightedValue[] multiplierValues;
    }

    /// <summary>
    /// Neither weighted array has an initializer, so both are null on a fresh instance until they
    /// are assigned or deserialized.
    /// </summary>
    [Serializable]
    public class JumpingWildsSideExperienceConfiguration {
        public WeightedValue[] amountDefault;
        public WeightedValue[] amountInScatter;
    }

    /// <summary>
    /// symbolToCollectItemIdentifier starts as an empty string rather than null, while rewards has
    /// no initializer.
    /// </summary>
    [Serializable]
    public class RewardFromSymbolSideExperienceConfiguration {
        public bool hasRewardFromSymbolSideExperience;
        public string symbolToCollectItemIdentifier = string.Empty;
        public int minimumSymbolAppearance;
        public RewardFromSymbolSideExperience.RewardProperty[] rewards;
    }

    /// <summary>
    /// As a struct it is copied on assignment, so setting a property on a local copy leaves the
    /// stored value unchanged. The array that OddsPerSymbols returns is the same instance, though,
    /// so changing its elements changes the stored data.
    /// </summary>
    [Serializable]
    public struct SymbolOddsScatterChangeValues {

        [SerializeField]
        private int[] _OddsPerSymbols;
        [SerializeField]
        private float _OddsIncreaseForChosenSymbol;

        /// <summary>
        /// The parameters have the same names as the fields, so each assignment needs the explicit
        /// this. qualifier to reach the field.
        /// </summary>
        public SymbolOddsScatterChangeValues(int[] _OddsPerSymbols, float _OddsIncreaseForChosenSymbol) {
            this._OddsPerSymbols = _OddsPerSymbols;
            this._OddsIncreaseForChosenSymbol = _OddsIncreaseForChosenSymbol;
        }
        public int[] OddsPerSymbols {
            get {
                return this._OddsPerSymbols;
            }
            set {
                this._OddsPerSymbols = value;
            }
        }

        public float OddsIncreaseForChosenSymbol {
            get {
                return this._OddsIncreaseForChosenSymbol;
            }
            set {
                this._OddsIncreaseForChosenSymbol = value;
            }
        }
    }

    /// <summary>
    /// Nothing here ties the four array lengths together. The defaults in
    /// SideExperiencesConfiguration supply four thresholds, four reel tags, one collect name and
    /// four animate names.
    /// </summary>
    [Serializable]
    public struct SelectConstReelValues {

        [SerializeField]
        private int[] _ThresholdsToChangeReelTag;
        [SerializeField]
        private string[] _ReelTags;
        [SerializeField]
        private string[] _ItemsToCollectNames;
        [SerializeField]
        private string[] _ItemsToAnimateEndOfFreeSpinNames;

        public SelectConstReelValues(int[] _ThresholdsToChangeReelTag, string[] _ReelTags, string[] _ItemsToCollectNames, string[] _ItemsToAnimateEndOfFreeSpinNames) {
            this._ThresholdsToChangeReelTag = _ThresholdsToChangeReelTag;
            this._ReelTags = _ReelTags;
            this._ItemsToCollectNames = _ItemsToCollectNames;
            this._ItemsToAnimateEndOfFreeSpinNames = _ItemsToAnimateEndOfFreeSpinNames;
        }
        public int[] ThresholdsToChangeReelTag {
            get {
                return this._ThresholdsToChangeReelTag;
            }
            set {
                this._ThresholdsToChangeReelTag = value;
            }
        }

        public string[] ReelTags {
            get {
                return this._ReelTags;
            }
            set {
                this._ReelTags = value;
            }
        }

        public string[] ItemsToCollectNames {
            get {
                return this._ItemsToCollectNames;
            }
            set {
                this._ItemsToCollectNames = value;
            }
        }

        public string[] ItemsToAnimateEndOfFreeSpinNames {
            get {
                return this._ItemsToAnimateEndOfFreeSpinNames;
            }
            set {
                this._ItemsToAnimateEndOfFreeSpinNames = value;
            }
        }

    }

    /// <summary>
    /// swappingRespinType has no initializer, so it starts at the enum's zero value, while the
    /// scatter and normal types start as NON_UNIFORM.
    /// </summary>
    [Serializable]
    public class SymbolSwappingConfiguration {
        public  e_swappingMethod                swappingRespinType;

        public  e_swappingMethod                swappingScatterType = e_swappingMethod.NON_UNIFORM;
        public  e_swappingMethod                swappingNormalType  = e_swappingMethod.NON_UNIFORM;
        public  string                          singularSymbolToChange;
        public  string[]                        symbolsToExcludeFromSingularTransition;
    }

    /// <summary>
    /// Follows the same copy rules as the other wrapper structs. The two arrays are stored
    /// separately and their lengths are never checked against each other.
    /// </summary>
    [Serializable]
    public struct FreeSpinNumberGeneratorValues {

        [SerializeField]
        private int[] _OddsPerNumber;
        [SerializeField]
        private int[] _Numbers;

        public FreeSpinNumberGeneratorValues(int[] _OddsPerNumber, int[] _Numbers) {
            this._OddsPerNumber = _OddsPerNumber;
            this._Numbers = _Numbers;
        }
        public int[] OddsPerNumber {
            get {
                return this._OddsPerNumber;
            }
            set {
                this._OddsPerNumber = value;
            }
        }

        public int[] Numbers {
            get {
                return this._Numbers;
            }
            set {
                this._Numbers = value;
            }
        }
    }

    /// <summary>
    /// The constructor takes five floats and a flag by position in field order, so swapping two of
    /// the float arguments still compiles with no warning.
    /// </summary>
    [Serializable]
    public struct WildDragonValues {

        [SerializeField]
        private bool _DisableDuringStickyWilds;
        [SerializeField]
        private float _SymbolReplaceOdds;
        [SerializeField]
        private float _FreeSpinSymbolReplaceOdds;
        [SerializeField]
        private float _BuildupDisplayOdds;
        [SerializeField]
        private float _ExperienceDisplayOdds;
        [SerializeField]
        private float _FreeSpinExperienceDisplayOdds;

        public WildDragonValues(bool _DisableDuringStickyWilds, float _SymbolReplaceOdds, float _FreeSpinSymbolReplaceOdds, float _BuildupDisplayOdds, float _ExperienceDisplayOdds, float _FreeSpinExperienceDisplayOdds) {
            this._DisableDuringStickyWilds = _DisableDuringStickyWilds;
            this._SymbolReplaceOdds = _SymbolReplaceOdds;
            this._FreeSpinSymbolReplaceOdds = _FreeSpinSymbolReplaceOdds;
            this._BuildupDisplayOdds = _BuildupDisplayOdds;
            this._ExperienceDisplayOdds = _ExperienceDisplayOdds;
            this._FreeSpinExperienceDisplayOdds = _FreeSpinExperienceDisplayOdds;
        }

        public bool DisableDuringStickyWilds {
            get {
                return this._DisableDuringStickyWilds;
            }
            set {
                this._DisableDuringStickyWilds = value;
            }
        }

        public float SymbolReplaceOdds {
            get {
                return this._SymbolReplaceOdds;
            }
            set {
                this._SymbolReplaceOdds = value;
            }
        }

        public float FreeSpinSymbolReplaceOdds {
            get {
                return this._FreeSpinSymbolReplaceOdds;
            }
            set {
                this._FreeSpinSymbolReplaceOdds = value;
            }
        }

        public float BuildupDisplayOdds {
            get {
                return this._BuildupDisplayOdds;
            }
            set {
                this._BuildupDisplayOdds = value;
            }
        }

        public float ExperienceDisplayOdds {
            get {
                return this._ExperienceDisplayOdds;
            }
            set {
                this._ExperienceDisplayOdds = value;
            }
        }

        public float FreeSpinExperienceDisplayOdds {
            get {
                return this._FreeSpinExperienceDisplayOdds;
            }
            set {
                this._FreeSpinExperienceDisplayOdds = value;
            }
        }

    }

    /// <summary>
    /// XmlIgnore keeps XmlSerializer away from the interface-typed stageData, which it cannot
    /// serialize. Unity's default serializer does not store plain interface fields either, so the
    /// value lives only at runtime.
    /// </summary>
    [Serializable]
    public class InstanceStageData {
        [System.Xml.Serialization.XmlIgnore]
        public IStageData stageData;
    }

    /// <summary>
    /// inReels defaults to the three values 1, 2 and 3. disableOtherWilds starts true, while the
    /// two feature flags start false.
    /// </summary>
    [Serializable]
    public class ExpandedWildsConfiguration {
        public bool hasExpandedWilds;
        public bool disableOtherWilds = true;
        public bool isExpandedWildsOnlyDuringFreeSpins;
        public int[] inReels = new int[3] { 1,2,3 };
    }

    [Serializable]
    public class MirrorReelsConfiguration {

        public bool hasMirrorReelsExperience = false;

        public float mirrorWildOdds = 0.05f;

    }

    [Serializable]
    public class DetectReelStateConfiguration {

        public ResultStateConfiguration[] states;

    }

    /// <summary>
    /// Pairs a triggerEvent string with a list of reel index and symbol entries. The nested class
    /// carries its own [Serializable] so that Unity stores the reelStates array.
    /// </summary>
    [Serializable]
    public class ResultStateConfiguration {
        public string triggerEvent;
        public ReelStateConfiguration[] reelStates;

        [Serializable]
        public class ReelStateConfiguration {
            public int reelIndex;
            public string[] symbols;
        }
    }

    /// <summary>
    /// excludedSymbols starts as an empty list and replaceSpecialSymbolItemIdentifiersTo as
    /// NORMAL_7. All four arrays have no initializer and stay null until assigned or deserialized.
    /// </summary>
    [Serializable]
    public class EnforceReelStateConfiguration {

        public bool onlyInFreeSpins;
        public int spinsCooldown;
        public float oddsForEnforceExperience;
        public int[] oddsIDWeightsArray;
        public string[] enforcedOddsIDArray;
        public EnforceReelStateReelConfiguration[] reelsConfig;
        public bool replaceOnlySymbolIdentifier;
        public List<string> excludedSymbols = new List<string>();
        public string replaceSpecialSymbolItemIdentifiersTo = "NORMAL_7";
        public bool useWithTriggers;
        public ResultStateConfiguration[] triggeredStates;

        [Serializable]
        public class EnforceReelStateReelConfiguration {
            public int index;
            public string[] symbols;
        }
    }

    /// <summary>
    /// The nested combination config is created up front, but its SymbolsToCollect list is not, so
    /// that list is null until it is assigned or deserialized. multiplierValues starts as an empty
    /// array.
    /// </summary>
    [Serializable]
    public class SymbolSideBarConfiguration {
        public SymbolCombinationSideBarConfiguration SymbolCombinationSideBarConfig = new SymbolCombinationSideBarConfiguration();
        public float totalBetModifier = 0.01f;
        public int goal = 750;
        [Serializable]
        public class SymbolCombinationSideBarConfiguration {
            public bool ShouldCollectCombination;
            public List<OddsData.SYMBOLS> SymbolsToCollect;
            public bool HasAvgBetRewardPerSpin = false;
            public bool ShouldDisableDuringFreeSpins = false;
            public bool shouldMultiplyWin;
            public float AvgBetMultiplier = 1;
            public WeightedValue[] multiplierValues = new WeightedValue[0];
        }
    }

    [Serializable]
    public class AdditionalFreeSpinsFromSymbolConfiguration {

        public bool hasAdditionalFreeSpinsFromSymbol;
        public List<OddsData.SYMBOLS> symbolsList = new List<OddsData.SYMBOLS>();
    }

    [Serializable]
    public class ConsecutiveWinsSideExperienceConfiguration {

        public bool hasConsecutiveWinsSideExperience;
        public int target;
        public string wildPathSpecialSymbol = string.Empty;
        public List<ConsecutiveWinsSymbols> symbolsList = new List<ConsecutiveWinsSymbols>();
    }

    [Serializable]
    public class PremiumCoinConfigurations
    {
        public long PremiumCoinValueInCoins = 10000;

        /// <summary>
        /// Multiplies by the rate: 3 premium coins at the default rate of 10000 give 30000. The
        /// multiplication is unchecked unless the build turns on overflow checking, so a product
        /// past long.MaxValue wraps around.
        /// </summary>
        public long ConvertPremiumCoinsToRegularCoins(long premiumCoins)
        {
            return premiumCoins * PremiumCoinValueInCoins;
        }

        /// <summary>
        /// Integer division truncates toward zero. 25000 regular coins give 2 premium coins, which
        /// convert back to only 20000, so the remainder is lost. A rate of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public long ConvertRegularCoinsToPremiumCoins(long regular)
        {
            return regular / PremiumCoinValueInCoins;
        }
    }

    [Serializable]
    public class BlankSymbolPaddingConfiguration
    {

        public bool hasBlankPadding;
        public OddsData.SYMBOLS symbolIdentifier;
        public string blankSpriteName;

        public List<float> firstSymbolBlankOnReelOdds = new List<float>();

    }

    /// <summary>
    /// roundOdds has no initializer, while characters starts as an empty list. Each RoundOdds entry
    /// pairs an odds value with a roundNumber.
    /// </summary>
    [Serializable]
    public class CluedoSideExperienceConfiguration
    { 

        public bool hasCluedoSideExperience;
        public OddsData.SYMBOLS symbolIdentifier;
        public int minNumOfSymbolAppearances;
        public RoundOdds[] roundOdds;
        public string itemIdentifierDuringFreeGame;
        public string itemIdentifierDuringRegularGame;
        public List<string> characters = new List<string>();
        public string specialOddsIdentifier;

        [Serializable]
        public struct RoundOdds
        {
            public int odds;
            public int roundNumber;
        }
    }

    /// <summary>
    /// stopOnFirstMultiplication defaults to true. Each WildMultiplier holds a fixed multiplier and
    /// also a weighted list whose entries can carry a newName, with useMultiplierWeights as the
    /// flag beside them.
    /// </summary>
    [Serializable]
    public class WildLineWinMultiplierSideExperienceConfiguration
    {
        public bool stopOnFirstMultiplication = true;
        public bool hasWildWinLineMultiplierExperience;
        public bool shouldCalculateAllWildsInLine;
        public List<WildMultiplier> wildMultiplierList = new List<WildMultiplier>();

        [Serializable]
        public class WildMultiplier
        {
            public string itemIdentifier;
            public int multiplier;
            public bool useMultiplierWeights;
            public List<WildMultiplierWeight> multiplierWeights = new List<WildMultiplierWeight>();
        }

        [Serializable]
        public class WildMultiplierWeight
        {
            public int multiplier;
            public int weight;
            public string newName;
        }
    }

    [Serializable]
    public class SymbolPopulationOddsSideExperienceConfiguration
    {

        public bool hasSymbolPopulationOddsSideExperience;
        public List<SymbolPopulationOdds> symbolPopulationOddsList = new List<SymbolPopulationOdds>();

        [Serializable]
        public class SymbolPopulationOdds
        {
            public string itemIdentifier;
            public int odds;
        }
    }

    [Serializable]
    public class StickyLineWinsDuringRespinSideExperienceConfiguration
    {
        /// <summary>
        /// Both names have the value 0, so a comparison against either one matches the same
        /// setting, and a stored value cannot show which name was chosen.
        /// </summary>
        [Serializable]
        public enum eStickyLineWinsTrigger
        {
            WILD_IN_THE_MIDDLE,
            WILD_ON_MIDDLE_OFF = WILD_IN_THE_MIDDLE
        }

        public bool hasStickyLineWinsDuringRespinSideExperience;
        public eStickyLineWinsTrigger Trigger = eStickyLineWinsTrigger.WILD_IN_THE_MIDDLE;
        public int numOfRespins = 0;
        public OddsData.SYMBOLS nonPayingSymbol = OddsData.SYMBOLS.NORMAL_9;
    }

    [Serializable]
    public class RewardOnTriggerSideExperienceConfiguration
    {
        /// <summary>
        /// BEFORE_RESPINS is another name for RESPINS_STARTED (0), which leaves END_OF_RESPINS (1)
        /// as the only other value. startTrigger and endTrigger both default to RESPINS_STARTED.
        /// </summary>
        [Serializable]
        public enum eRewardTrigger
        {
            RESPINS_STARTED,
            END_OF_RESPINS,
            BEFORE_RESPINS = RESPINS_STARTED,
        }

        /// <summary>
        /// A separate enum with one member. That member has the same name as
        /// eRewardTrigger.RESPINS_STARTED, but the two cannot be used in place of each other
        /// without a cast.
        /// </summary>
        [Serializable]
        public enum eSideExperiences
        {
            RESPINS_STARTED
        }

        public bool hasRewardOnTriggerSideExperience;
        public eRewardTrigger startTrigger = eRewardTrigger.RESPINS_STARTED;
        public eRewardTrigger endTrigger = eRewardTrigger.RESPINS_STARTED;
        public RewardOnTriggerSideExperience.RewardItem[] rewards;
        public bool disableMultiplierRewardAfterRespinsReward;
    }

    [Serializable]
    public class ThunderCatSideExperienceConfigurations
    {
        public bool hasThunderCatSideExperience;
        public OddsData.SYMBOLS NonPayingSymbol;
        public ThunderCatFeatureSymbol[] m_FeatureSymbols;
    }

    [Serializable]
    public class BunnyHopSideExperienceConfiguration
    {
        /// <summary>
        /// Weight both reads and writes odds, so setting Weight through this class changes the
        /// serialized odds field directly.
        /// </summary>
        [Serializable]
        public class BunnyHopCellPopulateOdds : IWeightedProperty
        {
            public int odds = 0;
            public eBunnyHopCellType type;

            public int Weight { get { return odds; } set { odds = value; } }
        }

        public bool hasBunnyHopSideExperience;
        public BunnyHopCellPopulateOdds[] bunnyHopCellPopulateOdds;
        public int boardSize;
        public int diceSymbolOdds;
        public OddsData.SYMBOLS diceSymbol = OddsData.SYMBOLS.NORMAL_9;

        public int roundBonusBetMultiplier = 1;
        public int coinPrizeBetMultiplier = 1;
        public int moneyPrizeBetMultiplier = 1;
        public int bunnyPrizeBetMultiplier = 1;

        /// <summary>
        /// Nothing here checks that minBoostSteps stays at or below maxBoostSteps. The defaults are
        /// 1 and 6.
        /// </summary>
        public int minBoostSteps = 1;
        public int maxBoostSteps = 6;
    }
}
