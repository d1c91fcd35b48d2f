using System;
using MelriRia;

/// <summary>
/// Spin animator of cascade machines. A step that follows a result with hasCascade collapses the
/// won symbols and drops new ones in; any other step drops every symbol in from above. The
/// drawing is done by the ICascadingAnimatorComponent of the machine's cascade type, and quick
/// spin halves its delays and durations.
/// </summary>
public class CascadingSpinAnimator : ISpinAnimator
{
	private ReelSystem reelSystem;
	private MachineSettings machineSettings;
	private ICascadingAnimatorComponent animatorComponent;
	private CascadingSpinResult previousSpinResult;
	private bool isAnimatingSpin;

	public Action onAnimationEnd { get; set; }

	public Action<Symbol> onSymbolStoppedOnReel { get; set; }

	public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.reelSystem = reelSystem;
		this.machineSettings = machineSettings;
		if (machineSettings.CASCADE_TYPE == CascadeType.BURSTING)
		{
			animatorComponent = new BurstingAnimatorComponent();
		}
		else if (machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY)
		{
			animatorComponent = new CascadingMatchAnyAnimatorComponent();
		}
		else
		{
			animatorComponent = new CascadingAnimatorComponent();
		}
		animatorComponent.setResourceRequestTag(machineSettings.MACHINE_TAG);
	}

	public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
	{
		isAnimatingSpin = true;
		animatorComponent.setDelayFactor = speed == SPIN_SPEED_SETTINGS.QUICK ? 0.5f : 1f;
		CascadingSpinResult previous = previousSpinResult;
		previousSpinResult = (CascadingSpinResult)spinResult;
		if (previous != null && previous.hasCascade)
		{
			animatorComponent.CascadeCollapsingSymbols(reelSystem, machineSettings, previous, spinResult, symbolStopped, () =>
			{
				showResult(spinResult);
				animationEnd();
			});
		}
		else
		{
			showResult(spinResult);
			animatorComponent.CascadeAllSymbols(reelSystem, machineSettings, spinResult, symbolStopped, () =>
			{
				showAllSymbols();
				animationEnd();
			});
		}
	}

	/// <summary>
	/// Cascades are not stopped reel by reel; CascadingSpinDirector only skips the line display.
	/// </summary>
	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
	}

	public bool CanStopReelAnimation(int reelIndex)
	{
		return false;
	}

	public bool IsAnimatingSpin()
	{
		return isAnimatingSpin;
	}

	/// <summary>
	/// The first spin always drops every symbol, so the initial grid needs no record.
	/// </summary>
	public void handleInitialresultSetData(ResultSet resultSet)
	{
	}

	private void showResult(ISpinResult spinResult)
	{
		reelSystem.loadSpin(spinResult);
		reelSystem.showSymbols(spinResult.resultSet.actualSymbolsArray);
		showAllSymbols();
	}

	private void showAllSymbols()
	{
		foreach (Reel reel in reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(true);
			}
		}
	}

	private void symbolStopped(Symbol symbol)
	{
		symbol.gameObject.SetActive(true);
		if (onSymbolStoppedOnReel != null)
		{
			onSymbolStoppedOnReel(symbol);
		}
	}

	private void animationEnd()
	{
		isAnimatingSpin = false;
		if (onAnimationEnd != null)
		{
			onAnimationEnd();
		}
	}
}
