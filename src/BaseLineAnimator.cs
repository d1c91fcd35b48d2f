using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

/// <summary>
/// Shared part of the line animators: the line drawer, the winning-square sizing settings, the
/// symbol win animations and the scatter build-up. The build-up is run by the machine's
/// "ScatterBuildupExecutor" prefab when it has one, otherwise by the fire frame drawn with the
/// line drawer.
/// </summary>
public class BaseLineAnimator
{
	public static readonly string SCATTER_BUILDUP_EXECUTOR_PREFAB_NAME = "ScatterBuildupExecutor";

	protected LineDrawer m_LineDrawer;
	protected string resourceRequestTag;
	protected WinningSquaresDrawSettings winningSquaresDrawSettings;
	protected bool drawWinningSquaresByAbsuloteSize;
	protected bool showSquaresWithProperSize;
	/// <summary>
	/// How far toward the camera the win frames are drawn.
	/// </summary>
	protected float winningSquaresDrawingZ = 1f;

	private ReelSystem m_BaseReelSystem;
	private IScatterBuildupExecutor m_ScatterBuildupExecutor;

	public BaseLineAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		m_BaseReelSystem = reelSystem;
		resourceRequestTag = machineSettings.MACHINE_TAG;
		m_LineDrawer = new LineDrawer(resourceRequestTag, machineSettings.SpecialEffects.drawWinningLineIn3DLayer);
		winningSquaresDrawSettings = machineSettings.SpecialEffects.winningSquaresDrawSettings;
		drawWinningSquaresByAbsuloteSize = winningSquaresDrawSettings.drawWinningSquaresByAbsuloteSize;
		showSquaresWithProperSize = machineSettings.SpecialEffects.drawWinningSquaresBySymbolBounds;

		GameObject executorPrefab = ResourceManager.sharedManager.LoadPrefab(SCATTER_BUILDUP_EXECUTOR_PREFAB_NAME, resourceRequestTag);
		if (executorPrefab != null)
		{
			m_ScatterBuildupExecutor = (IScatterBuildupExecutor)GameObject.Instantiate(executorPrefab).GetComponent(typeof(IScatterBuildupExecutor));
		}
		else
		{
			m_ScatterBuildupExecutor = new GameObject(SCATTER_BUILDUP_EXECUTOR_PREFAB_NAME).AddComponent<FireScatterBuildupExecutor>();
		}
		m_ScatterBuildupExecutor.Init(machineSettings, m_LineDrawer);
	}

	/// <summary>
	/// One animation per winning symbol, skipping cells ignored for line drawing, symbols reached
	/// twice and symbols with no animation for the event.
	/// </summary>
	protected List<IEnumerator> baseShowAnimationForLineWin(WinningSymbolsCombination lineWin, SymbolAnimationEvents animationEvent)
	{
		List<IEnumerator> result = new List<IEnumerator>();
		List<Symbol> addedSymbols = new List<Symbol>();
		foreach (Vector2 winningSymbol in lineWin.winningSymbols)
		{
			if (lineWin.winningSymbolsToIgnoreOnLineDrawing.Contains(winningSymbol))
			{
				continue;
			}
			Reel reel = m_BaseReelSystem.reelsList[(int)winningSymbol.x];
			Symbol symbol = reel.symbolList[(int)winningSymbol.y];
			if (!addedSymbols.Contains(symbol))
			{
				addedSymbols.Add(symbol);
				IEnumerator animation = symbol.getAnimationForEvent(animationEvent, reel.reelNumber, true);
				if (animation != null)
				{
					result.Add(animation);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// SpinDirector passes the reel after the one that stopped, so past the last reel nothing is
	/// shown.
	/// </summary>
	protected void baseExecuteScatterBuildUpAnimation(int reelIndex, int scatterStage, float duration)
	{
		if (reelIndex < m_BaseReelSystem.reelsList.Count)
		{
			m_ScatterBuildupExecutor.StartScatterBuildup(m_BaseReelSystem.reelsList[reelIndex], scatterStage, duration);
		}
	}

	protected void baseStopPreviousBuildup()
	{
		m_ScatterBuildupExecutor.StopPreviousBuildups();
	}
}
