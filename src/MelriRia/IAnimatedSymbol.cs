/*
 * An animated symbol that wraps an animation GameObject over one or more underlying symbols.
 * Callers add underlying symbols, set a resource request string, and get an enumerator to run for
 * an animation event. One overload takes a reel index, and sound plays by default unless false is
 * passed. onAnimatedSymbolSplit is a settable callback that receives the animated symbol.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public interface IAnimatedSymbol
    {
        void addUnderlyingSymbol(Symbol symbol);
        List<Symbol> underlyingSymbols { get; }
        void setResourceRequestString(string resourceString);
        GameObject AnimationGameObject { set; get; }
        IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true);
        IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true);
        Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }
    }
}
