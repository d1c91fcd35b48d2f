/*
 * Drives the reel spin animation of a slot machine with GoKit tweens. animateSpin loads the result
 * into the ReelSystem and starts a coroutine that gives each reel that must move an ease-in tween
 * chained to a long continuous scroll. When that scroll completes, a stop sequence built for the
 * NORMAL or CLASSIC machine type lands the reel, and StopReelAnimation can cut the scroll short by
 * copying the visible symbols into the landing slots. Each reel sets its entry in
 * reelsEndMovementFlags when it lands, and the last one to do so triggers animationEnd, which
 * raises onAnimationEnd. Construct must run first, because it sizes every per-reel array and
 * records the reference top symbol positions.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using MelriRia;

public class SpinAnimator : MonoBehaviour, ISpinAnimator
{
    /// <summary>
    /// When false, startFinalReelMovement builds no stop tween, so the reel's finished flag is not
    /// set there and animationEnd is not reached through that path.
    /// </summary>
    public bool gotSpinResults = true;

    private ReelSystem reelSystem;
    /// <summary>
    /// World position of each reel's first symbol, captured in Construct.
    /// moveSymbolsToProperPosition measures against it how far a stopped reel still has to travel.
    /// </summary>
    private Vector3[] topSymbolsPosition;

    /// <summary>
    /// Holds one chain per reel: the ease-in tween followed by the continuous scroll. An entry
    /// stays null until that reel first animates, which currentReelCanBeStopped checks for.
    /// </summary>
    public GoTweenChain[] tweensForContinuousMovement;
    private GoTweenChain[] tweensForEndMovement;
    /// <summary>
    /// Holds one entry per reel, set to true once the reel has landed or when it was not animated
    /// this spin. animationEnd fires only when every entry is true.
    /// </summary>
    private bool[] reelsEndMovementFlags;
    private AudioSource reelSpinSound;
    /// <summary>
    /// Duration in seconds of the one-symbol ease-in that opens every reel's scroll.
    /// </summary>
    private const float k_TOTAL_MOVEMENT_TIME_FOR_EASE_IN_TWEEN = 0.15f;
    /// <summary>
    /// Default and upper limit, in seconds, for moving one symbol height. A configured
    /// reelSpinDurationPerSymbol outside the allowed range falls back to this value.
    /// </summary>
    private const float k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT = 0.075f;
    /// <summary>
    /// Seconds per symbol height for the current spin, recomputed at each spin start from the
    /// settings and the spin speed.
    /// </summary>
    private float n_TimeToCoverSingleSymbolLengthInContinuousMovement;

    private MachineTableDimensions machineDimensions;

    public event reelAnimationEndDelegate onReelAnimationEnded;

    public System.Action<Symbol> onSymbolStoppedOnReel { get; set; }

    public System.Action onAnimationEnd { get; set; }

    public bool f_isAnimatingSpin { get; private set; }

    private string resourceRequestTag;
    private bool hasReelSpinSound;
    private MachineType machineType;
    private SPIN_SPEED_SETTINGS e_speedSpin;
    private MachineSettings machineSettings;
    private ISpinResult m_previousSpinResult;
    private ISpinResult m_currentSpinResult;
    /// <summary>
    /// Holds the continuous-scroll tween of each reel, without its ease-in. It is sized from
    /// reelsList.Count rather than from the column count.
    /// </summary>
    public GoTween[] m_ActiveReelTween;

    /// <summary>
    /// Must run before any spin. Every per-reel array is sized here from numOfColumns, and the top
    /// symbol positions are read from the reels' current layout, so the reels must already be
    /// resting in place.
    /// </summary>
    public void Construct(ReelSystem reelSystem, MachineSettings machineSettings)
    {
        this.resourceRequestTag = machineSettings.MACHINE_TAG;
        this.machineDimensions = machineSettings.GetMachineTableDimensions();
        this.hasReelSpinSound = machineSettings.HAS_REAL_SPIN_SOUND;
        this.machineType = machineSettings.MACHINE_TYPE;
        this.machineSettings = machineSettings;

        int numOfReels = machineDimensions.numOfColumns;
        topSymbolsPosition = new Vector3[numOfReels];
        tweensForContinuousMovement = new GoTweenChain[numOfReels];
        tweensForEndMovement = new GoTweenChain[numOfReels];
        reelsEndMovementFlags = new bool[numOfReels];

        this.reelSystem = reelSystem;

        updateActualTopSymbolPosition();

        resetFalgsForStopSpin();
        f_isAnimatingSpin = false;
        e_speedSpin = SPIN_SPEED_SETTINGS.DEFAULT;
        m_ActiveReelTween = new GoTween[reelSystem.reelsList.Count];
    }

    public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
    {
        this.e_speedSpin = speed;
        reelSystem.loadSpin(spinResult);
        f_isAnimatingSpin = true;

        m_currentSpinResult = spinResult;

        // StartCoroutine runs startSpinAnimation up to its first yield before returning, so its
        // per-reel loop still compares against the older result. m_previousSpinResult is replaced
        // only afterwards, ready for the next spin.
        StartCoroutine(startSpinAnimation());
        m_previousSpinResult = spinResult;
    }

    public bool CanStopReelAnimation(int reelIndex)
    {
        return f_isAnimatingSpin && currentReelCanBeStopped(reelIndex);
    }

    public bool IsAnimatingSpin()
    {
        return f_isAnimatingSpin;
    }

    public int getStartingScatterBuildupReelIndex()
    {
        return reelSystem.getScatterBuildupStartingReel();
    }

    /// <summary>
    /// Seeds the previous result from the initial result set only when no spin has happened yet,
    /// which gives the first shouldAnimateReel check something to compare against.
    /// </summary>
    public void handleInitialresultSetData(ResultSet resultSet)
    {
        if (m_previousSpinResult == null)
        {
            m_previousSpinResult = new SpinResult(resultSet);
        }
    }

    private void updateActualTopSymbolPosition()
    {
        for (int reelIndex = 0; reelIndex < topSymbolsPosition.Length; reelIndex++)
        {
            topSymbolsPosition[reelIndex] = reelSystem.reelsList[reelIndex].symbolList[0].gameObject.transform.position;
        }
    }

    private void resetFalgsForStopSpin()
    {
        for (int reelIndex = 0; reelIndex < reelsEndMovementFlags.Length; reelIndex++)
        {
            resetReelFalgForStopSpin(reelIndex);
        }
    }

    private void resetReelFalgForStopSpin(int reelIndex)
    {
        reelsEndMovementFlags[reelIndex] = false;
    }

    /// <summary>
    /// Runs once the last reel lands, or one frame after a spin in which no reel moved.
    /// </summary>
    private void animationEnd()
    {
        f_isAnimatingSpin = false;

        reelSystem.ResetReelsPosition();

        // Oversized symbols are moved by the negative pop distance on z. The break keeps a symbol
        // that matches several identifiers from moving more than once.
        if (machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
        {
            foreach (Reel reel in reelSystem.reelsList)
            {
                foreach (Symbol symbol in reel.symbolList)
                {
                    foreach (OddsData.SYMBOLS symbolType in machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsIdentifiers)
                    {
                        if (symbol.dimensions.IsOfType(symbolType))
                        {
                            symbol.transform.position += new Vector3(0, 0, -machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopDistance);
                            break;
                        }
                    }
                }
            }
        }

        // Invoked directly, so onAnimationEnd must be assigned before any spin can end.
        this.onAnimationEnd();
    }

    /// <summary>
    /// Checks every flag, and returns true when there are zero reels.
    /// </summary>
    private bool allReelsHaveFinishedAnimation()
    {
        bool result = true;

        for (int reelIndex = 0; reelIndex < reelsEndMovementFlags.Length; reelIndex++)
        {
            if (!reelsEndMovementFlags[reelIndex])
                result = false;
        }

        return result;
    }

    void Start()
    {
    }

    private IEnumerator startSpinAnimation()
    {
        bool isAnyReelAnimated = false;

        reelSystem.resetScatterBuildupStartingReel();

        if (machineSettings.data.specialEffects.reelAnimationSettings.overSizedSymbolsConfig.overSizedSymbolsPopInResult)
        {
            reelSystem.ResetReelsPosition();
        }

        if (hasReelSpinSound)
        {
            reelSpinSound = SoundManager.sharedManager()
                .PlayEffectLooped(ResourceManager.sharedManager.LoadSound("reel_spin_sound", resourceRequestTag));
        }
        
        // Must run before any reel tween is built, because both the continuous-scroll and the stop
        // durations read the per-symbol time it sets.
        setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement();

        for (int reelIndex = 0; reelIndex < tweensForContinuousMovement.Length; reelIndex++)
        {
            // A reel that should not animate is marked finished right away so it does not hold
            // back allReelsHaveFinishedAnimation, and its strip is populated with zero symbols.
            if (!reelSystem.reelsList[reelIndex].shouldAnimateReel(reelIndex, m_previousSpinResult, m_currentSpinResult))
            {
                reelsEndMovementFlags[reelIndex] = true;
                reelSystem.populateStrip(reelIndex, 0);
                // The looped spin sound stops at the second-to-last reel, index Count - 2.
                // onReelFinishAnimation uses the same rule for reels that land.
                if (hasReelSpinSound && reelIndex == reelSystem.reelsList.Count - 2)
                {
                    SoundManager.sharedManager().StopEffectLooped(reelSpinSound);
                }
                continue;
            }

            isAnyReelAnimated = true;
            reelSystem.reelsList[reelIndex].modifyReelBeforeAnimation(m_previousSpinResult, m_currentSpinResult);
            // The strip fill here and the scroll distance in setContinuousMotionForReel both use
            // getPopulatedSymbolsForReel for this reel.
            reelSystem.populateStrip(reelIndex,
                reelSystem.getPopulatedSymbolsForReel(reelIndex));
            // Cleared again for each animated reel, because the flag may still be true from the
            // previous spin.
            resetReelFalgForStopSpin(reelIndex);
            tweenForContinuousReelMovement(reelIndex);
        }

        // With no reel moving, no tween will ever call onReelFinishAnimation, so animationEnd is
        // called here. Waiting one frame first makes it run after animateSpin has returned.
        if (!isAnyReelAnimated)
        {
            yield return null;
            animationEnd();
        }
        yield return null;
    }

    /// <summary>
    /// The ease-in moves one symbol height and the continuous tween then scrolls the rest. Both are
    /// relative moves on the reel transform, so each adds to the reel's current position.
    /// </summary>
    private void tweenForContinuousReelMovement(int reelIndex)
    {
        tweensForContinuousMovement[reelIndex] = new GoTweenChain();
        GoTween easeTween = setEaseInTweenForReel(reelIndex);
        tweensForContinuousMovement[reelIndex].append(easeTween);
        easeTween = setContinuousMotionForReel(reelIndex);
        m_ActiveReelTween[reelIndex] = easeTween;
        tweensForContinuousMovement[reelIndex].append(easeTween);
        tweensForContinuousMovement[reelIndex].play();
    }

    private void setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement()
    {
        float symbolHeightMovementTime;

        const float MINIMUM_ANIMATION_TIME_FOR_A_SYMBOL_LENGTH = 0.025f;
        // The allowed range is 0.025 to 0.075 seconds. For example, 0.05 stays 0.05 and becomes
        // 0.025 at QUICK speed, while 0.1 is out of range and becomes 0.075, or 0.0375 at QUICK.
        if (machineSettings.data.reelSpinDurationPerSymbol < MINIMUM_ANIMATION_TIME_FOR_A_SYMBOL_LENGTH || machineSettings.data.reelSpinDurationPerSymbol > k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT)
        {
            LogManager.sharedManager.LogWarnning("reel symbol speed in milliseconds is higher or lower than usual, check machine settings, using default speed");
            symbolHeightMovementTime = k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT;
        }
        else
        {
            symbolHeightMovementTime = machineSettings.data.reelSpinDurationPerSymbol;
        }
        
        // Only QUICK halves the time, and every other speed uses the full value.
        float quickSpinFrameSpeedMultiplier = e_speedSpin == SPIN_SPEED_SETTINGS.QUICK ? 0.5f : 1;

        n_TimeToCoverSingleSymbolLengthInContinuousMovement =  symbolHeightMovementTime * quickSpinFrameSpeedMultiplier;
    }

    private GoTween setEaseInTweenForReel(int reelIndex)
    {
        PositionTweenProperty movementConfiguration = new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight, 0), true, true);
        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(movementConfiguration);
        config.setEaseType(GoEaseType.SineIn);

        GoTween tween = new GoTween(reelSystem.reelsList[reelIndex].transform, k_TOTAL_MOVEMENT_TIME_FOR_EASE_IN_TWEEN, config);
        return tween;
    }
    
    /// <summary>
    /// Builds a linear relative move of half a symbol height, up or down by the sign of direction,
    /// with the reel index as its id.
    /// </summary>
    private GoTween setEaseInTweenForReelStart(int reelIndex, int direction, float duration)
    {
        PositionTweenProperty movementConfiguration = new PositionTweenProperty(new Vector3(0, direction * reelSystem.symbolHeight / 2, 0), true, true);
        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(movementConfiguration);
        config.setEaseType(GoEaseType.Linear);
        config.id = reelIndex;

        GoTween tween = new GoTween(reelSystem.reelsList[reelIndex].transform, duration, config);
        return tween;
    }

    private GoTween setContinuousMotionForReel(int reelIndex)
    {
        // Scrolls all populated symbols except numOfRows + 1, since the ease-in covers one symbol
        // and the stop sequence covers numOfRows. For example, 20 populated symbols with 3 rows
        // gives 16 symbol heights, lasting 0.8 s at 0.05 s per symbol.
        int amountToMove = reelSystem.getPopulatedSymbolsForReel(reelIndex) - (machineDimensions.numOfRows + 1);
        float howFar = reelSystem.symbolHeight * amountToMove;
        PositionTweenProperty continuousMovementConfiguration = new PositionTweenProperty(new Vector3(0f, -howFar, 0f), true, true);
        GoTweenConfig config = new GoTweenConfig();
        config.addTweenProperty(continuousMovementConfiguration);
        // The id carries the reel index, and the stop tweens' completion handlers read it back
        // from the tween.
        config.id = reelIndex;

        GoTween tween = new GoTween(reelSystem.reelsList[reelIndex].transform, amountToMove * n_TimeToCoverSingleSymbolLengthInContinuousMovement, config,
            (c) =>
            {
                onReelContinuousAnimationEnd(reelIndex);
            });
        return tween;
    }

    private void onReelContinuousAnimationEnd(int reelIndex)
    {
        startFinalReelMovement(reelIndex);
    }

    /// <summary>
    /// Only NORMAL and CLASSIC machines get a stop sequence, and any other type gets only
    /// onReelMovementStop.
    /// </summary>
    private void startFinalReelMovement(int reelIndex)
    {
        if (gotSpinResults)
        {
            if (machineType == MachineType.NORMAL)
            {
                stopNormalSpinAnimation(reelIndex);
            }
            else if (machineType == MachineType.CLASSIC)
            {
                stopClassicalSpinAnimation(reelIndex);
            }
        }

        reelSystem.reelsList[reelIndex].onReelMovementStop();
    }

    /// <summary>
    /// Builds the landing chain for a NORMAL machine. The reel scrolls the last numOfRows symbols,
    /// overshoots down by tweenDownSymbolLength symbol heights, comes back up by
    /// tweenUpSymbolLength and then optionally shakes. The reel counts as finished when the chain's
    /// last tween completes.
    /// </summary>
    private void stopNormalSpinAnimation(int reelIndex)
    {
        MachineTableDimensions dimensions = machineDimensions;
        
        tweensForEndMovement[reelIndex] = new GoTweenChain();

        PositionTweenProperty remaining_symbols = new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight * dimensions.numOfRows, 0), true, true);
        GoTweenConfig remaingSymbolsConfig = new GoTweenConfig();
        remaingSymbolsConfig.addTweenProperty(remaining_symbols);
        remaingSymbolsConfig.id = reelIndex;

        //tween down symbols
        float tweenDownSymbolLength =
            machineSettings.SpecialEffects.reelAnimationSettings.tweenDownSymbolLength;
        PositionTweenProperty at_ref_down = new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight * tweenDownSymbolLength, 0), true, true);
        GoTweenConfig atRefDownConfig = new GoTweenConfig();
        atRefDownConfig.addTweenProperty(at_ref_down);
        atRefDownConfig.setEaseType(GoEaseType.SineOut);
        atRefDownConfig.id = reelIndex;

        //tween up symbols
        float tweenUpSymbolLength =
            machineSettings.SpecialEffects.reelAnimationSettings.tweenUpSymbolLength;
        PositionTweenProperty at_ref_up = new PositionTweenProperty(new Vector3(0, reelSystem.symbolHeight * tweenUpSymbolLength, 0), true, true);
        GoTweenConfig atRefUpConfig = new GoTweenConfig();
        atRefUpConfig.addTweenProperty(at_ref_up);
        atRefUpConfig.id = reelIndex;

        Transform reel = reelSystem.reelsList[reelIndex].transform;
        
        // Completes when the reel's final symbols are in view. It then plays the stop sound and,
        // if a listener is set, reports the first reelLengths[id] symbols of the reel as stopped.
        GoTween REMAINING_SYMBOLS_TWEEN = new GoTween(reel,
            n_TimeToCoverSingleSymbolLengthInContinuousMovement * dimensions.numOfRows, remaingSymbolsConfig
            , tween =>
            {
                playReelStopSound();
                if (onSymbolStoppedOnReel != null)
                {
                    int currentPopulatedSymbolsOnReel = dimensions.reelLengths[tween.id];
                    for (int symbolIndex = 0; symbolIndex < currentPopulatedSymbolsOnReel; symbolIndex++)
                    {
                        Symbol symbol = reelSystem.reelsList[tween.id].symbolList[symbolIndex];
                        onSymbolStoppedOnReel(symbol);
                    }
                }
            });
        
        GoTween AT_REF_DOWN_TWEEN = new GoTween(reel, machineSettings.SpecialEffects.reelAnimationSettings.reelStopTweenPositionDownDuration, atRefDownConfig);
        
        GoTween AT_REF_UP_TWEEN = new GoTween(reel, machineSettings.SpecialEffects.reelAnimationSettings.reelStopTweenPositionUpDuration, atRefUpConfig);

        tweensForEndMovement[reelIndex].append(REMAINING_SYMBOLS_TWEEN);
        tweensForEndMovement[reelIndex].append(AT_REF_DOWN_TWEEN);
        tweensForEndMovement[reelIndex].append(AT_REF_UP_TWEEN);
        AbstractGoTween lastTween = AT_REF_UP_TWEEN;
        
        if (machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.shakeReelsOnStop)
        {
            //move a bit down
            float downTweenDuration = machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.downTweenDuration;
            float downTweenSymbolLength =
                machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.downTweenSymbolLength;
            // The first shake step moves down by downTweenSymbolLength symbol heights over
            // downTweenDuration. The second moves up by a fixed 0.02 symbol height over 0.05 s.
            var reelMovementConfig = reel.localPositionTo(downTweenDuration,
                new Vector3(0, -reelSystem.symbolHeight * downTweenSymbolLength), true);
            reelMovementConfig.easeType = GoEaseType.QuadInOut;
            tweensForEndMovement[reelIndex].append(reelMovementConfig);

            //move a bit up
            float upTweenDuration = machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration
                .upTweenDuration;
            float upTweenSymbolLength = machineSettings.SpecialEffects.reelAnimationSettings.shakeReelsConfiguration.upTweenSymbolLength;
            var reelMovementConfig2 = reel.localPositionTo(0.05f,
                new Vector3(0f, reelSystem.symbolHeight * 0.02f), true);
            reelMovementConfig2.easeType = GoEaseType.QuadInOut;
            tweensForEndMovement[reelIndex].append(reelMovementConfig2);
            reelMovementConfig2.id = reelIndex;
            // With shaking on, the second shake tween becomes the last one, so the reel counts as
            // finished only after the shake.
            lastTween = reelMovementConfig2;
        }

        if (machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig
            .overSizedSymbolsPopInResult)
        {
            // The overshoot begins right after the remaining-symbols scroll, so oversized symbols
            // pop on z once the final symbols are in place.
            AT_REF_DOWN_TWEEN.setOnBeginHandler(_t =>
            {
                foreach (Symbol symbol in reelSystem.reelsList[_t.id].symbolList)
                {
                    foreach (OddsData.SYMBOLS symbolType in machineSettings.SpecialEffects.reelAnimationSettings
                        .overSizedSymbolsConfig.overSizedSymbolsIdentifiers)
                    {
                        if (symbol.dimensions.IsOfType(symbolType))
                        {
                            symbol.transform.position += new Vector3(0, 0,
                                -machineSettings.SpecialEffects.reelAnimationSettings.overSizedSymbolsConfig
                                    .overSizedSymbolsPopDistance);
                            break;
                        }
                    }
                }
            });
        }

        lastTween.setOnCompleteHandler(c =>
        {
            onReelFinishAnimation(c.id);
        });

        // A relative move of zero acts as a timer. Its duration is read after every step, shake
        // included, has been appended, so its completion lines up with the end of the chain. At
        // that point it resets the strip and raises onReelAnimationEnded.
        PositionTweenProperty reelPositionReset = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
        GoTweenConfig resetReelPositionConfig = new GoTweenConfig();
        resetReelPositionConfig.addTweenProperty(reelPositionReset);
        resetReelPositionConfig.id = reelIndex;

        GoTween RESET_REEL_POSITION = new GoTween(reel,
            tweensForEndMovement[reelIndex].duration, resetReelPositionConfig, c =>
            {
                reelSystem.reelsList[c.id].resetStrip();
                if (onReelAnimationEnded != null)
                {
                    onReelAnimationEnded(c.id);
                }
            });

        tweensForEndMovement[reelIndex].play();
        // Added on its own beside the chain, so the timer starts at the same moment the chain
        // plays.
        Go.addTween(RESET_REEL_POSITION);
    }

    /// <summary>
    /// Builds the landing for a CLASSIC machine: the reel scrolls the last numOfRows symbols, then
    /// shakes 5 units on y for 0.2 s. Two separate timer tweens run beside the chain. One plays the
    /// stop sound when the scroll ends, and the other marks the reel finished when the shake ends.
    /// </summary>
    private void stopClassicalSpinAnimation(int reelIndex)
    {
        const float DURATION_OF_REEL_BOUNCE_DOWN_EFFECT = 0.2f;
        MachineTableDimensions dimensions = machineDimensions;
        
        tweensForEndMovement[reelIndex] = new GoTweenChain();

        // Matches the chain's length. For example, 3 rows at 0.05 s per symbol gives 0.15 + 0.2 =
        // 0.35 s.
        float REEL_RESET_DURATION = (n_TimeToCoverSingleSymbolLengthInContinuousMovement * dimensions.numOfRows) + DURATION_OF_REEL_BOUNCE_DOWN_EFFECT;
        PositionTweenProperty reelPositionReset = new PositionTweenProperty(new Vector3(0, 0, 0), true, true);
        GoTweenConfig resetReelPositionConfig = new GoTweenConfig();
        resetReelPositionConfig.addTweenProperty(reelPositionReset);
        resetReelPositionConfig.id = reelIndex;

        GoTween RESET_REEL_POSITION = new GoTween(reelSystem.reelsList[reelIndex].transform,
            REEL_RESET_DURATION, resetReelPositionConfig, c =>
            {
                onReelFinishAnimation(c.id);
                reelSystem.reelsList[c.id].resetStrip();
            });

        // Reuses the zero-move config, so this tween only measures time. It ends together with the
        // scroll, which is when the stop sound plays.
        GoTween STOP_REEL_SOUND = new GoTween(reelSystem.reelsList[reelIndex].transform,
            n_TimeToCoverSingleSymbolLengthInContinuousMovement * dimensions.numOfRows, resetReelPositionConfig, c =>
            {
                playReelStopSound();
            });

        PositionTweenProperty remaining_symbols = new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight * dimensions.numOfRows, 0), true, true);
        GoTweenConfig remaingSymbolsConfig = new GoTweenConfig();
        remaingSymbolsConfig.addTweenProperty(remaining_symbols);
        remaingSymbolsConfig.id = reelIndex;

        GoTween REMAINING_SYMBOLS_TWEEN = new GoTween(reelSystem.reelsList[reelIndex].transform,
            n_TimeToCoverSingleSymbolLengthInContinuousMovement * dimensions.numOfRows, remaingSymbolsConfig,
            c =>
            {
                
            });

        GoTweenConfig shakeReelConfig = new GoTweenConfig();
        shakeReelConfig.setEaseType(GoEaseType.Linear);
        ShakeTweenProperty shakeProperty = new ShakeTweenProperty(new Vector3(0f, 5f, 0f), GoShakeType.Position, 1, false);
        shakeReelConfig.addTweenProperty(shakeProperty);
        GoTween SHAKE_EFFECT = new GoTween(reelSystem.reelsList[reelIndex].transform, DURATION_OF_REEL_BOUNCE_DOWN_EFFECT, shakeReelConfig);

        tweensForEndMovement[reelIndex].append(REMAINING_SYMBOLS_TWEEN);
        tweensForEndMovement[reelIndex].append(SHAKE_EFFECT);
        
        tweensForEndMovement[reelIndex].play();
        Go.addTween(RESET_REEL_POSITION);
        Go.addTween(STOP_REEL_SOUND);
    }

    /// <summary>
    /// Called once per reel when its landing ends, and the last reel to report triggers
    /// animationEnd.
    /// </summary>
    private void onReelFinishAnimation(int reelIndex)
    {
        if (reelIndex == reelSystem.reelsList.Count - 2)
        {
            if (hasReelSpinSound)
            {
                SoundManager.sharedManager().StopEffectLooped(reelSpinSound);
            }
        }

        reelsEndMovementFlags[reelIndex] = true;

        if (allReelsHaveFinishedAnimation())
        {
            // For CLASSIC machines, every tween still targeting a reel transform is killed first,
            // so none keeps moving the reels once the spin has ended.
            if (machineType == MachineType.CLASSIC)
            {
                foreach (Reel reel in reelSystem.reelsList)
                {
                    Go.killAllTweensWithTarget(reel.gameObject.transform);
                }
            }

            animationEnd();
        }
    }

    private void resetAllStrips()
    {
        foreach (Reel reel in reelSystem.reelsList)
        {
            reel.resetStrip();
        }
    }

    /// <summary>
    /// Cuts a reel's scroll short so it lands on the symbols now in view, and does nothing unless
    /// the reel's continuous chain is running. The visible symbols are copied into the strip's
    /// landing slots before the reel is tweened to line currentFirstVisibleSymbolOnReel up with the
    /// reference top position.
    /// </summary>
    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        bool currentReelCanBeStopped = this.currentReelCanBeStopped(reelIndex);
        if (currentReelCanBeStopped)
        {
            this.stopCurrentReel(reelIndex);
            Symbol[] currentVisibleSymbols = this.captureCurrentSymbolsVisibleOnReel(reelIndex, currentFirstVisibleSymbolOnReel);
            this.insertVisibleSymbolsInProperPosition(reelIndex, currentVisibleSymbols);
            this.moveSymbolsToProperPosition(reelIndex, currentFirstVisibleSymbolOnReel);
        }
        else
        {
            return;
        }
    }

    private void moveSymbolsToProperPosition(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        float symbolHeightMovementTime;

        // Uses a floor of 0.05 s, higher than the 0.025 s used when a spin starts. A configured
        // value between 0.025 and 0.05 therefore plays at 0.075 s per symbol here.
        const float MINIMUM_ANIMATION_TIME_FOR_A_SYMBOL_LENGTH = 0.05f;
        if (machineSettings.data.reelSpinDurationPerSymbol < MINIMUM_ANIMATION_TIME_FOR_A_SYMBOL_LENGTH || machineSettings.data.reelSpinDurationPerSymbol > k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT)
        {
            symbolHeightMovementTime = k_MOVEMENT_TIME_FOR_A_SINGLE_SYMBOL_HEIGHT;
        }
        else
        {
            symbolHeightMovementTime = machineSettings.data.reelSpinDurationPerSymbol;
        }

        Vector3 currentFirstSymbolPositionOnReel = reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel].transform.position;
        // Distance in world units between the chosen symbol and the reel's reference top position.
        // The duration scales with it, so 1.5 symbol heights at 0.05 s per symbol lasts 0.075 s.
        float symbolsToMove = System.Math.Abs(currentFirstSymbolPositionOnReel.y - topSymbolsPosition[reelIndex].y);
        var stopReelMovementVector = new Vector3(0, -symbolsToMove, 0);
        PositionTweenProperty stopReelMovement = new PositionTweenProperty(stopReelMovementVector, true, true);
        GoTweenConfig stopReelMovementConfig = new GoTweenConfig();
        stopReelMovementConfig.addTweenProperty(stopReelMovement);
        stopReelMovementConfig.id = reelIndex;
        float tweenTimeSymbolMovement = (symbolsToMove / reelSystem.symbolHeight) * symbolHeightMovementTime;
        GoTween STOP_REEL_MOVEMENT = new GoTween(reelSystem.reelsList[reelIndex].transform,
            tweenTimeSymbolMovement, stopReelMovementConfig, c =>
            {
                moveReelToEndOfContinuousMovement(reelIndex);
            });
        
        Go.addTween(STOP_REEL_MOVEMENT);
    }

    private void stopCurrentReel(int reelIndex)
    {
        // Pausing alone already takes the chain out of the Running state, so
        // currentReelCanBeStopped rejects any further stop request for this reel.
        tweensForContinuousMovement[reelIndex].pause();
        tweensForContinuousMovement[reelIndex].destroy();
    }

    private Symbol[] captureCurrentSymbolsVisibleOnReel(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        // Takes numOfRows consecutive strip entries starting at the first visible one, so that
        // index plus numOfRows must not pass the end of stripList.
        Symbol[] currentVisibleSymbols = new Symbol[this.machineDimensions.numOfRows];
        for (int symbolCapturedOfReel = 0; symbolCapturedOfReel < this.machineDimensions.numOfRows;
            symbolCapturedOfReel++)
        {
            currentVisibleSymbols[symbolCapturedOfReel] =
                reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel + symbolCapturedOfReel];
        }

        return currentVisibleSymbols;
    }

    private void moveReelToEndOfContinuousMovement(int reelIndex)
    {
        tweensForContinuousMovement[reelIndex].complete();
    }

    private void insertVisibleSymbolsInProperPosition(int reelIndex, Symbol[] currentVisibleSymbols)
    {
        // The landing slots start after numOfRows plus at least one extra symbol, and more for
        // taller symbols. A max symbol height of 3 gives 2 extra, so with 3 rows the symbols go to
        // strip indices 5, 6 and 7. A height of 1 still gives 1 extra, so they go to indices 4, 5
        // and 6.
        int numberOfExtraSymbolsToStop = System.Math.Max(machineSettings.HEIGHT_CONFIGURATION.getMaxSymbolHeight() - 1, 1);

        for (int visibleSymbolIndex = 0; visibleSymbolIndex < currentVisibleSymbols.Length; visibleSymbolIndex++)
        {
            Symbol symbolToSet =
                reelSystem.reelsList[reelIndex].stripList[
                    this.machineDimensions.numOfRows + visibleSymbolIndex + numberOfExtraSymbolsToStop];
            Symbol symbolToTransformIntoSymbol = currentVisibleSymbols[visibleSymbolIndex];
            
            int realSymbolIndex = symbolToTransformIntoSymbol.symbolIndex;
            List<string> symbolSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS
                .GetSymbolSpriteNames((OddsData.SYMBOLS) realSymbolIndex,
                    symbolToTransformIntoSymbol.dimensions.itemIdentifier);

            // An animated symbol's animation object is moved to the target's x and y while keeping
            // its own z, so the animation follows the copied symbol.
            if (symbolToTransformIntoSymbol.animatedSymbol != null &&
                symbolToTransformIntoSymbol.animatedSymbol.AnimationGameObject != null)
            {
                symbolToTransformIntoSymbol.animatedSymbol.AnimationGameObject.transform.position =
                    new Vector3(symbolToSet.transform.position.x,
                        symbolToSet.transform.position.y,
                        symbolToTransformIntoSymbol.animatedSymbol.AnimationGameObject.transform.position.z);
            }

            // The target takes the captured symbol's index and sprites, so after the stop the reel
            // shows the same symbols that were visible when the stop was requested.
            symbolToSet.setSymbol(realSymbolIndex, symbolSpriteNames,
                machineSettings.HEIGHT_CONFIGURATION);
        }
    }

    private bool currentReelCanBeStopped(int reelIndex)
    {
        // Returns false before a reel's first spin, while its chain is still null, and once the
        // chain is paused or finished.
        return tweensForContinuousMovement[reelIndex] != null &&
               tweensForContinuousMovement[reelIndex].state == GoTweenState.Running;
    }

    private void playReelStopSound()
    {
        // Any speed other than DEFAULT, QUICK included, uses the shorter 0.1 s interval.
        float reelStopDuration = e_speedSpin.Equals(SPIN_SPEED_SETTINGS.DEFAULT)
            ? 0.2f // Normal mode
            : 0.1f; // Turbo mode

        SoundManager.sharedManager().playEffectAndBlockForInterval(
            ResourceManager.sharedManager.LoadSound("reelstopsound1", resourceRequestTag),
			"stopReel",
			reelStopDuration);
    }
}
