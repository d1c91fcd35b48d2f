/*
 * Animates cascading reels. One call drops every symbol for a spin result, and another animates
 * the change from a previous result to the next. Both report each stopped Symbol and then
 * completion through callbacks, and the delay factor can only be written.
 */
using System;

public interface ICascadingAnimatorComponent
{
	void setResourceRequestTag( string resourceRequestTag );
	void CascadeAllSymbols( MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings, ISpinResult spinResult, Action<Symbol> onSymbolStopped, Action OnComplete );
	float setDelayFactor { set; }
	void CascadeCollapsingSymbols(MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings, ISpinResult previouspSpinResult, ISpinResult nextSpinResult, Action<Symbol> onSymbolStopped, Action OnComplete );
}
