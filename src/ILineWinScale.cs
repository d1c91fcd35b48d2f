/*
 * Plays a line-win amount animation after a delay. It passes through the given tween amounts and
 * calls back with a long when the gain ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface ILineWinScale
{
	void StartAnimation( float delayBeforeDisplayingLineWin, long win, Action OnPlayLineWinSound, Vector3 winTextPosition, List<long> winAmountTweens, Action<long> onWinGainEnd );
}
