/*
 * Plays a symbol animation and exposes a settable completion callback.
 */
using System;

namespace MelriRia
{
	public interface ISymbolAnimantionController
	{
		Action onComplete { get; set; }
		void PlayAnimation();
	}
}
