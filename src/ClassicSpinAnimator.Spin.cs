/*
 * Runs each spin as one tween per reel: animateSpin loads the result, pads each reel's strip and
 * starts a chain that calls onReelStopped with its reel index. reelsStillMoving counts the reels
 * left, so animationEnd runs only once the last one stops. StopReelAnimation finishes a running
 * tween early.
 */
using UnityEngine;
using MelriRia;

/// <summary>
/// The spin half of ClassicSpinAnimator: each reel runs the new strip down past the window in one
/// tween, later reels taking longer, and the spin ends when the last reel has settled.
/// </summary>
public partial class ClassicSpinAnimator
{
    private const float k_TIME_PER_SYMBOL = 0.075f;
    private int reelsStillMoving;

    public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
    {
        reelSystem.loadSpin(spinResult);
        f_isAnimatingSpin = true;
        // Set before any tween starts, so the count matches the reels that will report a stop.
        reelsStillMoving = tweensForMovement.Length;
        float timePerSymbol = speed == SPIN_SPEED_SETTINGS.QUICK ? k_TIME_PER_SYMBOL / 2 : k_TIME_PER_SYMBOL;
        for (int reelIndex = 0; reelIndex < tweensForMovement.Length; reelIndex++)
        {
            int addedSymbols = reelSystem.getPopulatedSymbolsForReel(reelIndex);
            reelSystem.populateStrip(reelIndex, addedSymbols);
            GoTweenConfig config = new GoTweenConfig();
            config.addTweenProperty(new PositionTweenProperty(new Vector3(0, -reelSystem.symbolHeight * addedSymbols, 0), true, true));
            // The id carries the reel index into the completion callback.
            config.id = reelIndex;
            tweensForMovement[reelIndex] = new GoTweenChain();
            // For example, with 20 added symbols at normal speed, reel 0 takes 0.075 × 20 = 1.5 s
            // and reel 4 takes 1.5 × 2 = 3 s; quick speed halves both.
            tweensForMovement[reelIndex].append(new GoTween(reelSystem.reelsList[reelIndex].transform, timePerSymbol * addedSymbols * (1 + reelIndex * 0.25f), config, tween => onReelStopped(tween.id)));
            tweensForMovement[reelIndex].play();
        }
    }

    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        if (CanStopReelAnimation(reelIndex))
        {
            tweensForMovement[reelIndex].complete();
        }
    }

    public bool CanStopReelAnimation(int reelIndex)
    {
        return f_isAnimatingSpin && tweensForMovement[reelIndex] != null && tweensForMovement[reelIndex].state == GoTweenState.Running;
    }

    public bool IsAnimatingSpin()
    {
        return f_isAnimatingSpin;
    }

    private void onReelStopped(int reelIndex)
    {
        Reel reel = reelSystem.reelsList[reelIndex];
        reel.onReelMovementStop();
        if (onSymbolStoppedOnReel != null)
        {
            foreach (Symbol symbol in reel.symbolList)
            {
                onSymbolStoppedOnReel(symbol);
            }
        }
        // The strip is reset only after listeners have seen the stopped symbols.
        reel.resetStrip();
        if (--reelsStillMoving == 0)
        {
            animationEnd();
        }
    }
}
