/*
 * Owns the machine's reels and builds the symbol strips they spin through. Construct must run
 * first: it reads settings, registers optional side-experience hooks, sizes one shared
 * SymbolsPool, gives it to every Reel under the root object and sorts the reels by reelNumber. For
 * a spin, loadSpin stores the result, then populateAllStrips asks each reel for its added-symbol
 * count, scatter-buildup extension included. populateStrip turns that count into a stripList of
 * generated, copied and reused symbols, with populateLogicStrip choosing their dimensions.
 * showSymbols places result symbols directly without building a strip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelSystem : MonoBehaviour
    {
        private MachineTableDimensions machineDimensions;
        private MachineType machineType;
        public List<Reel> reelsList = new List<Reel>();
        /// <summary>
        /// Hooks run in the order they were added in Construct, both when dimensions are chosen and
        /// after each strip is assembled.
        /// </summary>
        private List<ISideExperienceReelSystem> reelSystemSideExperiences = new List<ISideExperienceReelSystem>();
        private bool hasJackpot;
        private string resourceRequestTag;
        private SymbolsPool symbolsPool;
        private List<int> symbolOdds;
        /// <summary>
        /// Set only by loadSpin and read by the scatter-buildup count, so a spin must be loaded
        /// before strips are populated when buildup is on.
        /// </summary>
        private ISpinResult spinResult;
        /// <summary>
        /// Set by both showSymbols and loadSpin; whichever ran last supplies the results for
        /// populateStrip.
        /// </summary>
        private SymbolsArray symbolsToLoad;
        private MachineSettings machineSettings;
        HeightConfiguration heightConfiguration;
        /// <summary>
        /// Counts every Reel found under the root, which can differ from the configured column
        /// count that the loops in Construct and showSymbols use.
        /// </summary>
        public int numberOfReels
        {
            get { return reelsList.Count; }
        }

        public static readonly int symbolsGeneratedPerFrame = 1;
        
        /// <summary>
        /// Both sizes come from the first reel in sorted order, and reading either throws before
        /// Construct has filled the list.
        /// </summary>
        public float symbolWidth
        {
            get { return reelsList[0].getSymbolWidth(); }
        }

        /// <summary>
        /// A population override replaces the whole count, buildup extension included; otherwise it
        /// is the reel's own count plus getScatterSymbolAdditionBuildupAdditionForReel.
        /// </summary>
        public int getPopulatedSymbolsForReel(int reelNumber)
        {
            if (machineSettings.SpecialEffects.reelPopulationOverrideValues.hasPopulationOverride)
            {
                return machineSettings.SpecialEffects.reelPopulationOverrideValues.reelsNumberOfSymbols[reelNumber];
            }

            int numberOfPopulatedSymbols = reelsList[reelNumber].getNumberOfPopulatedSymbols()
                                           + getScatterSymbolAdditionBuildupAdditionForReel(reelNumber);
            return numberOfPopulatedSymbols;
        }

        public float symbolHeight
        {
            get { return reelsList[0].getSymbolHeight(); }
        }

        public int getNumOfSymbolsInReel(int reelIndex)
        {
            return reelsList[reelIndex].symbolList.Count;
        }

  
        
        /// <summary>
        /// Settings are read first because the side-experience constructors receive this partly
        /// set-up system; the pool must exist before the reels are given it.
        /// </summary>
        public virtual void Construct(MachineSettings machineSettings)
        {
            heightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
            machineType = machineSettings.MACHINE_TYPE;
            resourceRequestTag = machineSettings.MACHINE_TAG;
            machineDimensions = machineSettings.GetMachineTableDimensions();
            hasJackpot = machineSettings.JACKPOT_CONFIGURATION.hasJackpot;
            symbolOdds = machineSettings.SYMBOL_ODDS_LIST;
            // Overwrites the field's initial 12, so that value only matters if Construct never
            // runs.
            scatterBuildupSymbolStartAddition = machineSettings.data.scatterAnticipationLength;
            this.machineSettings = machineSettings;
            // Each enabled option adds one hook, in this fixed order.
            if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience)
            {
                reelSystemSideExperiences.Add(new SymbolOddsScatterChangeReelSystem(machineSettings.MACHINE_TAG, machineSettings, this));
            }
            if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience)
            {
                reelSystemSideExperiences.Add(new OnReelsWildReelSystem(machineSettings.MACHINE_TAG, machineSettings, this));
            }

            if (machineSettings.data.sideExperiencesConfiguration.hasOddsTableCangeForFreeSpinsExperience)
            {
                reelSystemSideExperiences.Add(new OddsTableChangeForFreeSpinsReelSystem(machineSettings));
            }
            if (machineSettings.data.sideExperiencesConfiguration.symbolPopulationOddsSideExperienceConfiguration.hasSymbolPopulationOddsSideExperience)
            {
                reelSystemSideExperiences.Add(new SymbolPopulationOddsReelSystem());
            }
            if (machineSettings.data.sideExperiencesConfiguration.mirrorReelsConfiguration.hasMirrorReelsExperience)
            {
                reelSystemSideExperiences.Add(new MirrorReelsReelSystemSideExperience());
            }

            // Searches the whole hierarchy under the top object, so reels come back in hierarchy
            // order, not reelNumber order.
            Reel[] reelArray = transform.root.GetComponentsInChildren<Reel>();
            // Calculate space needed in symbolpool based on number of reels/symbols
            int NrOfSymbolsNeeded = 0;
            // Pool size is the sum over columns of rows plus populated symbols. Example: 5
            // columns, 3 rows and 20 populated symbols each gives 5 × 23 = 115. The array must
            // hold at least numOfColumns reels.
            for (int i = 0; i < machineDimensions.numOfColumns; i++)
            {
                int numberOfPopulatedSymbols = reelArray[i].getNumberOfPopulatedSymbols();
                NrOfSymbolsNeeded += (machineDimensions.numOfRows + numberOfPopulatedSymbols);
            }

            // The pool is added as a component on this object and sized before any reel receives
            // it.
            symbolsPool = gameObject.AddComponent<SymbolsPool>();
            symbolsPool.Construct(resourceRequestTag, NrOfSymbolsNeeded);

            for (int i = 0; i < reelArray.Length; i++)
            {
                reelsList.Add(reelArray[i]);
                reelArray[i].setSymbolsPool(symbolsPool);
                reelArray[i].setMachineSettings(machineSettings);
            }

            machineDimensions = machineSettings.GetMachineTableDimensions();

            //Sort them according to reel number.
            reelsList.Sort(delegate(Reel firstValue, Reel secondValue)
            {
                // Subtraction gives an ascending sort by reelNumber, so reelsList[i] and the
                // column index agree when reel numbers run 0, 1, 2 and so on.
                return firstValue.reelNumber - secondValue.reelNumber;
            });
        }

        #region MainReelSystemFuctions

        public void showSymbols(SymbolsArray symbolsToShow)
        {
            symbolsToLoad = symbolsToShow;

            for (int reelIndex = 0; reelIndex < machineDimensions.numOfColumns; reelIndex++)
            {
                Reel currentReel = reelsList[reelIndex];
                Reel previousReel = null;
                // Like populateStrip, every reel from reel 1 on gets the reel to its left.
                if (0 < reelIndex)
                {
                    previousReel = reelsList[reelIndex - 1];
                }

                // Results load before setTallOnStart, and each reel after the first is given its
                // left neighbour.
                currentReel.loadResultSymbols(symbolsToLoad.resultSymbols[reelIndex], previousReel);
                currentReel.setTallOnStart(previousReel);
            }

            // Oversized symbols are moved toward negative z by the configured distance.
            if (machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
            {
                foreach (Reel reel in reelsList)
                {
                    foreach (Symbol symbol in reel.symbolList)
                    {
                        foreach (OddsData.SYMBOLS currSymbolOverSized in machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsIdentifiers)
                        {
                            if (symbol.dimensions.IsOfType(currSymbolOverSized))
                            {
                                symbol.transform.position += new Vector3(0f, 0f, -machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopDistance);
                                // Stops at the first matching identifier, so a symbol that matches
                                // several identifiers moves only once.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the result; the reels are not changed until strips are populated.
        /// </summary>
        public void loadSpin(ISpinResult spinResult)
        {
            symbolsToLoad = spinResult.resultSet.actualSymbolsArray;
            this.spinResult = spinResult;
        }

        #endregion

        #region SymbolPoolFunctions

        public Symbol InstantiateSymbol(string resourceRequestTag)
        {
            return symbolsPool.InstantiateSymbol(resourceRequestTag);
        }

        public void DestroySymbol(GameObject symbolObject)
        {
            symbolsPool.DestroySymbol(symbolObject);
        }

        #endregion

        #region StripPopulationFunctions

        /// <summary>
        /// -1 means no buildup start has been found. populateAllStrips and
        /// resetScatterBuildupStartingReel clear it, and only the buildup count below sets it.
        /// </summary>
        private int scatterBuildupStartingReel = -1;
        public int getScatterBuildupStartingReel()
        {
            return scatterBuildupStartingReel;
        }
        private int scatterBuildupSymbolStartAddition = 12;

        /// <summary>
        /// Adds up buildUpSymbolPerReel over the reels left of reelIndex and stops at the first
        /// reel where the sum reaches the threshold. If that start is reel 1 or later, reels in the
        /// show list get (reelIndex − start) × the per-reel addition. Other reels get the same
        /// formula using the list's last reel. Example: threshold 2, counts {1,1,…}, addition 12
        /// and list {2,3}: the start is 1, reel 3 gets 24 and sets the starting reel to 2, and reel
        /// 4 also gets (3 − 1) × 12 = 24.
        /// </summary>
        private int getScatterSymbolAdditionBuildupAdditionForReel(int reelIndex)
        {
            if (!machineSettings.HAS_SCATTER_BUILD_UP)
            {
                return 0;
            }
            if (reelIndex == 0 || reelIndex == 1) // buildup should never be on these reels
            {
                return 0;
            }

            //find the first reel at which the scatter count reaches the buildup threshold.
            int reelStartIndex = -1;
            int totalValue = 0;
            // Only reels before reelIndex are summed, so a threshold reached on reelIndex itself
            // adds nothing to that reel.
            for (int i = 0; i < reelIndex; i++)
            {
                totalValue += spinResult.buildUpSymbolPerReel[i];
                if (reelStartIndex == -1)
                {
                    if (totalValue >= machineSettings.data.scatterBuildupConfiguration.scattersNeededForBuildup)
                    {
                        reelStartIndex = i;
                        break;
                    }
                }
            }
            // Covers both no start found (-1) and a start on reel 0.
            if (reelStartIndex < 1)
            {
                return 0;
            }
        
            int numOfAddedSymbols = 0;
            List<int> reelsToShowScatterOn = machineSettings.data.scatterBuildupConfiguration.reelsToShowScatterBuildupOn;

            if (reelsToShowScatterOn.Contains(reelIndex))
            {
                scatterBuildupStartingReel = reelStartIndex + 1;
                numOfAddedSymbols = (reelIndex - reelStartIndex) * scatterBuildupSymbolStartAddition;
            }
            else
            {
                // An empty show list throws ArgumentOutOfRangeException here.
                int lastReelIndex = reelsToShowScatterOn[reelsToShowScatterOn.Count - 1];
                numOfAddedSymbols = (lastReelIndex - reelStartIndex) * scatterBuildupSymbolStartAddition;
                return numOfAddedSymbols;
            }
            return numOfAddedSymbols;
        }

        /// <summary>
        /// Reels are filled in ascending index, each using its left neighbour, and the buildup
        /// start is cleared first so an earlier spin's value cannot carry over.
        /// </summary>
        public virtual void populateAllStrips()
        {
            scatterBuildupStartingReel = -1;
            for (int i = 0; i < reelsList.Count; i++)
            {
                populateStrip(i, getPopulatedSymbolsForReel(i));
            }
        }

        public void resetScatterBuildupStartingReel()
        {
            scatterBuildupStartingReel = -1;
        }

        /// <summary>
        /// A count of zero only loads the results. Otherwise stripList is built in this order:
        /// upper generated symbols, the current result symbols, generated filler symbols,
        /// previousSymbolsAboveResult, and fresh copies of the result symbols. Side experiences may
        /// then change the list, and the original symbols are lifted above the filler.
        /// </summary>
        public virtual void populateStrip(int stripIndex, int numOfAddedSymbols)
        {
            Reel currentReel = reelsList[stripIndex];
            Reel previousReel = null;
            if (0 < stripIndex)
            {
                previousReel = reelsList[stripIndex - 1];
            }

            int numOfSymbolsInReel = getNumOfSymbolsInReel(stripIndex);

            ResultSymbolData[] results = symbolsToLoad.resultSymbols[stripIndex];

            // Find bottom position
            Vector3 positionToAdd = currentReel.positionToAdd;
            float upperSymbolHeight = currentReel.getSymbolHeight();

            if (numOfAddedSymbols != 0)
            {
                // One less than the tallest symbol height, floored at 1. Example: a tallest height
                // of 3 gives 2 upper symbols, and a tallest height of 1 still gives 1.
                int maximumUpperSymbolsHeight = heightConfiguration.getMaxSymbolHeight() - 1;
                if (maximumUpperSymbolsHeight < 1)
                {
                    maximumUpperSymbolsHeight = 1;
                }

                Symbol collectedSymbol = null;
                GameObject symbolGameObject = null;
                SymbolDimensions symbolDimension = null;
                List<string> symbolSpriteList = null;
                // Filler count is what remains after the reused symbols. Example: 20 added, 3
                // result symbols and 2 previous symbols above the result give 15 generated
                // fillers.
                int numOfAddedSymbolsTop = numOfAddedSymbols - currentReel.symbolList.Count
                                           - currentReel.previousSymbolsAboveResult.Count;

                // The filler count is passed as populateLogicStrip's numOfAddedSymbolsBottom and
                // the upper count as its numOfAddedSymbolsTop, so upper symbols read the first
                // indexes and fillers read the indexes after the results.
                SymbolDimensions[] dimensions =
                    populateLogicStrip(stripIndex, numOfAddedSymbolsTop, maximumUpperSymbolsHeight, results);

                for (int i = 0; i < maximumUpperSymbolsHeight; i++)
                {
                    collectedSymbol = symbolsPool.InstantiateSymbol(resourceRequestTag);
                    symbolGameObject = collectedSymbol.gameObject;
                    // Upper symbols sit above everything else. Example: 20 added, 3 in the reel
                    // and 2 upper symbols put i = 0 at row 24 and i = 1 at row 23, counting rows
                    // from positionToAdd.
                    int symbolsIndex = numOfAddedSymbols + numOfSymbolsInReel + maximumUpperSymbolsHeight - i - 1;
                    symbolGameObject.transform.position = new Vector3(positionToAdd.x,
                        positionToAdd.y + upperSymbolHeight * symbolsIndex, positionToAdd.z);
                    symbolGameObject.transform.parent = currentReel.transform;

                    symbolDimension = dimensions[i];
                    symbolSpriteList =
                        machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(
                            (OddsData.SYMBOLS) symbolDimension.symbolIdentifier,
                            symbolDimension.itemIdentifier);
                    collectedSymbol.setSymbol((int) symbolDimension.symbolIdentifier, symbolSpriteList,
                        machineSettings.HEIGHT_CONFIGURATION);
                    // Each symbol gets two setSymbol calls: first with its identifier, sprite
                    // names and height configuration, then with its full dimensions.
                    collectedSymbol.setSymbol(symbolDimension);

                    // Upper symbols are also recorded in symbolsAboveStrip.
                    currentReel.symbolsAboveStrip.Add(collectedSymbol);
                    currentReel.stripList.Add(collectedSymbol);
                }

                for (int i = 0; i < currentReel.symbolList.Count; i++)
                {
                    currentReel.stripList.Add(currentReel.symbolList[i]);
                }

                for (int i = 0; i < numOfAddedSymbolsTop; i++)
                {
                    collectedSymbol = symbolsPool.InstantiateSymbol(resourceRequestTag);
                    symbolGameObject = collectedSymbol.gameObject;
                    // Fillers go downward from just below the lifted originals. With 20 added,
                    // rows 19 down to 5 hold the 15 fillers.
                    int symbolIndex = numOfAddedSymbols - i - 1;
                    symbolGameObject.transform.position = new Vector3(positionToAdd.x,
                        positionToAdd.y + upperSymbolHeight * symbolIndex, positionToAdd.z);
                    symbolGameObject.transform.parent = currentReel.transform;

                    // Skips the upper region and the result region of the dimension array.
                    int dimensionsIndex = maximumUpperSymbolsHeight + currentReel.symbolList.Count + i;
                    symbolDimension = dimensions[dimensionsIndex];
                    symbolSpriteList =
                        machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(
                            (OddsData.SYMBOLS) symbolDimension.symbolIdentifier,
                            symbolDimension.itemIdentifier);
                    collectedSymbol.setSymbol((int) symbolDimension.symbolIdentifier, symbolSpriteList,
                        machineSettings.HEIGHT_CONFIGURATION);
                    collectedSymbol.setSymbol(symbolDimension);

                    currentReel.stripList.Add(collectedSymbol);
                }

                for (int i = 0; i < currentReel.previousSymbolsAboveResult.Count; i++)
                {
                    currentReel.stripList.Add(currentReel.previousSymbolsAboveResult[i]);
                }

                for (int i = 0; i < currentReel.symbolList.Count; i++)
                {
                    // Copies keep the original's z and sprite and sit in rows 0 up to count − 1,
                    // the rows the originals occupied.
                    collectedSymbol = symbolsPool.InstantiateSymbol(resourceRequestTag);
                    symbolGameObject = collectedSymbol.gameObject;
                    int symbolIndex = currentReel.symbolList.Count - i - 1;
                    symbolGameObject.transform.position =
                        new Vector3(positionToAdd.x, positionToAdd.y + upperSymbolHeight * symbolIndex,
                            currentReel.symbolList[i].transform.position.z);
                    symbolGameObject.transform.parent = currentReel.transform;


                    symbolDimension = currentReel.symbolList[i].dimensions;
                    List<string> spriteNames = new List<string>()
                        {currentReel.symbolList[i].spriteName};

                    collectedSymbol.setSymbol((int) symbolDimension.symbolIdentifier, spriteNames,
                        machineSettings.HEIGHT_CONFIGURATION);
                    collectedSymbol.setSymbol(symbolDimension);

                    // The copy is given the original's animated symbol and its animation object,
                    // so both symbols refer to the same animation object.
                    if (currentReel.symbolList[i].animatedSymbol != null)
                    {
                        collectedSymbol.setAnimatedSymbol(currentReel.symbolList[i].animatedSymbol);

                        GameObject oldAnimationGameObject =
                            currentReel.symbolList[i].animatedSymbol.AnimationGameObject;
                        collectedSymbol.animatedSymbol.AnimationGameObject = oldAnimationGameObject;
                    }

                    currentReel.stripList.Add(collectedSymbol);
                }
                // Each hook sees the complete stripList before the originals are moved.
                foreach (ISideExperienceReelSystem sideExperience in reelSystemSideExperiences)
                {
                    sideExperience.ModifyPopulationBeforeResultPopulation(stripIndex, currentReel.stripList,
                        machineSettings);
                }
                // Lifts the original result symbols by the added count. Example: 20 added rows
                // move them to rows 20 to 22, just below the upper symbols.
                for (int i = 0; i < numOfSymbolsInReel; i++)
                {
                    Symbol moveSymbol = currentReel.symbolList[i];
                    moveSymbol.gameObject.transform.position += new Vector3(0f, upperSymbolHeight * numOfAddedSymbols,
                        0f);
                }
            }

            // Runs on both paths, so the reel always ends holding this spin's results.
            currentReel.loadResultSymbols(results, previousReel);
        }

        /// <summary>
        /// Returns one dimension per slot, indexed as [numOfAddedSymbolsTop
        /// slots][results][numOfAddedSymbolsBottom slots]. The two extension passes run before the
        /// random passes, so random symbols only go into slots still left after each tall result
        /// has been completed.
        /// </summary>
        public SymbolDimensions[] populateLogicStrip(int stripIndex, int numOfAddedSymbolsBottom,
            int numOfAddedSymbolsTop,
            ResultSymbolData[] results)
        {
            List<SymbolDimensions> symbolDimensionsList = new List<SymbolDimensions>();

            // The pick pool is rebuilt on every call from the configuration's full list, and side
            // experiences may change it before it is used. Result slots below come from
            // heightConfiguration, not from this pool.
            foreach (var dimension in heightConfiguration.getFullSymbolDimensionList().Values)
            {
                var newSymbolDimensions = new SymbolDimensions(dimension);
                symbolDimensionsList.Add(newSymbolDimensions);
            }

            foreach (ISideExperienceReelSystem sideExperience in reelSystemSideExperiences)
            {
                sideExperience.ModifySymbolDimensionsBeforeGeneration(symbolDimensionsList, results);
            }

            int numberOfResultSymbolsOnReel = getNumOfSymbolsInReel(stripIndex);
            int numOfArrayLength = numberOfResultSymbolsOnReel + numOfAddedSymbolsBottom + numOfAddedSymbolsTop;
            SymbolDimensions[] dimensions = new SymbolDimensions[numOfArrayLength];

            for (int i = 0; i < numberOfResultSymbolsOnReel; i++)
            {
                SymbolDimensions symbolDimensions =
                    heightConfiguration.getSymbolDimensionByItemId(results[i].itemIdentifier);
                int index = numOfAddedSymbolsTop + i;
                dimensions[index] = symbolDimensions;
            }


            // Generate top symbol strip
            int numberOfTopGeneratedSymbols = 0;
            SymbolDimensions previousSymbolDimensionsTop = null;
            int numberOfSymbolsOfTypeLeftTop = 0;
            // Walks forward and extends each result's dimension into empty later slots until its
            // height is used up. Example: results A (height 1) then B (height 3) at indexes 2 and
            // 3 fill indexes 4 and 5 with B, so 2 slots are counted as generated. A repeated
            // identical dimension does not restart the count.
            for (int i = 0; i < numOfArrayLength; i++)
            {
                SymbolDimensions symbolDimension = dimensions[i];
                if (symbolDimension != previousSymbolDimensionsTop && symbolDimension != null)
                {
                    previousSymbolDimensionsTop = symbolDimension;
                    numberOfSymbolsOfTypeLeftTop = previousSymbolDimensionsTop.height;
                }

                if (dimensions[i] == null && 0 < numberOfSymbolsOfTypeLeftTop)
                {
                    dimensions[i] = previousSymbolDimensionsTop;
                    numberOfTopGeneratedSymbols++;
                }

                numberOfSymbolsOfTypeLeftTop--;
            }

            //Generate buttom edge symbol strip
            int numberOfBottomGeneratedSymbols = 0;
            SymbolDimensions previousSymbolDimensionsBottom = null;
            int numberOfSymbolsOfTypeLeftBottom = 0;
            // Starts from results.Length, while the result loop above uses the reel's own symbol
            // count.
            int bottomStartGeneration = numOfAddedSymbolsTop + results.Length - 1;
            // Walks backward from the last result and extends dimensions into empty earlier slots.
            // Unlike the forward pass, an identical dimension restarts its height once the count
            // reaches zero.
            for (int i = bottomStartGeneration; 0 <= i; i--)
            {
                SymbolDimensions symbolDimension = dimensions[i];
                if (symbolDimension != previousSymbolDimensionsBottom || numberOfSymbolsOfTypeLeftBottom == 0)
                {
                    if (symbolDimension != null)
                    {
                        previousSymbolDimensionsBottom = symbolDimension;
                        numberOfSymbolsOfTypeLeftBottom = previousSymbolDimensionsBottom.height;
                    }
                }

                if (dimensions[i] == null && 0 < numberOfSymbolsOfTypeLeftBottom)
                {
                    dimensions[i] = previousSymbolDimensionsBottom;
                    numberOfBottomGeneratedSymbols++;
                }
                else if (dimensions[i] == null && previousSymbolDimensionsBottom != null &&
                         previousSymbolDimensionsBottom.isStack)
                {
                    dimensions[i] = previousSymbolDimensionsBottom;
                    numberOfBottomGeneratedSymbols++;
                }

                numberOfSymbolsOfTypeLeftBottom--;
            }

            //Generate rest of the bottom strip
            int symbolsLeftOfNumberOfAddedSymbolsBottom = numOfAddedSymbolsBottom - numberOfTopGeneratedSymbols;
            int numberOfSymbolsOfTypeLeft = 0;
            SymbolDimensions chosenSymbolDimension = null;
            for (int i = 0; i < symbolsLeftOfNumberOfAddedSymbolsBottom; i++)
            {
                int symbolsIndex = i + numOfAddedSymbolsTop + numberOfResultSymbolsOnReel +
                                   numberOfTopGeneratedSymbols;
                if (numberOfSymbolsOfTypeLeft == 0)
                {
                    // The cap passed for the pick is the number of slots left, floored at 1; the
                    // loop never writes past its count even if the chosen symbol is taller.
                    int maxRandomHeight = symbolsLeftOfNumberOfAddedSymbolsBottom - i;
                    if (maxRandomHeight == 0)
                    {
                        maxRandomHeight = 1;
                    }

                    SymbolDimensions nonExistingSymbol = Symbol.getRandomSymbolWithMaxHeight(stripIndex, maxRandomHeight,
                        symbolDimensionsList);
                    chosenSymbolDimension = nonExistingSymbol;
                    numberOfSymbolsOfTypeLeft = chosenSymbolDimension.height;
                }

                dimensions[symbolsIndex] = chosenSymbolDimension;
                numberOfSymbolsOfTypeLeft--;
            }

            //Generate rest of the top strip
            int numberOfSymbolsLeftToGenerate = numOfAddedSymbolsTop - numberOfBottomGeneratedSymbols;
            numberOfSymbolsOfTypeLeft = 0;
            for (int i = 0; i < numberOfSymbolsLeftToGenerate; i++)
            {
                int symbolIndex = i;
                if (numberOfSymbolsOfTypeLeft == 0)
                {
                    int maxRandomHeight = numberOfSymbolsLeftToGenerate - i;
                    if (maxRandomHeight == 0)
                    {
                        maxRandomHeight = 1;
                    }

                    SymbolDimensions nonExistingSymbol = Symbol.getRandomSymbolWithMaxHeight(stripIndex, maxRandomHeight,
                        symbolDimensionsList);
                    chosenSymbolDimension = nonExistingSymbol;
                    numberOfSymbolsOfTypeLeft = chosenSymbolDimension.height;
                }

                dimensions[symbolIndex] = chosenSymbolDimension;
                numberOfSymbolsOfTypeLeft--;
            }


            return dimensions;
        }


        #endregion

        #region StripGameStateFuctions

        /// <summary>
        /// Calls resetStrip on every reel, including any beyond the configured column count.
        /// </summary>
        public void resetCollection()
        {
            for (int reelIndex = 0; reelIndex < reelsList.Count; reelIndex++)
            {
                reelsList[reelIndex].resetStrip();
            }
        }

        public void removeSymbolsBelowCollection()
        {
        }

        #endregion

        #region SymbolQueryingFunctions

        /// <summary>
        /// x indexes the sorted reel list and y indexes that reel's symbolList; an index out of
        /// range throws.
        /// </summary>
        public Symbol getSymbol(int x, int y)
        {
            return reelsList[x].symbolList[y];
        }

        #endregion

        #region UtilityFunctions

        public void StopAllReels()
        {
            foreach (Reel reel in reelsList)
            {
            }
        }

        public void ResetReelsPosition()
        {
            foreach (Reel reel in reelsList)
            {
                reel.resetPositions();
            }
        }

        /// <summary>
        /// Returns whatever showSymbols or loadSpin stored last, or null before either has run.
        /// </summary>
        public SymbolsArray GetsymbolsToLoad()
        {
            return symbolsToLoad;
        }

        #endregion
    }
}
