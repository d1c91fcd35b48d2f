/*
 * Draws win highlights on slot reels by placing pooled particle-trail objects over winning symbol
 * cells. The constructor instantiates one hidden animation per grid cell into a pool. ShowLine
 * pops one from the pool, sizes it to the symbol's cell and moves it there. clearLine hides every
 * active one and returns it to the pool. The public show methods filter out ignored cells before
 * calling ShowLine, and showSquaresWithoutLines also plays a scatter sound and raises onLineShown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///-----------------------------------------------------------------------------
/// ParticleDistanceTrailLineAnimator
///-----------------------------------------------------------------------------
public class ParticleDistanceTrailLineAnimator : BaseLineAnimator, ILineAnimator {
    
	/// <summary>
	/// Prefab names passed to ResourceManager; the constructor picks the 3D one when the machine
	/// draws winning lines in the 3D layer.
	/// </summary>
	public static readonly string LINE_WIN_ANIMATION_PREFAB_NAME = "ParticleDistanceTrailLineWinAnimation";
	public static readonly string LINE_WIN_ANIMATION_3D_PREFAB_NAME = "ParticleDistanceTrailLineWinAnimation3D";
	public static readonly string SCATTER_LINE_WIN_SOUND_NAME = "scatter_line_win_sound";
	
	private MelriRia.MachineSettings m_MachineSettings;
	private MelriRia.ReelSystem m_ReelSystem;
	
	///-------------------------------------------------------------------------
	private GameObject m_LineWinAnimationPrefab;
	
	///-------------------------------------------------------------------------
	private string m_ResourceRequestTag = string.Empty;
	
	///-------------------------------------------------------------------------
	private Stack<ParticleDistanceTrailLineWinAnimation> m_ActiveLineAnimations = new Stack<ParticleDistanceTrailLineWinAnimation>();
	/// <summary>
	/// Holds the hidden instances that ShowLine can take; m_ActiveLineAnimations holds the ones
	/// currently shown so clearLine can hide them and return them here.
	/// </summary>
	private Stack<ParticleDistanceTrailLineWinAnimation> m_PoolLineAnimations = new Stack<ParticleDistanceTrailLineWinAnimation>();
    
	///-------------------------------------------------------------------------
	public ParticleDistanceTrailLineAnimator(MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings) : base(reelSystem, machineSettings) {
		
		if (machineSettings.SpecialEffects.drawWinningLineIn3DLayer) {
			m_LineWinAnimationPrefab = ResourceManager.sharedManager.LoadPrefab(LINE_WIN_ANIMATION_3D_PREFAB_NAME);
		}
		else {
			m_LineWinAnimationPrefab = ResourceManager.sharedManager.LoadPrefab(LINE_WIN_ANIMATION_PREFAB_NAME);	
		}
		
		this.m_MachineSettings = machineSettings;
		this.m_ReelSystem = reelSystem;
		this.m_ResourceRequestTag = machineSettings.MACHINE_TAG;
		
		// One instance per cell, so a 5x3 grid gets 15; ShowLine takes one per drawn cell, and
		// popping an empty stack throws, so more cells than this cannot be shown between clearLine
		// calls.
		int totalNumberOfSymbols = machineSettings.MACHINE_TABLE_DIMENSIONS.numOfColumns * machineSettings.MACHINE_TABLE_DIMENSIONS.numOfRows;
		
		// The default size comes from reel 0, which requires at least one reel; the absolute-size
		// setting replaces it.
		Vector2 symbolBounds = new Vector2(m_ReelSystem.reelsList[0].getSymbolWidth(), m_ReelSystem.reelsList[0].getSymbolHeight());
		if (drawWinningSquaresByAbsuloteSize) {
			symbolBounds = new Vector2(winningSquaresDrawSettings.width, winningSquaresDrawSettings.height);
		}
		
		
		for (int symbolIndex = 0; symbolIndex < totalNumberOfSymbols; symbolIndex++) {
			ParticleDistanceTrailLineWinAnimation lineWinAnimation = GameObject.Instantiate(m_LineWinAnimationPrefab).GetComponent<ParticleDistanceTrailLineWinAnimation>();
			
			// Bounds are centred on the local origin; ShowLine sets them again for each symbol
			// before showing it.
			Vector3 minBounds = new Vector3(-symbolBounds.x * 0.5f, -symbolBounds.y * 0.5f);
			Vector3 maxBounds = new Vector3( symbolBounds.x * 0.5f,  symbolBounds.y * 0.5f);
			
			lineWinAnimation.setBounds(minBounds, maxBounds);
			
			lineWinAnimation.gameObject.SetActive(false);
			
			m_PoolLineAnimations.Push(lineWinAnimation);
		}
		
		this.m_ResourceRequestTag = resourceRequestTag;
	}
	
	///-------------------------------------------------------------------------
	public event Action<WinningSymbolsCombination> onLineShown;
	public event Action onAnimationComplete;

	///-------------------------------------------------------------------------
	public void ClearData()
	{
		// Only instances currently in the pool are destroyed; entries in the active stack are not
		// touched here.
		foreach(ParticleDistanceTrailLineWinAnimation animation in m_PoolLineAnimations)
		{
			if (animation != null)
			{
				GameObject.Destroy(animation.gameObject);
			}
		}
	}
	
	///-------------------------------------------------------------------------
    public List<IEnumerator> showAnimationForLineWin( WinningSymbolsCombination lineWin, MelriRia.SymbolAnimationEvents animationEvent = MelriRia.SymbolAnimationEvents.SYMBOL_LINE_WIN)
    {
        List<IEnumerator> result = new List<IEnumerator>();

        List<Vector2> winningSymbolsList = new List<Vector2>();
        // Each winning symbol is a Vector2 with the reel index in x and the row within that reel
        // in y.
        foreach (Vector2 winningSymbol in lineWin.winningSymbols)
        {
            if (!lineWin.winningSymbolsToIgnoreOnLineDrawing.Contains(winningSymbol))
            {
                winningSymbolsList.Add(winningSymbol);
            }
        }

        List<Symbol> addedSymbols = new List<Symbol>();
        int winningSymbolsCount = winningSymbolsList.Count;
        for (int winningIndex = 0; winningIndex < winningSymbolsCount; winningIndex++)
        {
            int reelIndex = (int)winningSymbolsList[winningIndex].x;
            int symbolIndex = (int)winningSymbolsList[winningIndex].y;

            Reel reel = m_ReelSystem.reelsList[reelIndex];
            Symbol symbol = reel.symbolList[symbolIndex];

            // Deduplicates by Symbol reference, so a symbol listed twice yields one animation;
            // symbols with no animation for the event add nothing.
            if (addedSymbols.Contains(symbol) == false)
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

	///-------------------------------------------------------------------------
	/// ShowLine( WinningSymbolsCombination lineWin, float duration )
	///-------------------------------------------------------------------------
    public void showLine(WinningSymbolsCombination lineWin, float duration) {

		
	    // For LINES calculation the handler is called again below, in addition to the null-checked
	    // call inside showSquaresWithoutLines.
	    showSquaresWithoutLines(lineWin);
		
		
    	if (this.m_MachineSettings.data.calculationType == MelriRia.CalculationType.LINES) {
            this.onLineShown(lineWin);
    	}
    }

	///-------------------------------------------------------------------------
	/// ShowAllLines()
	///-------------------------------------------------------------------------
    public void showActiveLines(int activeLines, float duration) {
	}

	///-------------------------------------------------------------------------
	/// showAllLines( List<WinningSymbolsCombination> i_WinningLines, float duration )
	///-------------------------------------------------------------------------
	public void showAllLines( List<WinningSymbolsCombination> i_WinningLines, float duration ) {


			// Merges every line into one set of cells so a symbol shared by several lines gets a
			// single square; if two lines both contain (2,1), only the first adds it.
			List<Vector2> allSymbolsToDraw = new List<Vector2>();
			foreach(WinningSymbolsCombination winStruct in i_WinningLines)
			{
				foreach (Vector2 winningSymbol in winStruct.winningSymbols)
				{
					
					bool canAdd = false;
					bool contains = winStruct.winningSymbolsToIgnoreOnLineDrawing.Contains(winningSymbol);
					if (!contains) {
						canAdd = true;
						foreach(Vector2 snb in allSymbolsToDraw)
						{
							// Compares integer-truncated coordinates, while the ignore check above
							// uses exact Vector2 equality.
							bool containsSymbol = (int)snb.x == (int)winningSymbol.x && (int)snb.y == (int)winningSymbol.y;
							if (containsSymbol) {
								// drop this symbol because it is already contained
								canAdd = false;
								break;
							}
						}
					}
					
					if (canAdd) {
						allSymbolsToDraw.Add(winningSymbol);
					}
				}
			}
			
			foreach(Vector2 snb in allSymbolsToDraw)
			{
				this.ShowLine(snb);
			}
			
			
		
	}

    ///-------------------------------------------------------------------------
	/// ClearLine()
	///-------------------------------------------------------------------------
    public void clearLine() {
		this.isDuringAnimation = false;

		// Count is read before the loop because each Pop shrinks the stack.
		int count = m_ActiveLineAnimations.Count;
		for (int i = 0; i < count; i++) {
			ParticleDistanceTrailLineWinAnimation lineAni = m_ActiveLineAnimations.Pop();
			// Null entries are dropped rather than returned to the pool.
			if (lineAni != null) {
				lineAni.gameObject.SetActive(false);
				m_PoolLineAnimations.Push(lineAni);
			}
		}
		m_ActiveLineAnimations.Clear();
    }

	///-------------------------------------------------------------------------
	/// ExecuteScatterBuildUpAnimation( int reelIndex, int scatterStage, float duration )
	///-------------------------------------------------------------------------
	public void ExecuteScatterBuildUpAnimation( int reelIndex, int scatterStage, float duration ) {
        // Delegates to the shared base-class build-up handling.
        this.baseExecuteScatterBuildUpAnimation(reelIndex, scatterStage, duration);
	}

	///-------------------------------------------------------------------------
	/// StopPreviousBuildup()
	///-------------------------------------------------------------------------
	public void stopPreviousBuildup() {
        this.baseStopPreviousBuildup();
	}
	
	///-------------------------------------------------------------------------
	/// showLineWithSquares( WinningSymbolsCombination i_WinLine )
	///-------------------------------------------------------------------------
	public void showLineWithSquares( WinningSymbolsCombination i_WinLine ) {
		// Both overloads draw the same squares as showSquaresWithoutLines.
		this.showSquaresWithoutLines(i_WinLine);
	}

	///-------------------------------------------------------------------------
	/// showLineWithSquares( WinningSymbolsCombination i_WinLine, bool connectSquares )
	///-------------------------------------------------------------------------
	public void showLineWithSquares( WinningSymbolsCombination i_WinLine, bool connectSquares ) {
		// Draws the same squares as the one-argument overload.
		this.showSquaresWithoutLines(i_WinLine);
	}
	
	///-------------------------------------------------------------------------
	/// ShowSquaresWithoutLines( WinningSymbolsCombination i_WinLine )
	///-------------------------------------------------------------------------
	public void showSquaresWithoutLines( WinningSymbolsCombination i_WinLine ) {
		
		List<Vector2> winningSymbols = i_WinLine.winningSymbols;
		
		for (int i = 0; i < winningSymbols.Count; i++) {
			
			// Ignored cells are skipped here, but the same cell listed twice gets two squares,
			// each taking its own pool instance.
			bool containingWinning = i_WinLine.winningSymbolsToIgnoreOnLineDrawing.Contains(winningSymbols[i]);
			
			if (!containingWinning) {
				this.ShowLine(winningSymbols[i]);
			}
			
		}
		
		// The sound is loaded by the machine tag on every scatter win; a null clip plays nothing.
		if (i_WinLine.symbolType == OddsData.SYMBOLS.SCATTER) {
			AudioClip clip = ResourceManager.sharedManager.LoadSound(SCATTER_LINE_WIN_SOUND_NAME, m_MachineSettings.MACHINE_TAG);
			if (clip != null) {
				MelriRia.SoundManager.sharedManager().playEffectFromClip(clip);
			}
		}
		

		// The event is raised only when a handler has subscribed.
		Action<WinningSymbolsCombination> lineShownHandler = this.onLineShown;
		if (lineShownHandler != null) {
			lineShownHandler(i_WinLine);
		}
	}

	///-------------------------------------------------------------------------
	private void ShowLine(Vector2 winningSymbolIndexes) {

			// x selects the reel and y the symbol within that reel, the same convention the other
			// methods use.
			Reel reel = m_ReelSystem.reelsList[(int)winningSymbolIndexes.x];
			Symbol symbol = reel.symbolList[(int)winningSymbolIndexes.y];


			Bounds reelBounds = reel.getViewportBounds();

			// Scatters taller than one row use their graphics node for position and size, so the
			// square covers the whole tall symbol.
			bool useGraphicalNode = symbol.dimensions.height > 1 && symbol.dimensions.symbolIdentifier == OddsData.SYMBOLS.SCATTER;

			// The normal square sits 3 units lower on z than the symbol; a tall scatter is instead
			// offset by twice winningSquaresDrawingZ against forward from its node.
			Vector3 position = symbol.getSymbolPosition() + new Vector3(0, 0, - 3);
			Vector2 bounds = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
			if (useGraphicalNode) {
				position = symbol.getGraphicsNodePosition() - Vector3.forward * winningSquaresDrawingZ * 2f;
				bounds = symbol.getGraphicsNodeBounds();
			}

			ParticleDistanceTrailLineWinAnimation lineWinAnimation = m_PoolLineAnimations.Pop();
			lineWinAnimation.gameObject.SetActive(true);


			// Size order: proper-size setting wins, using the symbol's own or node bounds;
			// otherwise absolute size, stretched by the symbol's row count for tall scatters;
			// otherwise the reel cell size or node bounds chosen above.
			if (showSquaresWithProperSize) {
				if (useGraphicalNode) {
					bounds = symbol.getGraphicsNodeBounds();
				}
				else {
					bounds = new Vector2(symbol.getSymbolBounds().x, symbol.getSymbolBounds().y);
				}
			}
			else {
				if (drawWinningSquaresByAbsuloteSize) {
					bounds = new Vector2(winningSquaresDrawSettings.width, winningSquaresDrawSettings.height);

					if (useGraphicalNode) {
						bounds.y *= symbol.dimensions.height;
					}
				}
			}

			Vector3 minBounds = new Vector3(-bounds.x * 0.5f, -bounds.y * 0.5f, 0) + position;
			Vector3 maxBounds = new Vector3( bounds.x * 0.5f,  bounds.y * 0.5f, 0) + position;


			// Clips the square to the reel's visible area. With position y 1.0 and height 2,
			// maxBounds.y is 2.0; if the reel top is 1.5 it becomes 1.5, so the local top is 0.5.
			float rebelTopY = reelBounds.center.y + reelBounds.extents.y;

			float rebelBottomY = reelBounds.center.y - reelBounds.extents.y;

			if (maxBounds.y > rebelTopY) {
				maxBounds.y = rebelTopY;
			}

			if (minBounds.y < rebelBottomY) {
				minBounds.y = rebelBottomY;
			}

			// Bounds are passed relative to position because the object is moved to that position
			// afterwards.
			lineWinAnimation.setBounds(minBounds - position, maxBounds - position);
			
			m_ActiveLineAnimations.Push(lineWinAnimation);
			
			// The final placement is pushed another winningSquaresDrawingZ against forward on top
			// of the offset in position.
			lineWinAnimation.SafeMoveTo(position - Vector3.forward * winningSquaresDrawingZ);
	}

	///-------------------------------------------------------------------------
	public void finishLineAminationNow() {
	}

	///-------------------------------------------------------------------------
	public void ShootCoinsFromClassicMachine(float duration, MonoBehaviour caller, bool withSound){
		/// Not implemented
	}
	///-------------------------------------------------------------------------
	/// blinkPayTable(float duration, MonoBehaviour caller)
	///-------------------------------------------------------------------------
	public void BlinkPayTable(float duration, MonoBehaviour caller) {
		/// Not implemented
	}

	///-------------------------------------------------------------------------
	public bool isDuringAnimation { get; private set; }
}
