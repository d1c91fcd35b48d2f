/*
 * Hooks for animating entry points during win presentation: scatter, bonus, jackpot, big win and
 * line wins, plus a data reset.
 */
using MelriRia;

public interface IEntryPointsAnimator {
	void beforeAllLinesShow();
	void onWinCoroutineStart();
	void runScatterWinAnimation();
	void runBonusWinAnimation();
	void runJackpotWinAnimation();
	void runScatterSpinAnimation();
	bool ShouldAnimateOnScatterSpin{ set; get; }
	void runWinLinesAnimation( ISpinResult spinResult );
	void resetEntryPointsData();
	void runBigWinAnimation(IWin win);
}
