/*
 * Drives a Spine dragon and a sliding win banner in reaction to spin events. Scatter, bonus and
 * jackpot wins all play the fire animation. Line wins add up across calls, and the total divided
 * by the bet picks at most one tier per call: great, awesome, superb or bonanza. Each tier plays
 * once until resetEntryPointsData clears the flags and the running total, and the wing flap on
 * scatter spins is likewise allowed once until reset.
 */
using System;
using UnityEngine;
using MelriRia;

public class DragonMatchEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
{
    public bool shouldAnimateOnScatterSpin = true;



    public bool ShouldAnimateOnScatterSpin
    {
        get
        {
            return shouldAnimateOnScatterSpin;
        }

        set
        {
            shouldAnimateOnScatterSpin = value;
        }
    }

    private SkeletonAnimation dragonAnimationScript;
    public AudioClip wingFlapSound;
    public AudioClip fireBreathSound;
    public AudioClip soundRoarOne;
    public AudioClip soundRoarTwo;
    public AudioClip greatSound;
    public AudioClip awesomeSound;
    public AudioClip superbSound;
    public AudioClip bonanzaSound;

    public Sprite greatSprite;
    public Sprite awesomeSprite;
    public Sprite superbSprite;
    public Sprite bonanzaSprite;

    public GameObject winScreenEntry;

    public GameObject winScreenFinishPoint;
    public GameObject winScreenFirstStopPoint;
    public GameObject winScreenSecondStopPoint;

    private bool isFirstScatter;
    private Vector3 originalWinScreenPos;
    private Vector3 finishWinScreenPos;

    private long totalLineWin;

    private bool wasGreatPlayed;
    private bool wasAwesomePlayed;
    private bool wasSuperbPlayed;
    private bool wasBonanzaPlayed;

    public void onWinCoroutineStart()
    {

    }

    public void beforeAllLinesShow()
    {
    }

    void Awake()
    {
        // Cached before anything moves the banner. The clones in runWinScreenAnimation slide to
        // this finish point.
        finishWinScreenPos = winScreenFinishPoint.transform.position;
        originalWinScreenPos = winScreenEntry.transform.position;

        dragonAnimationScript = GetComponent<SkeletonAnimation>();
        SoundManager.sharedManager().playEffect(wingFlapSound);
    }

    public void resetEntryPointsData()
    {
        shouldAnimateOnScatterSpin = true;
        totalLineWin = 0;
        wasGreatPlayed = false;
        wasSuperbPlayed = false;
        wasBonanzaPlayed = false;
        wasAwesomePlayed = false;
    }

    public void runScatterWinAnimation()
    {
        runSpecialSymbolWin();
    }

    public void runBonusWinAnimation()
    {
        runSpecialSymbolWin();
    }

    public void runJackpotWinAnimation()
    {
        runSpecialSymbolWin();
    }

    public void runScatterSpinAnimation()
    {
        if (shouldAnimateOnScatterSpin)
        {
            shouldAnimateOnScatterSpin = false;
            // Track 0 plays the one-shot flap, then loops Idle right after it with zero delay.
            dragonAnimationScript.state.SetAnimation(0, "wings_flap_double", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            SoundManager.sharedManager().playEffect(wingFlapSound);
        }

    }

    public void runWinLinesAnimation(ISpinResult spinResult)
    {
        totalLineWin += spinResult.lineWinAmount;
        // Integer division over the running total. For example, 5000 won at a bet of 60 gives 83,
        // which is the great tier. A bet of 0 throws DivideByZeroException.
        long winRatio = totalLineWin / spinResult.bet;

        // Tiers are checked in order and only one can fire per call. A jump from below 50 straight
        // to 300 plays only bonanza, and a ratio of 120 after awesome has played fires nothing,
        // because the ranges do not overlap.
        if (50 <= winRatio && winRatio < 100 && !wasGreatPlayed)
        {
            dragonAnimationScript.state.SetAnimation(0, "head_node_up", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            SoundManager.sharedManager().playEffectFromClip(soundRoarOne);

            wasGreatPlayed = true;

            // The sprite is set on the source object before it is cloned, so the clone shows this
            // tier's image.
            winScreenEntry.GetComponent<SpriteRenderer>().sprite = greatSprite;

            runWinScreenAnimation(greatSound);
        }
        else if (100 <= winRatio && winRatio < 175 && !wasAwesomePlayed)
        {
            dragonAnimationScript.state.SetAnimation(0, "head_node_up", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            SoundManager.sharedManager().playEffectFromClip(soundRoarTwo);

            wasAwesomePlayed = true;

            winScreenEntry.GetComponent<SpriteRenderer>().sprite = awesomeSprite;

            runWinScreenAnimation(awesomeSound);
        }
        else if (175 <= winRatio && winRatio < 250 && !wasSuperbPlayed)
        {
            dragonAnimationScript.state.SetAnimation(0, "head_node_down", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            SoundManager.sharedManager().playEffectFromClip(soundRoarOne);

            wasSuperbPlayed = true;

            winScreenEntry.GetComponent<SpriteRenderer>().sprite = superbSprite;

            runWinScreenAnimation(superbSound);
        }
        else if (250 <= winRatio && !wasBonanzaPlayed)
        {
            dragonAnimationScript.state.SetAnimation(0, "fire_short_middle", false);
            dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
            SoundManager.sharedManager().playEffectFromClip(fireBreathSound);

            wasBonanzaPlayed = true;

            winScreenEntry.GetComponent<SpriteRenderer>().sprite = bonanzaSprite;

            runWinScreenAnimation(bonanzaSound);
        }
    }

    private void runSpecialSymbolWin()
    {
        dragonAnimationScript.state.SetAnimation(0, "fire_short_middle", false);
        dragonAnimationScript.state.AddAnimation(0, "Idle", true, 0f);
        SoundManager.sharedManager().playEffect(fireBreathSound);
    }

    private void runWinScreenAnimation(AudioClip clipToPlay)
    {
        // The clone starts at winScreenEntry's current position. The original never moves.
        GameObject fadingWinScreen = Instantiate(winScreenEntry);

        GoTweenChain chain = new GoTweenChain();

        GoTweenConfig firstConfig = new GoTweenConfig();
        firstConfig.setEaseType(GoEaseType.SineOut);

        PositionTweenProperty firstProp = new PositionTweenProperty(winScreenFirstStopPoint.transform.position);
        firstConfig.addTweenProperty(firstProp);

        GoTween firstTween = new GoTween(fadingWinScreen.transform, 0.2f, firstConfig, tween =>
        {

        });

        GoTween secondTween = fadingWinScreen.transform.positionTo(0.5f, winScreenSecondStopPoint.transform.position);
        GoTween thirdTween = fadingWinScreen.transform.positionTo(0.2f, finishWinScreenPos);

        // The chain runs three legs: 0.2 seconds eased to the first stop, 0.5 seconds to the
        // second, and 0.2 seconds to the finish, 0.9 seconds in total.
        chain.append(firstTween);
        chain.append(secondTween);
        chain.append(thirdTween);

        chain.play();

        SoundManager.sharedManager().playEffectFromClip(clipToPlay);

        // Removed after 2 seconds, well after the 0.9-second chain has finished.
        UnityEngine.Object.Destroy(fadingWinScreen, 2f);
    }

    public void runBigWinAnimation(IWin win)
    {
    }

}
