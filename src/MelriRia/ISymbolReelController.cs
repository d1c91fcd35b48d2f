/*
 * Defines a coroutine that animates an int result, with an optional special effect and a settable
 * completion callback.
 */
using System;
using System.Collections;

namespace MelriRia
{
	public interface ISymbolReelController
	{
		Action onComplete { get; set; }
		IEnumerator DisplayNumberAnimation(int result, bool specialEffect);
	}
}
