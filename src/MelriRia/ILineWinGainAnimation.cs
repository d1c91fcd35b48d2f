/*
 * Shows a line win amount with a settable sound hook and an end callback that receives a long, and
 * can be reset.
 */
using System;

namespace MelriRia
{
	public interface ILineWinGainAnimation
	{
		Action OnPlayLineWinSound {get;set;}
		void ShowLineWinGain(long win, Action<long> onWinGainEnd);
		void Reset();
	}
}
