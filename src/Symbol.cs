/*
 * Represents one reel cell: it shows a sprite from a collection, records the symbol's dimensions
 * and sprite name, and forwards animation requests to an attached animated symbol. Static helpers
 * pick random symbols by weighted odds or by size limits. Reset restores a one-by-one, visible,
 * animatable state, and Awake runs it before caching the collection that setSymbol draws from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

//Symbol class handles changing of symbols and their appereance
public class Symbol : MonoBehaviour
{
    //Private variables
    private int symbolSpriteIndex;
    private tk2dSpriteCollectionData m_tk2dSpriteCollection;

    private tk2dSpriteCollectionData m_sharedTk2dSpriteCollection;
    private bool m_shouldAnimate = true;

    //Public variables
    public tk2dSprite sprite;
    [HideInInspector]
    public tk2dSprite graphicsNode;
    public int height;
    public int width;

    [HideInInspector]
    public float symbol1x1Width;
    [HideInInspector]
    public float symbol1x1Height;


    //Properties

    //Property for setting symbols shouldAnimate flag
    public bool shouldAnimate
    {
        set { m_shouldAnimate = value; }
        get { return m_shouldAnimate; }
    }

    //Symbol Sprite Name
    public string spriteName { get; private set; }

    //Keeping an animated symbol object specific to this symbol
    public IAnimatedSymbol animatedSymbol { get; private set; }

    //Property for the symbol identifier
    public int symbolIndex { get; private set; }

    public SymbolDimensions dimensions { get; private set; }

    //Public methods

    void Awake()
    {
        Reset();
        // setSymbol uses this cached collection, while GrayOutSprite uses whatever collection the
        // sprite holds at that time.
        m_tk2dSpriteCollection = sprite.Collection;
    }

    void Start()
    {
    }

    //Reset the symbol
    public void Reset()
    {
        height = 1;
        width = 1;
        // Base one-cell size from the untrimmed bounds; getGraphicsNodeBounds multiplies it by the
        // dimensions.
        symbol1x1Width = sprite.GetUntrimmedBounds().size.x;
        symbol1x1Height = sprite.GetUntrimmedBounds().size.y;
        graphicsNode = sprite;
        // Drops any animated symbol from earlier use, so one must be set again after Reset.
        animatedSymbol = null;
        sprite.gameObject.SetActive(true);
        gameObject.SetActive(true);
        m_shouldAnimate = true;
    }

    void Update()
    {
    }

    public string GetGraphicsNodeSpriteName()
    {
        return graphicsNode.GetCurrentSpriteDef().name;
    }

    public static SymbolDimensions getRandomSymbolWithMaxHeight(int reelNumber, int maxHeight,
                                                                List<SymbolDimensions>
                                                                    symbolDimensionsForGeneration)
    {
        //create a new list for manipulating
        List<SymbolDimensions> symbolDimensions = new List<SymbolDimensions>();
        //Add the new list by copy of all items in the other list
        foreach (SymbolDimensions dim in symbolDimensionsForGeneration)
        {
            // Copying keeps the caller's list intact when the filters below remove entries.
            symbolDimensions.Add(dim);
        }

        // Stacks stay even when taller than maxHeight; the height filter removes only non-stack
        // symbols.
        symbolDimensions.RemoveAll(x => maxHeight < x.height && !x.isStack);
        symbolDimensions.RemoveAll(x =>
            {
                bool hasReelLimitation = x.isLimitedToSpecificReels;
                bool reelIsInTheList = x.specificReelsList.Contains(reelNumber);
                // Removes symbols limited to other reels.
                return (hasReelLimitation && !reelIsInTheList);
            }
            );

        //Get total of all odds
        int totalOdds = 0;
        foreach (SymbolDimensions dim in symbolDimensions)
        {
            totalOdds += dim.odds;
        }

        // Unity's integer Range excludes the upper bound, so randomOdd falls in 0 to totalOdds -
        // 1. With odds 3, 1, 6 and randomOdd 4, the running sum reaches 3, then 4, then 10, and
        // the third entry is returned.
        int randomOdd = UnityEngine.Random.Range(0, totalOdds);
        int temp = 0;
        for (int j = 0; j < symbolDimensions.Count; j++)
        {
            temp += symbolDimensions[j].odds;
            if (randomOdd < temp)
            {
                return symbolDimensions[j];
            }
        }
        // Reached when no entry survives or all odds are zero, since Range(0, 0) gives 0 and no
        // sum exceeds it.
        return null;
    }

    public static int getRandomSymbolWithMaxSize(bool hasJackpot, MachineType machineType, int maxSize,
                                                 List<int> symbolOdds, HeightConfiguration heightConfiguration)
    {
        int symbolIndex = 0;
        // A non-empty odds list picks an index by weight, using the same running-sum walk;
        // otherwise indexes are drawn uniformly and redrawn until their size fits maxSize.
        if (symbolOdds != null && symbolOdds.Count > 0)
        {
            //Get total of all odds
            int totalOdds = 0;
            for (int i = 0; i < symbolOdds.Count; i++)
            {
                totalOdds += symbolOdds[i];
            }

            int randomOdd = UnityEngine.Random.Range(0, totalOdds);
            int temp = 0;
            for (int i = 0; i < symbolOdds.Count; i++)
            {
                temp += symbolOdds[i];
                if (randomOdd < temp)
                {
                    symbolIndex = i;
                    break;
                }
            }
        }
        else
        {
            int[] sizesInArray = heightConfiguration.getSizesInArray();
            do
            {
                if (hasJackpot)
                {
                    // The upper bound is exclusive: 0 to 10 with a jackpot, 0 to 9 without;
                    // classic machines replace either draw with 0 to 3.
                    symbolIndex = UnityEngine.Random.Range(0, 11);
                }
                else
                {
                    symbolIndex = UnityEngine.Random.Range(0, 10);
                }
                if (machineType == MachineType.CLASSIC)
                    symbolIndex = UnityEngine.Random.Range(0, 4);
            }
            while (maxSize < sizesInArray[symbolIndex]);
        }
        return symbolIndex;
    }

    public Vector3 getGraphicsNodePosition()
    {
        return graphicsNode.transform.position;
    }

    //Return the bounds of the current graphics node on stage
    public Vector3 getGraphicsNodeBounds()
    {
        if (!dimensions.isStack)
        {
            // For example, a one-cell size of 100 by 80 with dimensions 2 by 3 gives 200 by 240.
            return new Vector3(symbol1x1Width * dimensions.width, symbol1x1Height * dimensions.height);
        }
        //In case of stack we always return the 1x1 values for width and height
        return new Vector3(symbol1x1Width, symbol1x1Height);
    }

    public Vector3 getSymbolPosition()
    {
        return sprite.transform.position;
    }

    public Vector3 getSymbolBounds()
    {
        return new Vector3(symbol1x1Width, symbol1x1Height);
    }

    public IEnumerator getAnimationForEvent(SymbolAnimationEvents symbolEvent, int reelNumber,
                                            bool soundShouldPlay = true)
    {
        // Returns null when no animated symbol is attached or animation is turned off, so callers
        // must check before starting it.
        if (animatedSymbol != null && m_shouldAnimate)
            return animatedSymbol.getAnimationForEvent(symbolEvent, reelNumber, soundShouldPlay);
        return null;
    }

    public void setAnimatedSymbol(IAnimatedSymbol animatedSymbol)
    {
        // Null is ignored and any previous animated symbol stays; otherwise this symbol registers
        // itself with the animated one.
        if (animatedSymbol != null)
        {
            this.animatedSymbol = animatedSymbol;
            animatedSymbol.addUnderlyingSymbol(this);
        }
    }

    public void setSymbol(SymbolDimensions dimension)
    {
        dimensions = dimension;
    }

    public void setSymbol(int symbolIndex, List<string> symbolSpriteNames,
                          HeightConfiguration heightConfiguration)
    {
        this.symbolIndex = symbolIndex;
        int spriteIndex = Random.Range(0, symbolSpriteNames.Count);
        string symbolName = symbolSpriteNames[spriteIndex];
        // Dimensions are looked up by the enum name of the symbol index.
        dimensions = heightConfiguration.getSymbolDimensionByItemId(((OddsData.SYMBOLS) symbolIndex).ToString());
        // Mystery boxes get their sprite through the height configuration instead of the cached
        // collection.
        if (heightConfiguration.hasMysteryBox && symbolIndex == (int) OddsData.SYMBOLS.MYSTERY_BOX)
        {
            heightConfiguration.setMysteryBoxSprite(sprite, symbolName);
        }
        else
            sprite.SetSprite(m_tk2dSpriteCollection, symbolName);
        spriteName = symbolName;
    }

    public void GrayOutSprite()
    {
        // The suffix check stops repeated calls from stacking suffixes: cherry becomes
        // cherry_grayout once, and a second call does nothing.
        if (!spriteName.EndsWith("_grayout"))
        {
            string grayoutSpriteName = spriteName + "_grayout";
            if (sprite.Collection.spriteExists(grayoutSpriteName))
            {
                spriteName = grayoutSpriteName;
                sprite.SetSprite(spriteName);
            }
            else
            {
                // When the gray variant is missing, the name and sprite stay unchanged and only an
                // error is logged.
                LogManager.sharedManager.LogError(spriteName + "_grayout doesn't exists in collection");
            }
        }
    }
}
