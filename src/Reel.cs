/*
 * Drives one column of a slot machine: it records the layout of its result rows on Awake, loads
 * spin results into those rows, builds merged graphics for symbols taller or wider than one row,
 * and clears pooled symbols and generated objects between spins. setMachineSettings must run after
 * Awake, because it fills the side experience list and loads special prefabs into the dictionary
 * that Awake creates. A result flows through loadResultSymbols, which resets and feeds every side
 * experience, applies dimensions to each row, drops old tall graphics and then calls
 * placeTallSymbols. Neighbouring reels cooperate through a previousReel argument, so a wide symbol
 * on the left reel continues here with its width reduced by one. Generated objects are kept in
 * three lists so that resetStrip, removeResultTallSymbol and onSpinStart each destroy the right
 * set at the right time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia;
using System;

public class Reel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the world position of the last result symbol. getViewportBounds measures the
    /// visible area from this point.
    /// </summary>
    [HideInInspector]
    public Vector3 positionToAdd;

    /// <summary>
    /// Captured in Awake. resetPositions and resetStrip use them to put the reel and its rows back
    /// where they started.
    /// </summary>
    private Vector3 originalPosition, originalFirstSymbolPosition;
    /// <summary>
    /// One entry per element of symbolList, in the same order. resetPositions reads only the z
    /// value from each entry.
    /// </summary>
    private List<Vector3> originalSymbolPositions;

    // Distances between symbols
    [HideInInspector]
    public float xDistanceBetweenSymbols; // Are always the same along one axis
    /// <summary>
    /// A value already set here is kept by Awake. Otherwise it is measured from the gap between the
    /// first two result symbols.
    /// </summary>
    [HideInInspector]
    public float yDistanceBetweenSymbols;
    /// <summary>
    /// The reel's own world position, captured in Awake.
    /// </summary>
    [HideInInspector]
    public Vector3 centerPosition;

    /// <summary>
    /// Treated as one based. getNumberOfPopulatedSymbols, modifyReelBeforeAnimation and the
    /// DragonChili side experience all subtract one to get an index, while onReelMovementStop
    /// passes the raw value.
    /// </summary>
    public int reelNumber;
    public int populatedSymbolsStep = 5; // Reels populated step size (ie. first reel to have R1 numOfPopulatedCluster, the next one R2, etc)
    public int numOfPopulatedSymbols = 12; // The maximum amount of populated symbols a reel will have

    /// <summary>
    /// Supplied through setMachineSettings. Every method that builds symbols reads the height
    /// configuration and the sprite definitions from it, so those methods need it to be set first.
    /// </summary>
    private MachineSettings machineSettings;
    /// <summary>
    /// Used only to return symbols in resetStrip and removeSymbolsBelowFinal, so it must be set
    /// through setSymbolsPool before either runs.
    /// </summary>
    private SymbolsPool symbolsPool;

    /// <summary>
    /// The visible result rows. resetPositions lays them out downward from the first one, so index
    /// 0 is the top row when yDistanceBetweenSymbols is positive.
    /// </summary>
    public List<Symbol> symbolList = new List<Symbol>();
    [HideInInspector]
    public List<Symbol> stripList = new List<Symbol>();
    /// <summary>
    /// Symbols that resetStrip keeps between spins. resetPositions shifts them, copies them into
    /// previousSymbolsAboveResult and then clears this list.
    /// </summary>
    public List<Symbol> symbolsAboveStrip { get; private set; }
    /// <summary>
    /// Its count shortens the range that placeTallSymbols walks over.
    /// </summary>
    public List<Symbol> previousSymbolsAboveResult { get; private set; } // Keep track of previously used symbols

    [HideInInspector]
    public List<GameObject> reelObjects = new List<GameObject>(); // We keep references for the graphical objects that appear on the reel.
    /// <summary>
    /// Objects handed over by other code so they survive until the next spin.
    /// destroyReelObjectsToDestroyOnSpinStart destroys them and empties the list.
    /// </summary>
    private List<GameObject> m_ReelObjectsToDestroyOnSpinStart = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> resultTallSymbols = new List<GameObject>(); // We keep references to the graphical objects that appear on the reel.

    // List of sideExperiences that we want to constantly check on.
    private List<ISideExperienceOnReel> onReelSideExperiences = new List<ISideExperienceOnReel>();

    /// <summary>
    /// Maps an item identifier to a loaded prefab. When a tall graphic is built for that item, a
    /// copy of the prefab is attached under it.
    /// </summary>
    private Dictionary<string /* symbolIdentifier*/, GameObject /* generatedSymbolPrefabGraphic */> generatedSymbolPrefabGraphicGameObjectDictionary;

    /// <summary>
    /// Registers an object for destruction with the other spin graphics and parents it to the reel,
    /// so it moves with the reel.
    /// </summary>
    public void addReelObject(GameObject reelObject)
    {
        reelObjects.Add(reelObject);
        reelObject.transform.parent = this.transform;
    }

    /// <summary>
    /// Defers destruction until onSpinStart instead of the end-of-spin cleanup.
    /// </summary>
    public void addReelObjectsToDestroyOnSpinStart(GameObject reelObject)
    {
        m_ReelObjectsToDestroyOnSpinStart.Add(reelObject);
    }

    /// <summary>
    /// Needs at least one entry in symbolList, and a second one whenever yDistanceBetweenSymbols
    /// has not been set, because it indexes the list directly. It creates the collections and the
    /// prefab dictionary that setMachineSettings and the loaders depend on.
    /// </summary>
    void Awake()
    {
        symbolsAboveStrip = new List<Symbol>();
        previousSymbolsAboveResult = new List<Symbol>();
        generatedSymbolPrefabGraphicGameObjectDictionary = new Dictionary<string, GameObject>();

        // save initial symbols positions
        // we use a symbol and not the reel as the reel can have a relative position in respect to its parent.
        // If the parent has a position, x, y, z set, out own transform grants us back the transform.parent.transform + reel.transform.
        xDistanceBetweenSymbols = symbolList[0].sprite.GetUntrimmedBounds().size.x;
        // The y distance is the top row minus the row below it. With rows at y 2.0 and 0.5 it
        // becomes 1.5, and that positive spacing is subtracted for each step down.
        if (yDistanceBetweenSymbols == 0)
        {
            yDistanceBetweenSymbols = symbolList[0].transform.position.y - symbolList[1].transform.position.y;
        }
        // Unlike the symbol measurements above, this is the reel's own position.
        centerPosition = gameObject.transform.position;
        int lastIndex = symbolList.Count - 1;
        // A new vector built from the last symbol's coordinates.
        positionToAdd = new Vector3(symbolList[lastIndex].transform.position.x, symbolList[lastIndex].transform.position.y, symbolList[lastIndex].transform.position.z);

        // A snapshot of the starting layout, restored later by resetPositions.
        originalPosition = transform.position;
        originalFirstSymbolPosition = symbolList[0].gameObject.transform.position;
        originalSymbolPositions = new List<Vector3>();
        foreach (Symbol symbol in symbolList)
        {
            originalSymbolPositions.Add(symbol.gameObject.transform.position);
        }
    }

    /// <summary>
    /// Each reel adds populatedSymbolsStep symbols to the base count for every reel before it. With
    /// a base of 12 and a step of 5, reel 1 gets 12 and reel 3 gets 12 + 5 * 2 = 22.
    /// </summary>
    public int getNumberOfPopulatedSymbols()
    {
        return this.numOfPopulatedSymbols + (this.populatedSymbolsStep * (this.reelNumber - 1));
    }

    /// <summary>
    /// Stores the settings and builds onReelSideExperiences from the configuration flags. Each
    /// enabled experience is added in the order written here, and that order is the order in which
    /// every later callback reaches them. The method appends without clearing the list, and the
    /// prefab load at the end adds keys to a dictionary that rejects repeats. A second call would
    /// therefore duplicate experiences, and it would throw if any prefab definitions exist.
    /// </summary>
    public void setMachineSettings(MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;

        if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience)
        {
            onReelSideExperiences.Add(new ReelNightOfTheWolfSideExperience(machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience)
        {
            onReelSideExperiences.Add(new ReelTeslaSideExperience(machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration.hasMirrorReelsExperience)
        {
            onReelSideExperiences.Add(new ReelMirrorReelsSideExperience());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience)
        {
            onReelSideExperiences.Add(new ReelTornadoSlotsSideExperience(machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
        {
            onReelSideExperiences.Add(new ReelPuzzleSideExperience(machineSettings.MACHINE_TAG));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience)
        {
            onReelSideExperiences.Add(new ReelEnforceReelStateExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
        {
            onReelSideExperiences.Add(new ReelWildDragonSideExperience(machineSettings.MACHINE_TAG, machineSettings));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience)
        {
            onReelSideExperiences.Add(new ReelSymbolsToWildSideExperience(machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
        {
            onReelSideExperiences.Add(new ReelSymbolSideBarSideExperience(machineSettings.MACHINE_TAG));
        }

        if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds)
        {
            onReelSideExperiences.Add(new ReelWildExpandedSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience)
        {
            onReelSideExperiences.Add(new ReelWildMultiplierSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }
        
        if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience)
        {
            onReelSideExperiences.Add(new ReelJumpingWildsSideExperience(machineSettings, machineSettings.MACHINE_TAG, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience)
        {
            onReelSideExperiences.Add(new ReelConstReelChangeSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience)
        {
            onReelSideExperiences.Add(new ReelSelectConstReelByItemSideExperience(machineSettings.MACHINE_TAG, machineSettings));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience)
        {
            onReelSideExperiences.Add(new ReelMatchAnySideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience)
        {
            onReelSideExperiences.Add(new ReelGenieSideExperience(machineSettings.MACHINE_TAG, machineSettings));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience)
        {
            onReelSideExperiences.Add(new ReelAllWaysWildSideExperience(machineSettings));
        }


        if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience)
        {
            onReelSideExperiences.Add(new ReelSecondStrike());
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience)
        {
            onReelSideExperiences.Add(new ReelRespinSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience)
        {
            onReelSideExperiences.Add(new ReelStickySymbolsSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience)
        {
            onReelSideExperiences.Add(new ReelSymbolSwappingSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience)
        {
            onReelSideExperiences.Add(new ReelFreeSpinNumberGeneratorSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }
        
        // This experience is switched on by a value rather than a flag. It is added only when the
        // minimum bet for jackpot eligibility is above 1.
        if (machineSettings.data.minimumBetJackpotEligibility > 1)
        {
            onReelSideExperiences.Add(new ReelJackpotEligibilitySideExperience(machineSettings));
        }

        if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience)
        {
            onReelSideExperiences.Add(new ReelWildPathSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol)
        {
            ReelAdditionalFreeSpinsFromSymbol reelAdditionalFreeSpins = new ReelAdditionalFreeSpinsFromSymbol(this);
            onReelSideExperiences.Add(reelAdditionalFreeSpins);
        }

        if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience)
        {
            ReelConsecutiveWinsSideExperience reelConsecutiveWins = new ReelConsecutiveWinsSideExperience(machineSettings.MACHINE_TAG,machineSettings,this);
            onReelSideExperiences.Add(reelConsecutiveWins);
        }

        if (machineSettings.data.sideExperiencesConfiguration.blankSymbolPaddingConfiguration.hasBlankPadding)
        {
            onReelSideExperiences.Add(new ReelBlankSymbolsPadding(machineSettings, this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience)
        {
            onReelSideExperiences.Add(new ReelTallSymbolLockSideExperience(machineSettings, this));
        }
  
        if(machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience)
        {
            // This experience receives the zero based reel index.
            onReelSideExperiences.Add(new DragonChiliReelSideExperience(reelNumber - 1));
        }

        if(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience)
        {
            onReelSideExperiences.Add(new ReelCluedoSideExperience(this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience)
        {
            onReelSideExperiences.Add(new ReelRewardFromSymbolSideExperience(this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience)
        {
            onReelSideExperiences.Add(new ReelGoldenReels(this));
        }

        if (machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience)
        {
            onReelSideExperiences.Add(new ReelRewardOnTriggerSideExperience(this));
        }
        if(machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience)
        {
            onReelSideExperiences.Add(new ReelThunderCatSideExperience(machineSettings, this));
        }
        if(machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience) {
            onReelSideExperiences.Add(new ReelBunnyHopSideExperience());
        }
        // Runs after all the flag-driven experiences, so a challenge experience comes last in the
        // list.
        handleStageData(machineSettings.data.instanceStageData.stageData);
        // Must run after Awake has created the dictionary. It needs machineSettings, which is
        // assigned at the top of this method.
        loadSymbolsSpecialPrefabs();
    }

    /// <summary>
    /// Adds the challenge experience only for stage data of the challenge type. Null stage data
    /// adds nothing.
    /// </summary>
    public void handleStageData(IStageData stageData)
    {
        if(stageData != null && stageData.getStageDataType() == eStageDataType.CHALLENGE_DATA)
        {
            onReelSideExperiences.Add(new ReelChallengeExperience());
        }
    }

    public void setSymbolsPool(SymbolsPool pool)
    {
        symbolsPool = pool;
    }

    /// <summary>
    /// Puts the reel back at its original position. It rebuilds each row at the first symbol's
    /// original x and y, moving down one row spacing per index, and keeps each row's own original
    /// z.
    /// </summary>
    public void resetPositions()
    {
        // Must be read before the reel moves back, because it is the distance the reel has
        // travelled since Awake.
        Vector3 offset = transform.position - originalPosition;

        // move the reel back to the position
        this.transform.position = originalPosition;

        for (int i = 0; i < symbolList.Count; i++)
        {
            // Row i goes yDistanceBetweenSymbols * i below the first row. With a spacing of 1.5,
            // row 2 sits 3.0 below row 0 whatever its current position is.
            symbolList[i].gameObject.transform.position = new Vector3(originalFirstSymbolPosition.x, originalFirstSymbolPosition.y - (i * yDistanceBetweenSymbols), originalSymbolPositions[i].z);
        }

        // Move graphical resultSymbols
        foreach (GameObject resultTallSymbol in resultTallSymbols)
        {
            // Moving the reel back also moves any of its children. Adding the same offset keeps
            // these graphics where they were in world space while they are still parented to the
            // reel.
            resultTallSymbol.transform.position += offset;
        }

        foreach (Symbol symbol in symbolsAboveStrip)
        {
            symbol.transform.position += offset;
        }

        // Copies the current above-strip symbols into the previous list, then empties the current
        // list for the next spin. placeTallSymbols then leaves that many strip entries untouched.
        previousSymbolsAboveResult.Clear(); // Will have to forget them for now
        previousSymbolsAboveResult.AddRange(symbolsAboveStrip);
        symbolsAboveStrip.Clear(); // We have not yet added any symbols above the strip
    }

    /// <summary>
    /// Builds a box one symbol wide and as tall as all result rows, anchored on the last row. With
    /// the last row at y 0, a spacing of 1.5 and 3 rows, center is -0.75 and the height is 4.5. The
    /// box is centred at 1.5 and spans -0.75 to 3.75, which is the bottom edge of the last row up
    /// to the top edge of the first.
    /// </summary>
    public Bounds getViewportBounds()
    {
        float reelHeight = getSymbolHeight() * symbolList.Count;
        float reelWidth = getSymbolWidth();

        Vector3 center = positionToAdd - new Vector3(0f, getSymbolHeight() * 0.5f);
        Vector3 topCenter = center + new Vector3(0f, reelHeight * 0.5f);

        return new Bounds(topCenter, new Vector3(reelWidth, reelHeight));
    }

    /// <summary>
    /// Both size getters return the spacing measured in Awake. Width comes from the first sprite's
    /// untrimmed bounds, and height comes from the row gap.
    /// </summary>
    public float getSymbolWidth()
    {
        return xDistanceBetweenSymbols;
    }

    public float getSymbolHeight()
    {
        return yDistanceBetweenSymbols;
    }

    /// <summary> Load the result into the symbols </summary>
    public void loadResultSymbols(ResultSymbolData[] result, Reel previousReel)
    {
        // Every side experience is reset before any row is handled, so state from the previous
        // result cannot reach the new one.
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            sideExperience.Reset();
        }

        // Indexes result by row, so result must have at least symbolList.Count entries. For each
        // row, the item identifier is turned into dimensions, then into sprite names, and both are
        // applied to the symbol before the side experiences see it.
        for (int i = 0; i < symbolList.Count; i++)
        {
            ResultSymbolData resultSymbolData = result[i];
            string resultSymbolItemIdentifier = resultSymbolData.itemIdentifier;
            SymbolDimensions symbolDimensions = this.machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(resultSymbolItemIdentifier);
            List<string> spriteName = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbolDimensions.symbolIdentifier, symbolDimensions.itemIdentifier);
            Symbol symbol = symbolList[i];
            symbol.setSymbol((int)symbolDimensions.symbolIdentifier, spriteName, machineSettings.HEIGHT_CONFIGURATION);
            symbol.setSymbol(symbolDimensions);

            foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
            {
                sideExperience.HandleResultSymbol(symbol, resultSymbolData);
            }
        }

        // Old tall graphics that have left the visible area are destroyed before new ones are
        // built, so only graphics for the current result end up in resultTallSymbols.
        removeResultTallSymbol();
        placeTallSymbols(previousReel);

        // Called once the whole strip has its tall graphics, so side experiences see the finished
        // strip.
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            sideExperience.HandleStripList(stripList);
        }
    }

    /// <summary>
    /// All three overloads pick one of the configured tall sprite names at random, because the
    /// upper bound of Random.Range for integers is exclusive. When no names are defined they return
    /// null, and callers then fall back to the item identifier.
    /// </summary>
    private string getTallSymbolSpriteName(int symbolIndex)
    {
        List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
        if (symbolSpriteNames != null && 0 < symbolSpriteNames.Count)
        {
            int randomItem = UnityEngine.Random.Range(0, symbolSpriteNames.Count);
            return symbolSpriteNames[randomItem];
        }
        return null;
    }

    private string getTallSymbolSpriteName(string symbolIdentifier)
    {
        List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames(symbolIdentifier);
        if (symbolSpriteNames != null && 0 < symbolSpriteNames.Count)
        {
            int randomItem = UnityEngine.Random.Range(0, symbolSpriteNames.Count);
            return symbolSpriteNames[randomItem];
        }
        return null;
    }

    private string getTallSymbolSpriteName(SymbolDimensions symbolDimensions)
    {
        List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames(symbolDimensions);
        if (symbolSpriteNames != null && 0 < symbolSpriteNames.Count)
        {
            int randomItem = UnityEngine.Random.Range(0, symbolSpriteNames.Count);
            return symbolSpriteNames[randomItem];
        }
        return null;
    }

    /// <summary>
    /// Returns null for an index outside stripList. placeTallSymbols calls this on the previous
    /// reel, so a shorter neighbouring strip simply ends the continuation.
    /// </summary>
    private Symbol getSymbolAtIndex(int index)
    {
        if (0 <= index && index < stripList.Count)
        {
            return stripList[index];
        }
        return null;
    }

    /// <summary> Set tall on the first symbol </summary>
    public void setTallOnStart(Reel previousReel)
    {
        // Walks the result rows and gives each tall symbol one merged graphic that covers its
        // rows. The index is advanced past the rows it covers, so those rows are not processed
        // again.
        for (int i = 0; i < symbolList.Count; i++)
        {
            SymbolDimensions symbolDimension = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(symbolList[i].dimensions.itemIdentifier);
            int symbolHeight = 1;
            if (symbolDimension != null)
            {
                symbolHeight = symbolDimension.height;
            }
            // A stacked symbol with height above one is left as separate rows. Only a non-stacked
            // symbol with height above one gets a merged graphic.
            bool isFirstTallSymbol = !symbolDimension.isStack && 1 < symbolHeight;
            if (isFirstTallSymbol)
            {
                int symbolWidth = symbolDimension.width;
                bool has1TickWideTallSymbols = false;
                // If the same row on the left reel holds a symbol wider than one, this symbol is
                // that symbol's continuation. A width of 3 on the left gives 2 here and 1 on the
                // next reel, and no new graphic is made because the left reel's graphic already
                // spans this column.
                if (previousReel != null && previousReel.symbolList.Count > i)
                {
                    Symbol previousSymbol = previousReel.symbolList[i];
                    if (previousSymbol != null && 1 < previousSymbol.width)
                    {
                        has1TickWideTallSymbols = true;
                        symbolWidth = previousSymbol.width - 1;
                    }
                }
                symbolList[i].height = symbolHeight;
                symbolList[i].width = symbolWidth;

                if (has1TickWideTallSymbols)
                {
                    // Skips the remaining covered rows. With height 3 at i 0, i becomes 2 and the
                    // loop increment moves it to row 3.
                    i += symbolHeight - 1;
                }
                else
                {
                    GameObject generatedSymbolGameObject = new GameObject();
                    string symbolSpriteName = getTallSymbolSpriteName(symbolList[i].dimensions);
                    if (symbolSpriteName == null)
                    {
                        symbolSpriteName = symbolDimension.itemIdentifier;
                    }
                    // The sprite comes from the first row's collection and is looked up by name.
                    // The graphic therefore depends on that name existing in the collection.
                    tk2dSprite symbolSprite = tk2dSprite.AddComponent(generatedSymbolGameObject, symbolList[0].sprite.Collection, symbolList[0].sprite.GetSpriteIdByName(symbolSpriteName));

                    // Items with a special prefab get a copy of it attached under the tall
                    // graphic.
                    if (generatedSymbolPrefabGraphicGameObjectDictionary.ContainsKey(symbolDimension.itemIdentifier))
                    {
                        GameObject generatedSymbolPrefabGraphicGameObject = Instantiate(generatedSymbolPrefabGraphicGameObjectDictionary[symbolDimension.itemIdentifier]);
                        generatedSymbolPrefabGraphicGameObject.transform.position = new Vector3(0, 0, -0.001f);
                        generatedSymbolPrefabGraphicGameObject.transform.parent = generatedSymbolGameObject.transform;
                    }

                    // Centres the graphic over all the rows it covers. With height 3 and a spacing
                    // of 1.5, the offset is 1.5, and subtracting it moves the graphic down to the
                    // middle row.
                    float yOffset = (yDistanceBetweenSymbols * (symbolHeight - 1)) / 2f;
                    // The offset is negative and is later subtracted, so the graphic moves right
                    // by the sprite width divided by the symbol width. A sprite 6 wide for a 3
                    // wide symbol moves 2 to the right. A width of one gives no shift.
                    float xOffset = -symbolSprite.GetUntrimmedBounds().size.x / symbolDimension.width; // Use the first the one you use to find the sprite name.

                    if (symbolDimension.width == 1)
                    {
                        xOffset = 0;
                    }

                    // Subtracting 0.1 from z moves the merged graphic along the z axis relative to
                    // the row sprites.
                    float zOffset = 0.1f;
                    generatedSymbolGameObject.transform.position = symbolList[i].sprite.transform.position - new Vector3(xOffset, yOffset, zOffset);

                    // Every covered row takes the tall symbol's dimensions and hides its own
                    // sprite, so only the merged graphic shows. Rows past the end of the list are
                    // skipped when the symbol runs off the bottom.
                    for (int j = 0; j < symbolHeight; j++)
                    {
                        if (i + j < symbolList.Count)
                        {
                            symbolList[i + j].setSymbol(symbolDimension);
                            symbolList[i + j].sprite.gameObject.SetActive(false);
                        }
                    }

                    i += symbolHeight - 1; // Jump ahead to avoid making symbols that are taken up tall symbols visible.

                    // The tag starts with "tall", which makes resetStrip leave the object alone.
                    // Adding it to resultTallSymbols lets removeResultTallSymbol destroy it later.
                    generatedSymbolGameObject.transform.tag = "tallResultSymbol";
                    resultTallSymbols.Add(generatedSymbolGameObject);

                    // Make it a child, the order is important;
                    generatedSymbolGameObject.transform.parent = this.gameObject.transform;
                }
            }
        }
    }

    /// <summary>
    /// Walks the strip and groups consecutive entries under shared tall graphics.
    /// remainingTallSymbolsToSkip counts how many of the next entries still belong to the last
    /// graphic created or continued. The graphics and animation variables sit outside the loop so
    /// those entries can reuse them.
    /// </summary>
    public void placeTallSymbols(Reel previousReel)
    {
        int remainingTallSymbolsToSkip = 0;
        // Set here but not read anywhere in the method.
        int remainingFirstTallSymbolTallSymbolsToSkip = symbolList.Count;
        tk2dSpriteCollectionData symbolsCollection = symbolList[0].sprite.Collection;

        tk2dSprite reenlargedSymbolGraphics = null;
        IAnimatedSymbol reenlargedSymbolAnimation = null;
        List<Symbol> resultTallSymbolsOnStrip = new List<Symbol>();
        // One less than the tallest configured symbol, with a floor of 1. It sets how far past the
        // result rows a generated graphic is still tagged as a result graphic.
        int maxSymbolHeight = machineSettings.HEIGHT_CONFIGURATION.getMaxSymbolHeight() - 1;
        if(maxSymbolHeight < 1)
        {
            maxSymbolHeight = 1;
        }
        // Leaves out the last symbolList.Count entries and the entries reserved for previous
        // above-strip symbols. With 20 strip entries, 3 rows and 2 previous symbols, indices 0 to
        // 14 are processed.
        for (int i = 0; i < stripList.Count - symbolList.Count - previousSymbolsAboveResult.Count; i++)
        {
            Symbol symbol = stripList[i];
            symbol.Reset();
            SymbolDimensions symbolDimension = symbol.dimensions;
            int symbolHeight = 1;
            int symbolWidth = 1;
            if (symbolDimension != null)
            {
                symbolHeight = symbolDimension.height;
                symbolWidth = symbolDimension.width;
            }
            // If the left reel's strip entry at this index is wider than one, this entry continues
            // it. It takes width minus one, reuses that graphic and animation, and sets the skip
            // counter to 1, so this entry is hidden and no new graphic is created for it.
            if (previousReel != null)
            {
                Symbol previousSymbol = previousReel.getSymbolAtIndex(i);
                if (previousSymbol != null && 1 < previousSymbol.width)
                {
                    symbolWidth = previousSymbol.width - 1;
                    reenlargedSymbolGraphics = previousSymbol.graphicsNode;
                    reenlargedSymbolAnimation = previousSymbol.animatedSymbol;
                    remainingTallSymbolsToSkip = 1;
                }
            }
            bool symbolHasTallGraphics = 1 < symbolHeight;
            // A new graphic is made only when this entry is not covered by an earlier one, its
            // current height differs from its configured height, and it is not a stacked symbol.
            bool shouldCreateTallSymbolGraphics = remainingTallSymbolsToSkip == 0 && symbol.height != symbolHeight && !symbolDimension.isStack;
            GameObject generatedSymbolGameObject = null;

            if (shouldCreateTallSymbolGraphics && symbolHasTallGraphics)
            {
                // Jump ahead to avoid making symbols that are taken up tall symbols visible.
                remainingTallSymbolsToSkip = symbolHeight;

                // Create the tall symbol
                generatedSymbolGameObject = new GameObject("GeneratedSymbolGraphic");

                // Cleared so that an animation left over from an earlier tall symbol is not
                // attached to this one.
                reenlargedSymbolAnimation = null;
                //Check if internal animation for symbol
                if (AnimatedSymbolFactory.hasSymbolAnimation(symbolDimension, machineSettings))
                {
                    //normal symbols don't go bigger than 1 -> only animating symbols gets stools
                    reenlargedSymbolAnimation = AnimatedSymbolFactory.addAnimatedSymbolToObject(generatedSymbolGameObject, symbolDimension, machineSettings);
                    // When the tall animation splits, onAnimatedSymbolSplit rebuilds single-row
                    // animations for the symbols underneath it.
                    reenlargedSymbolAnimation.onAnimatedSymbolSplit = onAnimatedSymbolSplit;
                }

                string symbolSpriteName = getTallSymbolSpriteName(symbol.dimensions);
                if (symbolSpriteName == null)
                {
                    symbolSpriteName = symbolDimension.itemIdentifier;
                }
                reenlargedSymbolGraphics = tk2dSprite.AddComponent(generatedSymbolGameObject, symbolsCollection, symbol.sprite.GetSpriteIdByName(symbolSpriteName));

                if (generatedSymbolPrefabGraphicGameObjectDictionary.ContainsKey(symbol.dimensions.itemIdentifier))
                {
                    GameObject generatedSymbolPrefabGraphicGameObject = Instantiate(generatedSymbolPrefabGraphicGameObjectDictionary[symbol.dimensions.itemIdentifier]);
                    generatedSymbolPrefabGraphicGameObject.transform.position = new Vector3(0, 0, -0.001f);
                    generatedSymbolPrefabGraphicGameObject.transform.parent = generatedSymbolGameObject.transform;
                }

                // Negative and then added, so the graphic moves down by half of one less than its
                // height in rows. With height 3 and a spacing of 1.5, it moves down 1.5 to sit
                // over the middle row.
                float yOffset = -yDistanceBetweenSymbols * (symbolHeight - 1) / 2f;
                // Positive and added, so the graphic moves right by the sprite width divided by
                // the effective width. This may be the continued width taken from the left reel.
                float xOffset = reenlargedSymbolGraphics.GetUntrimmedBounds().size.x / symbolWidth; // Use the first the one you use to find the sprite name.
                if (symbolDimension.width == 1)
                {
                    xOffset = 0;
                }

                // Moves the graphic by -0.1 along z relative to its strip sprite.
                float zOffset = -0.1f;
                generatedSymbolGameObject.transform.position = symbol.sprite.transform.position + new Vector3(xOffset, yOffset, zOffset);
                generatedSymbolGameObject.transform.parent = gameObject.transform;
            }
            // The entry that created the graphic and the entries below it each use up one count.
            // Each one hides its sprite and points graphicsNode at the shared graphic, so later
            // code reaches the merged graphic from any of its rows.
            if (0 < remainingTallSymbolsToSkip)
            {
                remainingTallSymbolsToSkip--;
                symbol.sprite.gameObject.SetActive(false); // Just hide the symbol that is used behind the distributed tall symbol.
                symbol.graphicsNode = reenlargedSymbolGraphics;
                symbol.height = symbolHeight;
                symbol.width = symbolWidth;
            }
            else
            {
                //  Create the tall symbol
                generatedSymbolGameObject = new GameObject("GeneratedSymbolGraphic");
                reenlargedSymbolAnimation = AnimatedSymbolFactory.addAnimatedSymbolToObject(generatedSymbolGameObject, symbolDimension, machineSettings);

                generatedSymbolGameObject.transform.position = symbol.sprite.transform.position;
                generatedSymbolGameObject.transform.parent = gameObject.transform;
            }
            // Every entry, covered or not, is linked to the current animation. Only the entry that
            // owns a newly created object becomes its AnimationGameObject, so covered entries keep
            // that field as the factory set it.
            if (reenlargedSymbolAnimation != null)
            {
                reenlargedSymbolAnimation.setResourceRequestString(machineSettings.MACHINE_TAG);
                symbol.setAnimatedSymbol(reenlargedSymbolAnimation);
                if (generatedSymbolGameObject != null)
                {
                    symbol.animatedSymbol.AnimationGameObject = generatedSymbolGameObject;
                }
            }

            // Covered entries create no object, so there is nothing to tag or track for them.
            if (generatedSymbolGameObject == null)
            {
                continue;
            }

            // Worked example: with 3 result rows, a maxSymbolHeight of 2 and a symbol height of 3,
            // any index up to 8 counts as a result graphic. That graphic goes to
            // resultTallSymbols, and later ones go to reelObjects, which is cleared at the end of
            // every spin.
            bool isTall = i - symbolHeight - maxSymbolHeight <= symbolList.Count;

            if (isTall)
            {
                generatedSymbolGameObject.transform.tag = "tallResultSymbol";
                resultTallSymbols.Add(generatedSymbolGameObject);
            }
            else
            {
                generatedSymbolGameObject.transform.tag = "tallSymbol";
                reelObjects.Add(generatedSymbolGameObject);
            }
        }
    }
    /// <summary> Animates 3DSymbols that sit on top of the "clipping plane"/ResultSymbols </summary>
    public void place3DAnimatedSymbols()
    {
        // Uses the first symbolList.Count strip entries, so stripList must hold at least that
        // many.
        for (int i = 0; i < symbolList.Count; i++)
        {
            Symbol symbol = stripList[i];
            SymbolDimensions symbolDimension = symbol.dimensions;
            //Check if internal animation for symbol
            IAnimatedSymbol reenlargedSymbolAnimation = null;
            GameObject generatedSymbolGameObject = null;
            // Create the 3x3 symbol
            generatedSymbolGameObject = new GameObject("GeneratedSymbolGraphic");
            reenlargedSymbolAnimation = AnimatedSymbolFactory.addAnimatedSymbolToObject(generatedSymbolGameObject, symbolDimension, machineSettings);
            // Passing false keeps the new object's local values, so it sits at the symbol's own
            // origin and moves with the symbol.
            generatedSymbolGameObject.transform.SetParent(symbol.transform, false);
            // Tracked in reelObjects, so removeNonResultReelObjects destroys it with the other
            // spin graphics.
            reelObjects.Add(generatedSymbolGameObject);
            if (reenlargedSymbolAnimation != null)
            {
                reenlargedSymbolAnimation.setResourceRequestString(machineSettings.MACHINE_TAG);
                symbol.setAnimatedSymbol(reenlargedSymbolAnimation);
                symbol.animatedSymbol.AnimationGameObject = generatedSymbolGameObject;
            }
            // Moves the object and all its children to layer 11.
            Tools.SetLayerRecursively(generatedSymbolGameObject, 11);
        }
    }

    /// <summary>
    /// For each symbol under a split animation that is active and has a sprite animation, the
    /// symbol is reset and given its own one-row animated graphic at its sprite position. Inactive
    /// symbols and symbols without animation are left as they are.
    /// </summary>
    private void onAnimatedSymbolSplit(IAnimatedSymbol animatedSymbolCompleted)
    {
        foreach (Symbol underlyingSymbol in animatedSymbolCompleted.underlyingSymbols)
        {
            OddsData.SYMBOLS symbolIdentifier = (OddsData.SYMBOLS)underlyingSymbol.symbolIndex;
            bool symbolHasAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation((OddsData.SYMBOLS)underlyingSymbol.symbolIndex);

            if (!underlyingSymbol.gameObject.activeSelf || !symbolHasAnimation)
            {
                continue; // It is still unused or no animation
            }

            underlyingSymbol.Reset();

            GameObject generatedSymbolGameObject = new GameObject("GeneratedSymbolGraphic");
            // Builds 1x1 dimensions from the enum's name and value, so the factory treats the
            // symbol as a single row.
            SymbolDimensions symbolDimension = new SymbolDimensions(symbolIdentifier.ToString(), 1, 1, symbolIdentifier);
            IAnimatedSymbol reenlargedSymbolAnimation = AnimatedSymbolFactory.addAnimatedSymbolToObject(generatedSymbolGameObject, symbolDimension, machineSettings);
            reenlargedSymbolAnimation.setResourceRequestString(machineSettings.MACHINE_TAG);

            generatedSymbolGameObject.transform.position = underlyingSymbol.sprite.transform.position;
            generatedSymbolGameObject.transform.parent = this.gameObject.transform;

            if (reenlargedSymbolAnimation != null)
            {
                underlyingSymbol.setAnimatedSymbol(reenlargedSymbolAnimation);
            }
            // Tagged as a plain tall symbol and added to reelObjects, so the end-of-spin cleanup
            // destroys it.
            generatedSymbolGameObject.transform.tag = "tallSymbol";
            reelObjects.Add(generatedSymbolGameObject);
        }
    }

    /// <summary>
    /// Keeps a tall result graphic unless its y plus the reel height is below zero. With a spacing
    /// of 2 and 3 rows, a graphic at y -7 gives -1 and is destroyed, while one at -5 gives 1 and is
    /// kept.
    /// </summary>
    public void removeResultTallSymbol()
    {
        List<GameObject> tempArray = new List<GameObject>();

        foreach (GameObject symbol in resultTallSymbols)
        {
            if (symbol.transform.position.y + (yDistanceBetweenSymbols * symbolList.Count) < 0)
            {
                Destroy(symbol);
            }
            else
            {
                tempArray.Add(symbol);
            }
        }

        // The list is rebuilt rather than edited while it is being enumerated.
        resultTallSymbols = tempArray;
    }

    /// <summary>
    /// Every object is destroyed before the list is cleared. The loop uses the list itself, so
    /// removing entries during the loop would break the enumeration.
    /// </summary>
    public void removeNonResultReelObjects()
    {
        foreach (GameObject reelObject in reelObjects)
        {
            Destroy(reelObject);
        }
        reelObjects.Clear();
    }

    /// <summary> Clean it up in case of late symbol removal </summary>
    public void onSpinStart()
    {
        destroyReelObjectsToDestroyOnSpinStart();
    }

    /// <summary>
    /// The list is emptied after destruction so the same objects are not destroyed again on the
    /// next spin.
    /// </summary>
    private void destroyReelObjectsToDestroyOnSpinStart()
    {
        foreach (GameObject resultTallSymbol in m_ReelObjectsToDestroyOnSpinStart)
        {
            Destroy(resultTallSymbol);
        }
        m_ReelObjectsToDestroyOnSpinStart.Clear();
    }

    /// <summary> Remove all symbols </summary>
    public void resetStrip()
    {
        // The parameterless overload returns only active objects, and it includes the reel's own
        // transform.
        Transform[] allChildren = GetComponentsInChildren<Transform>();

        foreach (Transform child in allChildren)
        {
            Transform temporaryChild = child;
            // Children that are symbols above the strip are kept so they carry over to the next
            // spin.
            Symbol symbol = symbolsAboveStrip.Find(delegate (Symbol symbolToCompare)
            {
                return symbolToCompare.gameObject.transform == temporaryChild;
            });

            if (symbol != null)
            {
                continue; // Avoid removing a symbol that should stay between spins
            }

            // Tags that begin with "tall" mark generated tall graphics. Those are skipped here and
            // cleaned up by their own lists.
            bool gameObjectIsTallSymbol = child.tag != null && child.tag.Substring(0, 4) == "tall";

            if (!gameObjectIsTallSymbol)
            {
                // Only remove symbols
                Symbol s = (Symbol)child.gameObject.GetComponent(typeof(Symbol));

                // Only children that carry a Symbol component go back to the pool, and result rows
                // tagged "resultSymbol" are never returned.
                if (s != null && s.tag != "resultSymbol")
                {
                    symbolsPool.DestroySymbol(child.gameObject);
                }
            }
        }

        // After clearing the strip, the reel returns to its Awake position and the per-spin
        // graphics are destroyed.
        stripList.Clear();

        transform.position = originalPosition;
        removeNonResultReelObjects();
    }

    /// <summary>
    /// Returns to the pool each non-result symbol whose transformed point falls below y 0, or whose
    /// position is higher than the first result row.
    /// </summary>
    public void removeSymbolsBelowFinal()
    {
        Transform[] allChildren = GetComponentsInChildren<Transform>();

        foreach (Transform child in allChildren)
        {
            Symbol s = (Symbol)child.gameObject.GetComponent(typeof(Symbol));

            if (s != null && s.tag != "resultSymbol")
            {
                if (child.TransformPoint(child.position).y < 0 || child.position.y > symbolList[0].transform.position.y)
                {
                    symbolsPool.DestroySymbol(child.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Passes the one based reelNumber, while modifyReelBeforeAnimation passes a zero based index.
    /// </summary>
    public void onReelMovementStop()
    {
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            sideExperience.OnReelMovementStop(this.reelNumber);
        }
    }

    void Update()
    {

    }

    /// <summary> Load all available grand/progressive symbols </summary>
    private void loadSymbolsSpecialPrefabs()
    {
        foreach (SymbolGeneratedGraphicPrefabNames symbolGeneratedGraphicPrefab in this.machineSettings.data.symbolGeneratedGraphicPrefabDefinitions.symbolsList)
        {
            if (0 < symbolGeneratedGraphicPrefab.GeneratedSymbolPrefabGraphicNames.Count)
            {
                GameObject symbolGameObjectPrefab = ResourceManager.sharedManager.LoadPrefab(symbolGeneratedGraphicPrefab.GeneratedSymbolPrefabGraphicNames[0], machineSettings.MACHINE_TAG);
                generatedSymbolPrefabGraphicGameObjectDictionary.Add(symbolGeneratedGraphicPrefab.itemIdentifier, symbolGameObjectPrefab);
            }
        }
    }

    /// <summary>
    /// All side experiences must agree. The first one that returns false decides, and with no side
    /// experiences the reel always animates.
    /// </summary>
    public bool shouldAnimateReel(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
    {
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            if (!sideExperience.shouldAnimateReel(previousSpinResult, currentSpinResult, reelIndex))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Every side experience gets the zero based reel index along with both spin results.
    /// </summary>
    public void modifyReelBeforeAnimation(ISpinResult previousSpinResult, ISpinResult currentSpinResult)
    {
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            sideExperience.modifyReelBeforeAnimation(reelNumber - 1, previousSpinResult, currentSpinResult);
        }
    }

    /// <summary>
    /// Forwards the settings passed in by the caller, not the stored field, to every side
    /// experience in list order.
    /// </summary>
    public void setCascadeSymbolWithSideExperiences(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
    {
        foreach (ISideExperienceOnReel sideExperience in onReelSideExperiences)
        {
            sideExperience.setCascadeSymbol(animationSymbol, resultSymbolData, symbolSpriteNames, machineSettings);
        }
    }
}
