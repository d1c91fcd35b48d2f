/*
 * Holds one slot machine's configuration as a Unity component and exposes it through read-only
 * properties that mostly pass through to a MachineSettingsData object. That object is filled from
 * the inspector or by Deserialize: in the editor it comes from an XML file under the machine's
 * content folder, and in play mode from a text asset loaded by resource tag. Awake and Deserialize
 * both push the jackpot flag, the machine type and the mystery-box tag into the height
 * configuration after data is in place. A static map turns the table type into grid dimensions.
 * The classes after MachineSettings are the serializable containers for pay tables, symbol odds,
 * symbol limits and jackpots.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

namespace MelriRia
{
    public class MachineSettings : MonoBehaviour, IMachineSettings {

        public const string PREFAB_NAME = "machineSettingsPrefab";
        /// <summary>
        /// Shared by every instance, built once by the static constructor and read by
        /// GetMachineTableDimensions. A MachineTableType with no entry here throws
        /// KeyNotFoundException on lookup.
        /// </summary>
        private static Dictionary <MachineTableType, MachineTableDimensions> tableTypesDictionary;    
        [SerializeField]
        [Tooltip("Tag of the machine, should be the same as the machine's folder in 'Content'")]
        private string machineTag;

        /// <summary>
        /// The properties that read data dereference it without a null check, so it must be
        /// assigned, by the inspector or by Deserialize, before they are used.
        /// </summary>
        public MachineSettingsData data;
        /// <summary>
        /// These odds and pay tables are fields of the component, not of data, so Serialize does
        /// not write them to MachineSettings.xml.
        /// </summary>
        public PayTableData payTableData = new PayTableData();
        [HideInInspector]
        public int numberOfAdditionalSymbolOddsTables;
        [HideInInspector]
        public SymbolOddsTableData symbolOddsTable = new SymbolOddsTableData();
        [HideInInspector]
        public SymbolOddsTableData freeSpinSymbolOddsTable = new SymbolOddsTableData();
        [HideInInspector]
        public SymbolOddsTableData[] symbolOddsTables;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each table type may appear here only once.
        /// reelLengths gives each column's height; for example, TABLE_3X4X4X4X3 has 5 columns and 4
        /// rows, with reels of 3,4,4,4,3 symbols.
        /// </summary>
        static MachineSettings()
        {
            Dictionary <MachineTableType, MachineTableDimensions> dic = new Dictionary<MachineTableType, MachineTableDimensions>();
            dic.Add(MachineTableType.TABLE_3X5, new MachineTableDimensions() {numOfRows = 3, numOfColumns = 5, reelLengths = new List<int>{3,3,3,3,3}});
            dic.Add(MachineTableType.TABLE_4X5, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>{4,4,4,4,4}});
            dic.Add(MachineTableType.TABLE_3X3, new MachineTableDimensions() {numOfRows = 3, numOfColumns = 3, reelLengths = new List<int>{3,3,3}});
            dic.Add(MachineTableType.TABLE_1X3, new MachineTableDimensions() {numOfRows = 1, numOfColumns = 3, reelLengths = new List<int>{1,1,1}});
            dic.Add(MachineTableType.TABLE_4X4X4X3X2, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>{4,4,4,3,2}});
            dic.Add(MachineTableType.TABLE_3X4X4X4X3, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>{3,4,4,4,3}});
            dic.Add(MachineTableType.TABLE_6X6, new MachineTableDimensions() {numOfRows = 6, numOfColumns = 6, reelLengths = new List<int>{6,6,6,6,6,6}});
            dic.Add(MachineTableType.TABLE_3X3_CLASSIC_RETRO, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 3, reelLengths = new List<int>{3,3,3}});
            dic.Add(MachineTableType.TABLE_6X4, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 6, reelLengths = new List<int>{4,4,4,4,4,4}});
            dic.Add(MachineTableType.TABLE_6X5, new MachineTableDimensions() {numOfRows = 6, numOfColumns = 5, reelLengths = new List<int>{6,6,6,6,6}});
            dic.Add(MachineTableType.TABLE_5X5, new MachineTableDimensions() {numOfRows = 5, numOfColumns = 5, reelLengths = new List<int>{5,5,5,5,5}});
            dic.Add(MachineTableType.TABLE_5X6, new MachineTableDimensions() {numOfRows = 5, numOfColumns = 6, reelLengths = new List<int>{5,5,5,5,5,5}});
            dic.Add(MachineTableType.TABLE_2X4X4X4X2, new MachineTableDimensions() {numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>{2,4,4,4,2}});
            dic.Add(MachineTableType.TABLE_3X3X3X7X7X7, new MachineTableDimensions() {numOfRows = 7, numOfColumns = 6, reelLengths = new List<int>{3,3,3,7,7,7}});
            tableTypesDictionary = dic;
        }

        /// <summary>
        /// The uppercase properties below read data on each call, so they reflect whatever data
        /// object was last assigned or deserialized.
        /// </summary>
        public bool SHOULD_AUTO_RAISE_BET {
            get { return data.should_auto_raise_bet; }
        }

        public bool ENABLE_GAMBLE {
            get { return data.enable_gamble; }
        }

        public float CONSTANT_GAMBLE_PAYOUT {
            get { return data.constant_gamble_payout; }
        }

        public bool ENABLE_STICKY_WILDS {
            get { return data.enableStickyWilds; }
        }

        public bool ENABLE_STOP_SPIN
        {
            // Reports stop-spin as off whenever hasTallNotStack is true, whatever enableStopSpin
            // says.
            get { return data.enableStopSpin && !data.heightConfiguration.hasTallNotStack(); }
        }

        public bool ENABLE_LINE_CONTROL
        {
            get { return data.enableLineControl; }
        }

        public bool ENABLE_FLYING_SACK {
            get { return data.enableFlyingSack; }
        }

        public bool ENABLE_DIAMOND_SACK {
            get { return data.enableDiamondSack; }
        }

        public int MINIMUM_BET {
            get { return data.minimumBet; }
        }

        public int MINIMUM_BET_JACKPOT_ELIGIBILITY
        {
            get { return data.minimumBetJackpotEligibility; }
        }

        public int LOWEST_BONUS_DENOMINATION {
            get { return data.lowestBonusDenomination; }
        }

        public MachineType MACHINE_TYPE {
            get { return data.machineType; }
        }

        public CurrencyType CURRENCY_TYPE
        {
            get { return data.currencyType; }
        }

        public CalculationType CALCULATION_TYPE {
            get { return data.calculationType; }
        }

        public CascadeType CASCADE_TYPE {
            get { return data.cascadeType; }
        }

        public LineQuantity NUMBER_OF_LINES {
            get { return data.numberOfLines; }
        }

        public float FEATURE_TAX_PERCENTAGE {
            get { return data.featureTaxPercentage; }
        }

        public JackpotConfiguration JACKPOT_CONFIGURATION {
            get { return data.jackpotConfiguration; }
        }

        public HeightConfiguration HEIGHT_CONFIGURATION {
            get { 
                // The size check runs on the stored configuration before every read, so callers
                // cannot receive it without that call having run, even right after a fresh
                // deserialize.
                data.heightConfiguration.makeSureSizeIsPositive();
                return data.heightConfiguration;
            }
        }

        public SpecialEffectsConfiguration SpecialEffects {
            get { return data.specialEffects; }
        }

        public BonusConfiguration BONUS_CONFIGURATION {
            get { return data.bonusConfiguration; }
        }

        public ScatterConfiguration SCATTER_CONFIGURATION {
            get { return data.scatterConfiguration; }
        }

        public MachineTableType MACHINE_TABLE_TYPE
        {
            get { return data.machineTableType; }
        }

        /// <summary>
        /// The tag also builds the XML path used by Serialize and Deserialize and the resource
        /// lookup in play mode, so changing it changes where settings are read and written.
        /// </summary>
        public string MACHINE_TAG {
            get { return machineTag; }
            set { machineTag = value; }
        }

        public List <int> SYMBOL_ODDS_LIST {
            get { return data.SymbolOdds; }
        }

        public List <string> RANDOM_SOUNDS_LIST {
            get { return data.RandomiseSoundList; }
        }

        public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS
        {
            get { return data.symbolSpritesDefinitions; }
        }

        public SymbolGeneratedGraphicPrefabDefinitions SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS
        {
            get { return data.symbolGeneratedGraphicPrefabDefinitions; }
        }

        public SymbolsStopDefinitions SYMBOL_STOP_DEFINITIONS
        {
            get { return data.symbolsStopDefenitions; }
        }

        public MachineTableDimensions MACHINE_TABLE_DIMENSIONS
        {
            // The table dimensions are looked up again on each read rather than cached.
            get { return GetMachineTableDimensions(); }
        }

        public bool HAS_REAL_SPIN_SOUND {
            get { return data.hasReelSpinSound; }
        }

        public bool HAS_SCATTER_SOUND {
            get { return data.hasScatterSound; }
        }

        public bool HAS_BET_SOUND {
            get { return data.hasBetSound; }
        }

        public bool HAS_SPIN_START_SOUND {
            get { return data.hasSpinStartSound; }
        }

        public bool HAS_SCATTER_BUILD_UP {
            get { return data.hasScatterBuildup; }
        }

        public bool STICKY_ON_FIRST_SCATTER_SPIN
        {
            get { return data.sideExperiencesConfiguration.stickyOnFirstScatterSpin; }
        }

        public WinScreensDefinitions WIN_SCREENS_DEFINITIONS
        {
            get { return data.winScreensDefinitions; }
        }

        public bool HAS_PREVIEW_SCREEN {
            get { return data.hasPreviewScreen; }
        }

        public List<int> GetPossibleBets(int level, int minimumBetForMachine) {
            return LevelComponent.getBetsUnlockedForLevel (level, minimumBetForMachine);
        }

        public List<int> GetPossiblePremiumBets(long premiumBalance) {
            // Unlike GetPossibleBets, the second argument is fixed at 1 instead of coming from the
            // caller.
            return LevelComponent.getBetsUnlockedForPremiumBalance(premiumBalance, 1);
        }
        public int getMaxBetIndex() {
            // Passing int.MaxValue as the level makes the result independent of the player's
            // actual level.
            return LevelComponent.getMaxBetIndexForLevel(int.MaxValue);
        }

        public MachineTableDimensions GetMachineTableDimensions() {
            return tableTypesDictionary[data.machineTableType];
        }

        public bool IsTallWilds()
        {
            // A wild counts as tall only when its height is above 1. A height of 1, 0 or a
            // negative value counts as a normal wild.
            bool isTallWild = 1 < data.heightConfiguration.wildDimensions.height;
            return isTallWild;
        }

        public void Serialize() {
            // Writes data as XML to Assets/Content/<tag>/MachineSettings.xml, relative to the
            // working directory. StreamWriter replaces any existing file at that path.
            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
            StreamWriter streamWriter = new StreamWriter(String.Format("Assets/Content/{0}/MachineSettings.xml",machineTag));
            serializer.Serialize (streamWriter, data);
            streamWriter.Close();
        }

        public void Deserialize() {
            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

            // Outside play mode the project file is read directly. In play mode the text asset
            // named MachineSettings is loaded for this tag instead.
            if (!Application.isPlaying)
            {
                StreamReader streamReader = new StreamReader(String.Format("Assets/Content/{0}/MachineSettings.xml",machineTag));
                data = (MachineSettingsData)serializer.Deserialize(streamReader);
                streamReader.Close();
            }
            else
            {
                TextAsset asset = ResourceManager.sharedManager.LoadTextAsset("MachineSettings",machineTag);

                if( asset == null){
                    // When the asset is missing, the method returns early, so data and its height
                    // configuration stay as they were and the setup below is skipped.
                    return;
                }
                StringReader reader = new StringReader(asset.text);
                data = (MachineSettingsData)serializer.Deserialize(reader);
            }
            // The deserialized object replaces the one Awake prepared, so the setup is repeated.
            // The jackpot flag is true when any of the three jackpot kinds is enabled, and the
            // resource tag is passed on only for mystery-box machines.
            data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots || data.jackpotConfiguration.hasQuickHitJackpot);
            data.heightConfiguration.setMachineType(data.machineType);
            if (data.heightConfiguration.hasMysteryBox) {
                data.heightConfiguration.setResourceTag(MACHINE_TAG);
            }
        }

        public bool HAS_FIVE_OF_A_KIND_SCREEN {
            get { return data.hasFiveOfAKindScreen; }
        }

        public bool HAS_SIX_OF_A_KIND_SCREEN
        {
            get { return data.hasSixOfAKindScreen; }
        }

        public string FIVE_OF_A_KIND_PREFAB_NAME
        {
            get { return data.fiveOfAKindPrefabName; }
        }

        public string SIX_OF_A_KIND_PREFAB_NAME
        {
            get { return data.sixOfAKindPrefabName; }
        }

        // Return true if one special symbol (Wild,Scatter,Bonus) per reel should be in the symbol result
        public bool ShouldLimitSpecailSymbolOnePerReel(OddsData.SYMBOLS symbolType)
        {
            // A per-symbol entry in symbolLimits overrides the machine-wide
            // limitToOneSpecialSymbolPerReel. Find returns the first matching entry. Example: a
            // SCATTER entry with limitToOnePerReel false returns false, even though the global
            // flag defaults to true.
            if (0 < data.symbolGeneratorConfiguration.symbolLimits.Count)
            {
                SymbolLimitConfiguration symbolLimit = data.symbolGeneratorConfiguration.symbolLimits
                    .Find((SymbolLimitConfiguration limit) => { return limit.symbol == symbolType; });
                if (null != symbolLimit)
                {
                    return symbolLimit.limitToOnePerReel;
                }
            }
            return data.limitToOneSpecialSymbolPerReel;
        }

        public bool LIMIT_NUMBER_OF_SPECIAL_SYMBOLS {
            get { return data.limitNumberOfSpecialSymbols; }
        }

        // Return the limit for a specific symbol for the result symbol grid
        public int getLimitOfSpecialSymbol(OddsData.SYMBOLS symbolType)
        {
            if (0 < data.symbolGeneratorConfiguration.symbolLimits.Count)
            {
                SymbolLimitConfiguration symbolLimit = null;
                // This loop keeps the last matching entry, while
                // ShouldLimitSpecailSymbolOnePerReel uses Find and takes the first one.
                foreach (SymbolLimitConfiguration item in data.symbolGeneratorConfiguration.symbolLimits)
                {
                    if (item.symbol == symbolType)
                    {
                        symbolLimit = item;
                    }
                }
                // A maxQuantity of 0 or less counts as unset, and the machine-wide settings below
                // are used instead.
                if (null != symbolLimit && 0 < symbolLimit.maxQuantity)
                {
                    return symbolLimit.maxQuantity;
                }
            }
            // Without the global limit flag the answer is 5. With the flag on, the answer is
            // quantityOfSpecialSymbols, which also defaults to 5. Example: no entry for the
            // symbol, flag on and quantity 3 gives 3.
            if (!LIMIT_NUMBER_OF_SPECIAL_SYMBOLS)
            {
                return 5;
            }
            return data.quantityOfSpecialSymbols;
        }

        public void Awake() { 
            if (data.specialEffects.hasResultPatternSymbolAnimations)
            {
                ResultPatternSymbolAnimationDefinition[] results = data.specialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions;
                // Sorts larger width*height first; for example, a 3x2 definition (area 6) comes
                // before a 2x2 one (area 4). The comparer never returns 0, so definitions with
                // equal area have no defined order.
                Array.Sort(results, (t1, t2) => {return t1.width * t1.height > t2.height * t2.width ? -1 : 1;});
            }
            // Same height-configuration setup as at the end of Deserialize, here applied to the
            // data assigned in the inspector.
            data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots || data.jackpotConfiguration.hasQuickHitJackpot);
            data.heightConfiguration.setMachineType(data.machineType);
            if (data.heightConfiguration.hasMysteryBox) {
                data.heightConfiguration.setResourceTag(MACHINE_TAG);
            }
            
            refreshSymbolOddsTable();
        }

        private void refreshSymbolOddsTable()
        {
            // A table saved with a different symbol count is resized to SYMBOLS_NUM entries:
            // entries are copied by index, entries beyond the new size are dropped, and new slots
            // get a default entry for that enum value. Example: 10 stored entries with SYMBOLS_NUM
            // 12 copies indices 0 to 9 and creates 10 and 11. The cast of i assumes enum values
            // match indices.
            if (OddsData.SYMBOLS_NUM != symbolOddsTable.table.Length)
            {
                SymbolOddsPerReel[] table = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
                Array.Copy(symbolOddsTable.table, table, symbolOddsTable.table.Length > OddsData.SYMBOLS_NUM ? OddsData.SYMBOLS_NUM : symbolOddsTable.table.Length);
                for (int i = symbolOddsTable.table.Length; i < OddsData.SYMBOLS_NUM; i++)
                {
                    table[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);
                }
                symbolOddsTable.table = table;
            }
            // Same resize as above, applied to the free-spin table.
            if (OddsData.SYMBOLS_NUM != freeSpinSymbolOddsTable.table.Length)
            {
                SymbolOddsPerReel[] table = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
                Array.Copy(freeSpinSymbolOddsTable.table, table, freeSpinSymbolOddsTable.table.Length > OddsData.SYMBOLS_NUM ? OddsData.SYMBOLS_NUM : freeSpinSymbolOddsTable.table.Length);
                for (int i = freeSpinSymbolOddsTable.table.Length; i < OddsData.SYMBOLS_NUM; i++)
                {
                    table[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);
                }
                freeSpinSymbolOddsTable.table = table;
            }
        }

        public bool ADD_EXPERINCE_DURING_FREE_SPINS
        {
            // Read from the scatter configuration rather than from a top-level field of data.
            get { return data.scatterConfiguration.addExperienceDuringFreeSpins; }
        }

    }

    [Serializable]
    public class MachineSettingsData {

        public MachineType machineType;
        public CascadeType cascadeType;
        public CalculationType calculationType;
        public CurrencyType currencyType;
        public bool useBonanzaGetSymbolByOdds;
        [Tooltip("Randomise win sounds from a poll of win sound, desregard the win value")]
        public bool useRandomWinSounds;
        [Tooltip("Generate result symbols using a constant reel")]
        public bool useConstantReel;
        [Tooltip("When creating symbols for cascade don't create special symbols (used in bonanza)")]
        public bool disabelSpecialSymbolsOnCascade;
        [Tooltip("Used in predefined bonuses, makes sure that the number from the server can be devided using this value")]
        public int lowestBonusDenomination = 25;
        [Tooltip("Limit it minimum bet in this machines to this value")]
        public int minimumBet = 1;
        public int minimumBetJackpotEligibility = 1;
        [Tooltip("When leveling up and opening a new stage should the user see an unlock popup")]
        public bool hasStageUnlockPopup;
        public bool useSmallUnlockPopup;
        public float featureTaxPercentage;
        public bool should_auto_raise_bet;
        public bool enable_gamble;
        public bool enableLineControl;
        public bool enableFlyingSack;
        public bool enableDiamondSack;
        public bool enableStickyWilds ;

        public JackpotConfiguration jackpotConfiguration = new JackpotConfiguration();

        [Tooltip("Length in seconds determning how fast reels should move by one symbol")]
        public float reelSpinDurationPerSymbol = 0.075f;

        [Tooltip("Value describing how many symbols should be added as part of a scatter anticipation")]
        public int scatterAnticipationLength = 12;

        public HeightConfiguration heightConfiguration = new HeightConfiguration();
        public LineQuantity numberOfLines = LineQuantity.TWENTY_FIVE;
        public MachineTableType machineTableType;
        public SpecialEffectsConfiguration specialEffects = new SpecialEffectsConfiguration();
        public WinThresholdConfiguration winThresholdConfiguration = new WinThresholdConfiguration();
        public CascadeAnimationSettings cascadeAnimationSettings = new CascadeAnimationSettings();
        public BonusConfiguration bonusConfiguration = new BonusConfiguration();
        public ScatterConfiguration scatterConfiguration = new ScatterConfiguration();

        public float constant_gamble_payout = 0.97f;
        public bool enableStopSpin = true;
        public FlyingSackOdds flyingSackOdds = new FlyingSackOdds();
        public bool hasReelSpinSound;
        public bool hasScatterSound;
        public bool hasSpinStartSound;
        public bool hasScatterBuildup;
        public ScatterBuildupConfiguration scatterBuildupConfiguration = new ScatterBuildupConfiguration();
        public bool hasPreviewScreen;
        public SymbolSpritesDefinitions symbolSpritesDefinitions = new SymbolSpritesDefinitions();
        public SymbolGeneratedGraphicPrefabDefinitions symbolGeneratedGraphicPrefabDefinitions = new SymbolGeneratedGraphicPrefabDefinitions();
        public SymbolsStopDefinitions symbolsStopDefenitions = new SymbolsStopDefinitions();
        public SideExperiencesConfiguration sideExperiencesConfiguration = new SideExperiencesConfiguration();
        public List<int> SymbolOdds;

        public List <string> RandomiseSoundList;
        public List <string> RandomSpinSounds;
        public List <string> BetSoundsList;
        public bool hasBetSound;

        public bool hasCustomFreeSpinsContainer;
        public bool useScenesInsteadOfScreens;
        public bool useMenuPrefab;

        public bool shouldDisableQuickSpin;

        public WinScreensDefinitions winScreensDefinitions;

        public bool hasFiveOfAKindScreen;
        public bool useSmallFiveOfAKindScreen;

        public bool hasSixOfAKindScreen;
        public bool useSmallSixOfAKindScreen;
        public string fiveOfAKindPrefabName;
        public string sixOfAKindPrefabName = "6OfAKind";
        public bool limitNumberOfSpecialSymbols;
        public bool useContinousSpecialSymbolWin;
        /// <summary>
        /// Used by ShouldLimitSpecailSymbolOnePerReel when no per-symbol entry matches, so by
        /// default every special symbol is limited to one per reel.
        /// </summary>
        public bool limitToOneSpecialSymbolPerReel = true;
        
        public bool calculateTallSpecialSymbolsAsSingleSymbol;

        public List<OddsData.SYMBOLS> symbolsForContinuousWin = new List<OddsData.SYMBOLS> { 
            OddsData.SYMBOLS.BONUS, OddsData.SYMBOLS.JACKPOT, OddsData.SYMBOLS.MYSTERY_BOX, OddsData.SYMBOLS.SCATTER 
        };

        /// <summary>
        /// Read by getLimitOfSpecialSymbol only when limitNumberOfSpecialSymbols is true and no
        /// positive per-symbol maxQuantity applies.
        /// </summary>
        public int quantityOfSpecialSymbols = 5;

        public bool enableResultSetMirroring = false;

        public SymbolGeneratorConfiguration symbolGeneratorConfiguration = new SymbolGeneratorConfiguration();

        public bool shouldDisableScatterWinOnRespinWin;

        public PremiumCoinConfigurations premiumCoinConfigurations = new PremiumCoinConfigurations();

        public InstanceStageData instanceStageData = new InstanceStageData();
    }

    [Serializable]
    public class PayTableData
    {
        public bool useTableData;

        public enum TYPE {
            [Tooltip("Symbols of the same type pay either 2 or 3 times the bet")]
            DEFAULT,
            [Tooltip("Symbols of the same type placed on the reels have decimal weight (set in 'SymbolPayData'), total bet mutiplied by symbol's combined decimal weight")]
            DECIMAL
        }

        public TYPE type;
        public bool useScatterTableData;

        public bool useScatterCombination;

        public CombinationConfiguration combinationConfiguration = new CombinationConfiguration();

        public SymbolPayData[] data = new SymbolPayData[] {
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_1),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_2),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_3),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_4),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_5),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_6),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_7),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_8),
            new SymbolPayData (OddsData.SYMBOLS.BONUS),
            new SymbolPayData (OddsData.SYMBOLS.WILD),
            new SymbolPayData (OddsData.SYMBOLS.SCATTER),
            new SymbolPayData (OddsData.SYMBOLS.JACKPOT)
        };

        public SymbolPayData[] scatterData = new SymbolPayData[] {
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_1),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_2),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_3),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_4),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_5),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_6),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_7),
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_8),
            new SymbolPayData (OddsData.SYMBOLS.BONUS),
            new SymbolPayData (OddsData.SYMBOLS.WILD),
            new SymbolPayData (OddsData.SYMBOLS.SCATTER),
            new SymbolPayData (OddsData.SYMBOLS.JACKPOT)
        };

        public CombinationConfiguration combinationConfigurationScatter = new CombinationConfiguration();
    }

    [Serializable]
    public class SymbolPayData
    {
        public OddsData.SYMBOLS symbolIdentifier;
        /// <summary>
        /// getPayTableValue indexes this array by match count, so with the default length of 6
        /// valid counts are 0 to 5, and a larger count throws IndexOutOfRangeException.
        /// </summary>
        public int[] pay = new int[6];
        public PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER;

        public SymbolPayData(OddsData.SYMBOLS symbolIdentifier, int[] pays, PayTableValue.PayTableValueType valueType)
        {
            this.symbolIdentifier = symbolIdentifier;
            // The given array is stored as a reference, so the caller and this object share it,
            // and a null argument leaves pay null.
            this.pay = pays;
            this.valueType = valueType;
        }

        /// <summary>
        /// Leaves pay as six zeros and valueType as BET_MULTIPLIER.
        /// </summary>
        public SymbolPayData(OddsData.SYMBOLS symbolIdentifier)
        {
            this.symbolIdentifier = symbolIdentifier;
        }
    }

    [Serializable]
    public class SymbolGeneratorConfiguration
    {
        /// <summary>
        /// Empty by default, in which case both limit lookups in MachineSettings use only the
        /// machine-wide fields.
        /// </summary>
        public List <SymbolLimitConfiguration> symbolLimits = new List<SymbolLimitConfiguration>();
    }

    [Serializable]
    public class SymbolLimitConfiguration
    {
        public OddsData.SYMBOLS symbol;
        /// <summary>
        /// A value of 0 or below means this entry sets no count limit, and getLimitOfSpecialSymbol
        /// falls back to the machine-wide value.
        /// </summary>
        public int maxQuantity;
        public bool limitToOnePerReel;
    }

    [Serializable]
    public class CombinationConfiguration {
        public bool hasSymbolCombination;
        public SymbolPayData[] symbolPayData = new SymbolPayData[] { 
            new SymbolPayData (OddsData.SYMBOLS.NORMAL_1) 
        };
        public List <CombinationCollectionConfiguration> CombinationCollectionConfigurations = new List<CombinationCollectionConfiguration>();

        /// <summary>
        /// Returns pay[matches] from the first entry that matches both symbol and value type; for
        /// example, NORMAL_1 with BET_MULTIPLIER and 3 matches returns that entry's pay[3]. When no
        /// entry matches, the method logs an error and returns 0, so a missing entry pays nothing
        /// instead of throwing.
        /// </summary>
        public long getPayTableValue(OddsData.SYMBOLS symbol, PayTableValue.PayTableValueType valueType, int matches) {
            foreach (SymbolPayData data in symbolPayData)
            {
                if (data.symbolIdentifier == symbol && data.valueType == valueType)
                {
                    return data.pay[matches];
                }
            }
            LogManager.sharedManager.LogError("Could Not Find PayTable Value For Symbol:" + symbol + " withType:" + valueType);
            return 0;
        }
    }

    [Serializable]
    public class CombinationCollectionConfiguration {
        public OddsData.SYMBOLS payingSymbolIdentifier;
        public List<OddsData.SYMBOLS> symbolsCombinationsCollection = new List<OddsData.SYMBOLS>();
    }

    [Serializable]
    public class SymbolOddsTableData
    {
        public bool useSymbolOddsTable;
        public string symbolOddsIdentifier = string.Empty;
        public SymbolOddsPerReel[] table = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];

        public List<CustomSymbolOddsPerReel> tableAddedOdds = new List<CustomSymbolOddsPerReel>();

        /// <summary>
        /// Fills table in the order Enum.GetValues returns, which is sorted by value. This relies
        /// on the enum having exactly SYMBOLS_NUM values, one per array slot.
        /// </summary>
        public SymbolOddsTableData()
        {
            int symbolIndex = 0;
            foreach (OddsData.SYMBOLS item in Enum.GetValues(typeof(OddsData.SYMBOLS)))
            {
                table[symbolIndex] = new SymbolOddsPerReel(item);
                symbolIndex++;
            }
        }
    }

    [Serializable]
    public class SymbolOddsPerReel
    {
        public OddsData.SYMBOLS symbol;
        /// <summary>
        /// Six slots, matching the largest column count (6) in the table-dimension map of
        /// MachineSettings.
        /// </summary>
        public int[] odds = new int[6];

        public SymbolOddsPerReel(OddsData.SYMBOLS symbol)
        {
            this.symbol = symbol;
        }
    }

    [Serializable]
    public class CustomSymbolOddsPerReel
    {
        public OddsData.SYMBOLS symbol;
        public int[] odds = new int[6];
        public string itemName;
    }

    [Serializable]
    public class JackpotConfiguration
    {
        /// <summary>
        /// Enabling any one of these three flags makes MachineSettings mark the height
        /// configuration as having a jackpot.
        /// </summary>
        public bool hasJackpot;
        public bool hasProgressiveJackpots;
        public bool hasQuickHitJackpot;
        public bool shouldDisableBigWinOnJackpot;

        public bool shouldPeekJackpot = true;
        public QuickHitJackpotConfiguration quickHitJackpotConfig;
        public ProgressiveJackpotConfiguration progressiveJackpotConfig;

        /// <summary>
        /// These fields are hidden from the inspector but remain public, so XmlSerializer still
        /// reads and writes them.
        /// </summary>
        [HideInInspector]
        public float jackpotPeekIntervalSeconds;

        [HideInInspector]
        public float jackpotRiseIntervalSeconds;

        [HideInInspector]
        public int jackpotRisePerTick;

        public int initialJackpot;
    }

    [Serializable]
    public class QuickHitJackpotConfiguration
    {
        public QuickHitJackpotParams[] quickHitJackpots;
        public float jackpotRiseIntervalSeconds = 0.25f;
    }

    [Serializable]
    public class ProgressiveJackpotConfiguration
    {
        public bool hasProgressiveJackpot;
        public bool hasBetMultiplier;
        
        public ProgressiveJackpotParams[] progressiveJackpots;
        public float jackpotRiseIntervalSeconds = 0.25f;
    }

    [Serializable]
    public class QuickHitJackpotDisplayConfig
    {
        public bool ShouldDisplayJackpotWinScreen = true;
    }
}
