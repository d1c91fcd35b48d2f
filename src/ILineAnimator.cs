/*
 * Draws and animates win lines on the reels. showAnimationForLineWin returns a list of
 * enumerators, so the caller decides how to run them as coroutines. The show methods draw a single
 * line, the active lines, all lines or squares, for a given duration. Listeners hear of each shown
 * line through onLineShown and of the end through onAnimationComplete, and isDuringAnimation
 * reports whether an animation is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelriRia;

public interface ILineAnimator
{
	event Action<WinningSymbolsCombination> onLineShown;
	event Action onAnimationComplete;

	bool isDuringAnimation { get; }

	/// <summary>
	/// The literal 0 default converts to whichever SymbolAnimationEvents member has the value zero.
	/// </summary>
	List<IEnumerator> showAnimationForLineWin(WinningSymbolsCombination lineWin, SymbolAnimationEvents animationEvent = 0 );
	void showLine(WinningSymbolsCombination lineWin, float duration );
	void showActiveLines(int activeLines, float duration );
	void showAllLines(List<WinningSymbolsCombination> i_WinningLines, float duration );
	void clearLine();
	void ExecuteScatterBuildUpAnimation(int reelIndex, int scatterStage, float duration );
	void stopPreviousBuildup();
	void showLineWithSquares( WinningSymbolsCombination i_WinLine );
	void showLineWithSquares( WinningSymbolsCombination i_WinLine, bool connectSquares );
	void showSquaresWithoutLines( WinningSymbolsCombination i_WinLine );
	void finishLineAminationNow();
	void ShootCoinsFromClassicMachine ( float duration, UnityEngine.MonoBehaviour caller, bool withSound );
	void BlinkPayTable ( float duration, UnityEngine.MonoBehaviour caller);
	void ClearData();
}
