/*
 * Animates cascading reels by filling one GoTweenFlow per call with tweens that move symbol
 * transforms down, and calls OnComplete from the flow's completion handler. CascadeAllSymbols
 * drops every symbol of every reel into place, staggered by row and by column.
 * CascadeCollapsingSymbols removes the symbols listed in the next result's cascade side-experience
 * data, lets the symbols above them fall into the gaps, reuses the removed objects as new arrivals
 * from above, and rebuilds each reel's symbolList to match. delayFactor scales the stagger and
 * every tween duration, and resourceRequestTag is passed to every sound and prefab load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class CascadingMatchAnyAnimatorComponent : ICascadingAnimatorComponent
{
    /// <summary>
    /// Seconds that must pass between collapse sounds. The check uses strictly greater, so removals
    /// in the same frame, which share Time.time, produce a single sound.
    /// </summary>
    private const float minBetweenCollapseSounds = 0.1f;
    private const float minBetweenHitSounds = 0.1f;

    private float lastCollapseSoundTime;
    /// <summary>
    /// Default row stagger. CascadeAllSymbols overwrites it from the cascade settings, and
    /// CascadeCollapsingSymbols uses whatever value was stored last.
    /// </summary>
    private float delayStepPerRow = 0.02f;
    private float delayStepPerColumn;
    /// <summary>
    /// Fixed wait before collapse drops start. Unlike the row step it is not multiplied by
    /// delayFactor, so it stays 0.25 seconds even when delayFactor is 0.
    /// </summary>
    private float delayCascadedSymbolsDrop = 0.25f;
    private float lastHitSoundTime;
    private string resourceRequestTag;
    private MachineSettings machineSettings = null;

    /// <summary>
    /// Multiplies stagger delays and tween durations. It stays 0 until setDelayFactor is assigned,
    /// and at 0 every drop in CascadeAllSymbols starts at time 0 with zero duration.
    /// </summary>
    float delayFactor = 0f;


    /// <summary>
    /// Write-only: nothing outside can read the factor back.
    /// </summary>
    public float setDelayFactor
    {
        set
        {
            delayFactor = value;
        }
    }

    public void setResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
    }

    public void CascadeAllSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        // Leaves only each symbol's "symbolSprite" child before the symbols are moved.
        clearLastSpinAnimations(reelSystem);
        // Stored for playCascadeHit, which reads the number of hit sounds from these settings.
        this.machineSettings = machineSettings;

        delayStepPerRow = machineSettings.data.cascadeAnimationSettings.delayPerRow;
        delayStepPerColumn = machineSettings.data.cascadeAnimationSettings.delayPerColumn;

        GoTweenFlow sequenceTween = new GoTweenFlow();

        List<Symbol> symbolsInvolvedInCascade = new List<Symbol>();

        for (int reelIndex=0; reelIndex<reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];
            int count = reel.symbolList.Count;

            for (int i=0; i< count; i++)
            {
                Symbol symbol = reel.symbolList[i];
                var names = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex, symbol.dimensions.itemIdentifier);

                int indexToMoveTo = count - i;

                // Places the symbol count + indexToMoveTo - 1 spacings above positionToAdd; the
                // tween below then lowers it by count spacings. With count 3, i=0 goes from 5 to 2
                // spacings and i=2 goes from 3 to 0, so index 0 finishes highest.
                symbol.transform.position = reel.positionToAdd + new Vector3(0, reel.yDistanceBetweenSymbols * (indexToMoveTo + count - 1), 0);

                float yMovement = -1 * (reel.yDistanceBetweenSymbols * count);
                // Example: with perRow 0.02, perColumn 0.05, reelIndex 2, count 3 and i=0, the
                // start time is 3*0.02 + 2*0.05 = 0.16, then multiplied by delayFactor. Lower
                // indices and later reels land later.
                float delayStepForRow = indexToMoveTo * delayStepPerRow + reelIndex * delayStepPerColumn;

                // this is the animation for the symbols that are still on the reels
                sequenceTween.insert(delayStepForRow * delayFactor, tweenSymbolDownBy(symbol, yMovement, symbol, delegate (Symbol returningSymbol)
                {
                    playCascadeHit();

                    if (onSymbolStopped != null)
                    {
                        onSymbolStopped(returningSymbol);
                    }
                })
                );

                symbolsInvolvedInCascade.Add(symbol);
            }
        }



        // Runs once the last inserted tween finishes. OnComplete and onSymbolStopped may be null
        // and are checked.
        sequenceTween.setOnCompleteHandler((tween) => {

            if (OnComplete != null)
            {
                OnComplete();
            }
        });

        sequenceTween.play();

        sequenceTween.autoRemoveOnComplete = true;
    }

    public void CascadeCollapsingSymbols(ReelSystem reelSystem, MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete)
    {
        this.machineSettings = machineSettings;

        List<Symbol> symbolsInvolvedInCascade = new List<Symbol>();

        // Only CASCADE_MACHINE entries count; each Vector2 is read as (reel, row) for
        // reelSystem.getSymbol. The data comes from nextSpinResult, not from the previous result.
        List<ISideExperienceResultData> seData = nextSpinResult.resultSet.GetSideExperiencesResultData();
        foreach (ISideExperienceResultData sideExpRes in seData)
        {
            if (sideExpRes.type == SideExperienceDataType.CASCADE_MACHINE)
            {
                CascadeSideExperienceData cascadeData = (CascadeSideExperienceData)sideExpRes;

                foreach (Vector2 entry in cascadeData.symbolsToCascade)
                {
                    Symbol symbol = reelSystem.getSymbol((int)entry.x, (int)entry.y);
                    symbolsInvolvedInCascade.Add(symbol);
                }
            }
        }

        GoTweenFlow sequenceTween = new GoTweenFlow();

        // Per reel: how many symbols were removed, and the removed Symbol objects in ascending
        // list order. Both are reused below as the new arrivals.
        int[] addedSymbolsPerReel = new int[reelSystem.reelsList.Count];
        List<Symbol>[] lists = new List<Symbol>[reelSystem.reelsList.Count];
        for(int i = 0; i < lists.Length; i++)
        {
            lists[i] = new List<Symbol>();
        }

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];

            for (int i = 0; i < reel.symbolList.Count; i++)
            {
                Symbol symbol = reel.symbolList[i];

                if (!symbolsInvolvedInCascade.Contains(symbol))
                {
                    int symbolCount = 0;

                    // The current symbol is not removed, so this counts the removed symbols at
                    // higher indices in its reel. That count is how many rows it falls.
                    for (int j = i; j < reel.symbolList.Count; j++)
                    {
                        Symbol symbolToCheck = reel.symbolList[j];

                        if (symbolsInvolvedInCascade.Contains(symbolToCheck))
                        {
                            symbolCount++;
                        }
                    }

                    if (0 < symbolCount)
                    {
                        var names = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex, symbol.dimensions.itemIdentifier);

                        symbol.transform.position = symbol.transform.position;

                        // Example: if two removed symbols lie above it, it moves down 2 *
                        // yDistanceBetweenSymbols.
                        float yMovement = -1 * (symbolCount * reel.yDistanceBetweenSymbols);


                        // Every surviving symbol in a drop starts at the same time: 0.25 plus one
                        // scaled row step.
                        sequenceTween.insert(delayCascadedSymbolsDrop + delayStepPerRow * delayFactor, tweenSymbolDownBy(symbol, yMovement, symbol, delegate (Symbol stoppedSymbol)
                        {
                            playCascadeHit();

                        }));
                    }
                }
                else
                {
                    // Removed symbols are only collected here; they are hidden nowhere and get
                    // reused as incoming symbols further down.
                    lists[reelIndex].Add(symbol);

                    playCollapseSound();

                    // The smoke puff is spawned at the symbol's current position, before that
                    // position is changed for reuse.
                    GameObject go = ResourceManager.sharedManager.LoadPrefab("smokePuff", resourceRequestTag);
                    GameObject smokePuff = UnityEngine.Object.Instantiate(go) as GameObject;
                    smokePuff.transform.position = symbol.transform.position;

                    addedSymbolsPerReel[reelIndex]++;
                }
            }
        }

        // Strips extra children from every removed symbol, so reused objects carry only their
        // sprite child.
        clearSymbolsForCascade(symbolsInvolvedInCascade);

        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];
            int addedSymbol = addedSymbolsPerReel[reelIndex];

            if (0 < addedSymbol)
            {
                for (int i = 0; i < addedSymbol; i++)
                {
                    // Row i of the next result for this reel provides the new identity; rows 0 to
                    // addedSymbol-1 are used.
                    int symbolIdentifier = nextSpinResult.resultSet.actualSymbols[reelIndex][i].symbolIdentifier;
                    int rowForParsing = 1;

                    // Walks the removed symbols in reverse: i=0 takes the last one collected.
                    Symbol symbol = lists[reelIndex][addedSymbol - 1 - i];

                    var names = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier, nextSpinResult.resultSet.actualSymbols[reelIndex][i].itemIdentifier);

                    symbol.setSymbol(symbolIdentifier, names, machineSettings.HEIGHT_CONFIGURATION);

                    // Read before symbolList is rebuilt and before any tween plays, so this is the
                    // current position of the reel's old index-0 symbol.
                    Vector3 bottomPosition = reel.symbolList[0].transform.position;

                    // Starts addedSymbol - i spacings above that reference and moves down
                    // addedSymbol spacings. With addedSymbol 2, i=0 goes from +2 to 0 and i=1 goes
                    // from +1 to -1.
                    symbol.transform.position = bottomPosition + new Vector3(0, reel.yDistanceBetweenSymbols * (addedSymbol - i), 0);

                    float yMovement = -1 * (addedSymbol * reel.yDistanceBetweenSymbols);
                    // rowForParsing is fixed at 1, so all arrivals start together with the
                    // survivors' drop.
                    float delayStepForRow = rowForParsing * delayStepPerRow;

                    sequenceTween.insert(delayCascadedSymbolsDrop + delayStepForRow * delayFactor, tweenSymbolDownBy(symbol, yMovement, symbol, returningSymbol => playCascadeHit()));
                }
            }
        }


        // Rebuilds each list: reused symbols first, in reverse collection order, then the
        // survivors in their old order. Example: [A,B,C,D] with B and D removed becomes [D,B,A,C],
        // and D holds result row 0.
        for (int reelIndex = 0; reelIndex < reelSystem.reelsList.Count; reelIndex++)
        {
            Reel reel = reelSystem.reelsList[reelIndex];

            List<Symbol> newSymbolList = new List<Symbol>();

            for (int j = 0, size = lists[reelIndex].Count; j < size; j++)
            {
                newSymbolList.Add(lists[reelIndex][(size - 1) - j]);
            }


            List<Symbol> currentlyStoredSymbols = reel.symbolList;

            for (int i = 0; i < currentlyStoredSymbols.Count; i++)
            {
                Symbol symbol = currentlyStoredSymbols[i];
                if (!symbolsInvolvedInCascade.Contains(symbol))
                {
                    newSymbolList.Add(symbol);
                }
            }


            reel.symbolList = newSymbolList;
        }

        sequenceTween.setOnCompleteHandler((tween) => {

            if (OnComplete != null)
            {
                OnComplete();
            }
        });


        sequenceTween.play();
        sequenceTween.autoRemoveOnComplete = true;
    }

    private void playCollapseSound()
    {
        if (minBetweenCollapseSounds < (Time.time - lastCollapseSoundTime))
        {
            lastCollapseSoundTime = Time.time;
            SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("collapse_sound", resourceRequestTag));
        }
    }

    private void playCascadeHit()
    {
        if (minBetweenHitSounds < (Time.time - lastHitSoundTime))
        {
            lastHitSoundTime = Time.time;

            // Random.Range with int arguments excludes the upper bound. With 3 hit sounds the pick
            // is 0, 1 or 2; 0 plays "cascade_hit" and the others play "cascade_hit_1" or
            // "cascade_hit_2".
            int cascadeHitSoundIndex = UnityEngine.Random.Range(0, machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds);
            if (0 < cascadeHitSoundIndex)
            {
                string hitClipToPlay = string.Format("cascade_hit_{0}", cascadeHitSoundIndex);
                SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound(hitClipToPlay, resourceRequestTag));
            }
            else
            {
                SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("cascade_hit", resourceRequestTag));
            }
        }
    }

    /// <summary>
    /// Builds an unstarted tween that moves the symbol by yMovement; the caller inserts it into a
    /// flow, and the flow plays it.
    /// </summary>
    private GoTween tweenSymbolDownBy(Symbol symbol, float yMovement, Symbol symbolToReturn, Action<Symbol> onCompletion)
    {
        GoTweenConfig config = new GoTweenConfig();
        config.setEaseType(GoEaseType.ExpoIn);

        PositionTweenProperty prop = new PositionTweenProperty(new Vector3(0f, yMovement, 0f), true, true);
        config.addTweenProperty(prop);
        config.setEaseType(GoEaseType.SineIn);

        // animation speed - symbol movement at 1000f units per second
        float animationSpeed = 1000f;
        // Duration grows with distance at 1000 units per second. For example, a 300-unit drop
        // lasts 0.3 seconds times delayFactor.
        float animationDuration = Mathf.Abs(yMovement) / animationSpeed;

        GoTween tween = new GoTween(symbol.gameObject.transform, animationDuration * delayFactor, config, tween =>
        {
            // onCompletion is called without a null check, so every caller passes a callback.
            onCompletion(symbolToReturn);
        });

        return tween;
    }



    /// <summary>
    /// Deactivates the GameObject of every symbol on every reel.
    /// </summary>
    private void hideAllSymbols(ReelSystem reelSystem)
    {
        foreach (Reel reel in reelSystem.reelsList)
        {
            foreach (Symbol reelSymbol in reel.symbolList)
            {
                reelSymbol.gameObject.SetActive(false);
            }
        }
    }


    private void clearLastSpinAnimations(ReelSystem reelSystem)
    {
        for (int i = 0; i < reelSystem.reelsList.Count; i++)
        {
            foreach (Symbol symbol in reelSystem.reelsList[i].symbolList)
            {
                // Each child is reactivated, and every child except "symbolSprite" is destroyed.
                // Unity defers Destroy to the end of the frame, so the loop still visits every
                // child.
                foreach (Transform child in symbol.gameObject.transform)
                {
                    child.gameObject.SetActive(true);

                    if (child.gameObject.name != "symbolSprite")
                    {
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same child cleanup as clearLastSpinAnimations, applied only to the given symbols.
    /// </summary>
    private void clearSymbolsForCascade(List<Symbol> symbolsList)
    {
        foreach (Symbol symbol in symbolsList)
        {
            foreach (Transform child in symbol.gameObject.transform)
            {
                child.gameObject.SetActive(true);

                if (child.gameObject.name != "symbolSprite")
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
        }
    }

}
