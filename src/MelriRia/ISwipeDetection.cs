/*
 * Exposes settable callbacks for left and right swipes.
 */
using System;

namespace MelriRia
{
	public interface ISwipeDetection
	{
		Action OnSwipeLeft { get; set; }
		Action OnSwipeRight { get; set; }
	}
}
