/*
 * Draws slot-machine win highlights with Vectrosity lines, choosing at construction between
 * payline paths, squares around winning symbols, or one rectangle around a match, based on the
 * machine's calculation type. Every line it draws is collected in m_Lines or m_WinLinesFirstShow,
 * and every animated drawer in m_animatedLineDrawers, until clearLine destroys them all. drawLine
 * carries a depth offset and a vertical offset across calls, so lines drawn one after another do
 * not overlap exactly. showAllLines resets both offsets first; showActiveLines resets only the
 * vertical one. End callbacks from the inherited line drawer are counted against the number of
 * animated drawers, and onAnimationComplete is raised once all of them have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class LineAnimator : BaseLineAnimator, ILineAnimator
{
	public const float LINE_ANIMATION_DURATION = 0.7f;
	public const float AUTO_SPIN_LINE_ANIMATION_DURATION = 0.5f;
	/// <summary>
	/// Screen.width / 50 is integer division done before the conversion to float, so a 1920-pixel
	/// screen gives 38, not 38.4.
	/// </summary>
	public static readonly float k_LineWidth = Screen.width / 50;

	public event Action<WinningSymbolsCombination> onLineShown;
	public event Action onAnimationComplete;

	public void ClearData()
	{
	}

	/// <summary>
	/// drawLine sets this to true; it goes back to false in clearLine or when every animated drawer
	/// has reported its end.
	/// </summary>
	public bool isDuringAnimation { get; private set; }

	private LineDefinitions m_LineDefinitions;
	/// <summary>
	/// Subtracted from symbol z so that lines and squares sit at a different depth from the symbols
	/// they mark.
	/// </summary>
	private int			    Z_VALUE_OFFSET = 2;

	/// <summary>
	/// Counts end callbacks since the last reset; it is compared with m_animatedLineDrawers.Count.
	/// </summary>
	private int				m_LineAnimationCompleteCount;
	/// <summary>
	/// drawLine lowers this by 0.001 before each line, and the line's z is reduced by
	/// Z_VALUE_OFFSET plus this value. The first line therefore moves by 1.999 and the second by
	/// 1.998, which gives each line its own depth.
	/// </summary>
	private float			n_lineZAddition;

	private List<VectorLine>              m_Lines                = new List<VectorLine>();
	private List<MelriRia.IAnimatedLineDrawer> m_animatedLineDrawers = new List<MelriRia.IAnimatedLineDrawer>();
	private MelriRia.ReelSystem       reelSystem;

	private List<VectorLine> m_WinLinesFirstShow = new List<VectorLine>();
	private bool f_isPlayCoinAnimationSound;

	/// <summary>
	/// Grows by distanceBetweenLineWins after each drawLine and is applied up for even line indices
	/// and down for odd ones. With a distance of 0.1, the third line drawn, if it has index 5, is
	/// shifted by -0.2.
	/// </summary>
	private float n_drawingYFactor;

	private MelriRia.CalculationType m_calculationType;

	private string resourceRequestTag = string.Empty;
	private bool drawWinningSquaresBySymbolBounds;
	private float distanceBetweenLineWins;
	private MelriRia.MachineTableDimensions m_MachineDimensions;
	private AudioSource scatterBuildupSource;

	/// <summary>
	/// Subscribes to the inherited drawer's end event and reads the calculation type once, so the
	/// branch that showLine and showLineWithSquares take stays fixed for this instance.
	/// </summary>
	public LineAnimator(MelriRia.ReelSystem reelSystem, MelriRia.MachineSettings machineSettings) : base(reelSystem, machineSettings)
	{
		this.reelSystem = reelSystem;
		m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);
		m_LineDrawer.onLineAnimationEndEvent += onLineAminationComplete;
		m_LineAnimationCompleteCount = 0;
		isDuringAnimation = false;
		m_MachineDimensions = machineSettings.GetMachineTableDimensions();
		n_drawingYFactor = 0;
		m_calculationType = machineSettings.data.calculationType;
		distanceBetweenLineWins = machineSettings.SpecialEffects.distanceBetweenLineWins;
	}

	public List<IEnumerator> showAnimationForLineWin(WinningSymbolsCombination lineWin,MelriRia.SymbolAnimationEvents animationEvent = 0)
	{
		return baseShowAnimationForLineWin(lineWin, animationEvent);
	}

	/// <summary>
	/// In LINES mode only the payline path is drawn, with no squares. MATCH_ANY draws the rectangle
	/// and raises no onLineShown here. Any other type raises onLineShown inside
	/// showSquaresWithoutLines.
	/// </summary>
	public void showLine(WinningSymbolsCombination lineWin, float duration)
	{
		if (m_calculationType == MelriRia.CalculationType.LINES)
		{
			drawLine(lineWin.winningLine, lineWin.winningSymbols, duration);
			onLineShown(lineWin);
		}
		else if(m_calculationType == MelriRia.CalculationType.MATCH_ANY)
		{
			DrawLinesForMatches(lineWin);
		}
		else
		{
			showSquaresWithoutLines(lineWin);
		}	
	}

	/// <summary>
	/// Passes null winning symbols, so every line goes through startLineAnimation and is counted
	/// for onAnimationComplete.
	/// </summary>
	public void showActiveLines(int activeLines, float duration)
	{
		n_drawingYFactor = 0;
		for (int i = 0; i < activeLines; i++)
		{
			drawLine(i, null, duration);
		}
	}

	/// <summary>
	/// In LINES mode each win reaches drawLine with non-null symbols, so it is drawn as a
	/// first-show line rather than as an animated drawer.
	/// </summary>
	public void showAllLines(List<WinningSymbolsCombination> i_WinningLines, float duration)
	{
		n_lineZAddition = 0;
		n_drawingYFactor = 0;
		foreach (WinningSymbolsCombination winningSymbolsCombination in i_WinningLines)
		{
			showLine(winningSymbolsCombination, duration);
		}
	}

	public void clearLine()
	{
		foreach (MelriRia.IAnimatedLineDrawer lineDrawer in m_animatedLineDrawers)
		{
			if (lineDrawer != null)
			{
				lineDrawer.Destroy();
			}
		}
		m_animatedLineDrawers.Clear();
		isDuringAnimation = false;

		VectorLine.Destroy(m_Lines);
		VectorLine.Destroy(m_WinLinesFirstShow);

		m_WinLinesFirstShow.Clear ();
		m_Lines.Clear();
	}

	public void ExecuteScatterBuildUpAnimation(int reelIndex, int scatterStage, float duration)
	{
		baseExecuteScatterBuildUpAnimation(reelIndex, scatterStage, duration);
	}

	public void stopPreviousBuildup()
	{
		baseStopPreviousBuildup();
	}

	public void showLineWithSquares(WinningSymbolsCombination i_WinLine)
	{
		if (m_calculationType == MelriRia.CalculationType.LINES)
		{
			showLineWithSquares(i_WinLine, true);
		}
		else if(m_calculationType == MelriRia.CalculationType.MATCH_ANY)
		{
			DrawLinesForMatches(i_WinLine);
		}
		else
		{
			showSquaresWithoutLines(i_WinLine);
		}
	}

	/// <summary>
	/// Uses the first and last winning symbols as opposite corners. It takes the min and max of
	/// their positions and pads them by half of the first symbol's 1x1 size. Positions x 0 and 4
	/// with width 2 give minX -1 and maxX 5.
	/// </summary>
	void DrawLinesForMatches(WinningSymbolsCombination lineWin)
	{
		var bottomLeft = lineWin.winningSymbols[0];
		var firstSymbol = reelSystem.reelsList[(int)bottomLeft.x].symbolList[(int)bottomLeft.y];


		var topRight = lineWin.winningSymbols[lineWin.winningSymbols.Count - 1];
		var secondSymbol = reelSystem.reelsList[(int)topRight.x].symbolList[(int)topRight.y];

		float maxX = Mathf.Max (firstSymbol.transform.position.x, secondSymbol.transform.position.x);
		float minX = Mathf.Min (firstSymbol.transform.position.x, secondSymbol.transform.position.x);

		float maxY = Mathf.Max (firstSymbol.transform.position.y, secondSymbol.transform.position.y);
		float minY = Mathf.Min (firstSymbol.transform.position.y, secondSymbol.transform.position.y);

		maxX += firstSymbol.symbol1x1Width / 2f;
		minX -= firstSymbol.symbol1x1Width / 2f;
		minY -= firstSymbol.symbol1x1Height / 2f;
		maxY += firstSymbol.symbol1x1Height / 2f;

		var A =  new Vector3 (maxX , maxY , firstSymbol.transform.position.z);
		var B =  new Vector3 (minX , maxY , firstSymbol.transform.position.z);
		var C =  new Vector3 (minX , minY , firstSymbol.transform.position.z);
		var D =  new Vector3 (maxX , minY , firstSymbol.transform.position.z);

		// Both arrays trace the same closed rectangle, starting from opposite corners, so the two
		// 0.5-second animations draw it from both ends at once.
		var firstline = new Vector3[]{ A, B, C, D, A };
		var secondLine = new Vector3[]{ C, D, A, B, C };

		m_animatedLineDrawers.Add(m_LineDrawer.startLineAnimation(firstline, Color.white, 0.5f, resourceRequestTag));
		m_animatedLineDrawers.Add(m_LineDrawer.startLineAnimation(secondLine, Color.white, 0.5f, resourceRequestTag));


	}

	/// <summary>
	/// Draws one square per winning symbol, clamped to the reel's viewport. Symbols on the ignore
	/// list get a horizontal bar through their centre instead of a square. When connectSquares is
	/// true, the connecting line is added and DrawSquare receives false.
	/// </summary>
	public void showLineWithSquares(WinningSymbolsCombination i_WinLine, bool connectSquares)
	{
		List<Vector2> winningSymbols = i_WinLine.winningSymbols;
		Color color = m_LineDefinitions.m_LineColors[i_WinLine.winningLine];
		float width = currentLineWidth();
		for(int i = 0; i < winningSymbols.Count; i++)
		{
			Reel reel = reelSystem.reelsList[(int)winningSymbols[i].x];
			Symbol symbol = reel.symbolList[(int)winningSymbols[i].y];
			Bounds viewPort = reel.getViewportBounds();

			bool bigSymbolTereatment = (symbol.dimensions.height > 1);
			bool scatterSymbol = (symbol.dimensions.symbolIdentifier == OddsData.SYMBOLS.SCATTER);

			Vector3 symbolPos;
			Vector2 symbolWidthHeight;

			// A scatter taller than one cell is framed by its graphics node; every other symbol
			// uses the reel's cell size.
			if (bigSymbolTereatment && scatterSymbol)
			{
				symbolPos = symbol.getGraphicsNodePosition();
				symbolWidthHeight = symbol.getGraphicsNodeBounds();
			}
			else
			{
				symbolPos = symbol.getSymbolPosition();
				symbolWidthHeight = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
			}

			Vector3 symbolSize = symbol.getSymbolBounds();

			// Both sizing options replace the cell size and also turn off the viewport clamping
			// below.
			if (drawWinningSquaresBySymbolBounds)
			{
				symbolWidthHeight = new Vector2(symbol.getSymbolBounds().x, symbol.getSymbolBounds().y);
			}
			else if (drawWinningSquaresByAbsuloteSize)
			{
				symbolWidthHeight = new Vector2(
					winningSquaresDrawSettings.width, 
					winningSquaresDrawSettings.height);
			}

			// startPos is the top-left corner and endPos the bottom-right. A symbol at (0,0) with
			// size (2,2) gives (-1,1) and (1,-1); if the viewport top is 0.5, the start y is
			// clamped to 0.5.
			Vector3 startPos = new Vector3(symbolPos.x - symbolWidthHeight.x / 2f, symbolPos.y + symbolWidthHeight.y / 2f, symbolPos.z - Z_VALUE_OFFSET);
			float topBoundsY = viewPort.center.y + viewPort.extents.y;
			if (topBoundsY < startPos.y && !drawWinningSquaresBySymbolBounds && !drawWinningSquaresByAbsuloteSize)
			{
				startPos.Set(startPos.x,topBoundsY,startPos.z);
			}
			float bottomBoundsY = viewPort.center.y - viewPort.extents.y;
			Vector3 endPos = new Vector3(symbolPos.x + symbolWidthHeight.x / 2f, symbolPos.y - symbolWidthHeight.y / 2f, symbolPos.z - Z_VALUE_OFFSET);
			if (endPos.y < bottomBoundsY && !drawWinningSquaresBySymbolBounds && !drawWinningSquaresByAbsuloteSize)
			{
				endPos.Set(endPos.x,bottomBoundsY,endPos.z);
			}

			if (i_WinLine.winningSymbolsToIgnoreOnLineDrawing.Contains(winningSymbols[i]))
			{
				Vector3[] p = {new Vector3(symbolPos.x - symbolWidthHeight.x/2f, symbolPos.y, symbolPos.z - Z_VALUE_OFFSET),
							   new Vector3(symbolPos.x + symbolWidthHeight.x/2f, symbolPos.y, symbolPos.z - Z_VALUE_OFFSET)};
				m_Lines.Add(m_LineDrawer.DrawLine(p, color, width));
			}
			else
			{
				VectorLine cnLine = m_LineDrawer.DrawSquare(startPos, endPos, color, width, !connectSquares);
				if (cnLine != null)
				{
					// The square's object is moved by a further -Z_VALUE_OFFSET on top of the
					// offset already in its corner points.
					cnLine.vectorObject.transform.position = cnLine.vectorObject.transform.position + new Vector3(0f,0f,-Z_VALUE_OFFSET);
					m_Lines.Add(cnLine);
				}
			}
		}

		if (connectSquares)
		{
			connectSquaresWithLine(winningSymbols, i_WinLine.winningLine, color, width);
		}

		onLineShown(i_WinLine);
	}

	void Start()
	{
	}

	void Update()
	{
	}

	void OnPostRender()
	{
	}

	/// <summary>
	/// Follows the same square logic as showLineWithSquares, but always uses the reel's cell size
	/// and always clamps to the viewport; it has no ignore list and no connecting line.
	/// </summary>
	public void showSquaresWithoutLines(WinningSymbolsCombination i_WinLine)
	{
		List<Vector2> winningSymbols = i_WinLine.winningSymbols;
		Color color = m_LineDefinitions.m_LineColors[i_WinLine.winningLine];
		float width = currentLineWidth();
		for(int i = 0; i < winningSymbols.Count; i++)
		{
			Reel reel = reelSystem.reelsList[(int)winningSymbols[i].x];
			Symbol symbol = reel.symbolList[(int)winningSymbols[i].y];
			Bounds viewPort = reel.getViewportBounds();
			Vector3 symbolSize = symbol.getSymbolBounds();
			Vector3 symbolPos = symbol.getSymbolPosition();
			Vector2 symbolWidthHeight = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
			Vector3 startPos = new Vector3(symbolPos.x - symbolWidthHeight.x / 2f, symbolPos.y + symbolWidthHeight.y / 2f, symbolPos.z - Z_VALUE_OFFSET);
			float topBoundsY = viewPort.center.y + viewPort.extents.y;
			if (topBoundsY < startPos.y)
			{
				startPos.Set(startPos.x,topBoundsY,startPos.z);
			}
			float bottomBoundsY = viewPort.center.y - viewPort.extents.y;
			Vector3 endPos = new Vector3(symbolPos.x + symbolWidthHeight.x / 2f, symbolPos.y - symbolWidthHeight.y / 2f, symbolPos.z - Z_VALUE_OFFSET);
			if (endPos.y < bottomBoundsY)
			{
				endPos.Set(endPos.x,bottomBoundsY,endPos.z);
			}

			VectorLine cnLine = m_LineDrawer.DrawSquare(startPos, endPos, color, width, false);
			if (cnLine != null)
			{
				cnLine.vectorObject.transform.position = cnLine.vectorObject.transform.position + new Vector3(0f,0f,-Z_VALUE_OFFSET);
				m_Lines.Add(cnLine);
			}
		}
		onLineShown(i_WinLine);
	}

	/// <summary>
	/// Draws three parts: a lead-in from 20 units plus half a symbol left of the first symbol to
	/// its square, segments joining the edges of consecutive squares, and a tail that follows the
	/// payline through the columns with no winning symbol to a point past the last column.
	/// </summary>
	void connectSquaresWithLine(List<Vector2> i_WinningSymbols, int i_LineIndex, Color i_Color, float i_Width)
	{
		Vector3[] points = new Vector3[2];
		Vector3 lastPoint;
		Vector3 currentPoint;
		Vector2 symbolSize = new Vector2(reelSystem.symbolWidth, reelSystem.symbolHeight);

		if (drawWinningSquaresByAbsuloteSize)
		{
			symbolSize = new Vector2(
				winningSquaresDrawSettings.width, 
				winningSquaresDrawSettings.height);
		}

		currentPoint = reelSystem.reelsList[(int)i_WinningSymbols[0].x].symbolList[(int)i_WinningSymbols[0].y].sprite.transform
			.position;
		lastPoint = currentPoint;
		float dx = currentPoint.x - (reelSystem.symbolWidth / 2f + 20f);

		points[0] = new Vector3(dx, currentPoint.y, currentPoint.z);
		points[1] = new Vector3(currentPoint.x - symbolSize.x / 2f, currentPoint.y, currentPoint.z);
		m_Lines.Add(m_LineDrawer.DrawLine(points, i_Color, i_Width));

		for ( int i = 0; i < i_WinningSymbols.Count - 1; i++ )
		{
			currentPoint = reelSystem.reelsList[(int)i_WinningSymbols[i  ].x].symbolList[(int)i_WinningSymbols[i  ].y].sprite.transform.position;
			lastPoint    = reelSystem.reelsList[(int)i_WinningSymbols[i+1].x].symbolList[(int)i_WinningSymbols[i+1].y].sprite.transform.position;
			points[0] = new Vector3(currentPoint.x + symbolSize.x / 2f, currentPoint.y, currentPoint.z);
			points[1] = new Vector3(lastPoint.x - symbolSize.x / 2f, lastPoint.y, lastPoint.z);
			points[0].z -= Z_VALUE_OFFSET;
			points[1].z -= Z_VALUE_OFFSET;
			m_Lines.Add(m_LineDrawer.DrawLine(points, i_Color, i_Width));
		}

		// With 5 columns and 3 winning symbols, scatterCount is 2, reelIndex starts at 3 and
		// pointsCount is 4. The tail is then: the right edge of the last square, column 3, column
		// 4, and a point beyond column 4.
		int scatterCount = m_MachineDimensions.numOfColumns - i_WinningSymbols.Count;
		int reelIndex = i_WinningSymbols.Count;
		reelIndex = Mathf.Clamp(reelIndex , 0 , m_MachineDimensions.numOfColumns - 1);
		int pointsCount = scatterCount + 2;

		List<Vector3> linePathList = new List<Vector3>();

		Vector2[] linePath = m_LineDefinitions.lines[i_LineIndex];

		for  (int i = 0; i < pointsCount; i++)
		{
			currentPoint = reelSystem.reelsList[(int)linePath[reelIndex].x].symbolList[(int)linePath[reelIndex].y].sprite.transform.position;

			// reelIndex is not advanced at i == 0. It is also not advanced at the last middle
			// point, so the end point reuses the last column's position.
			if (i == 0)
			{
				// The tail uses a fixed z offset of 3, not Z_VALUE_OFFSET.
				linePathList.Add(new Vector3(lastPoint.x + symbolSize.x / 2f, lastPoint.y, lastPoint.z-3));
			}
			else if (i == pointsCount - 1)
			{
				float dxi = currentPoint.x + (reelSystem.symbolWidth / 2f + 20f);
				linePathList.Add(new Vector3(dxi, currentPoint.y, currentPoint.z-3));
			}
			else
			{
				if (scatterCount == 0)
				{
					currentPoint = lastPoint;
				}

				currentPoint.z -= 3;
				linePathList.Add(currentPoint);

				if (i < pointsCount - 2)
				{
					reelIndex++;
				}
			}
		}

		// Where the path passes row 1 between two rows that are 2 apart, the middle vertex is
		// removed so that the tail runs straight between the outer ones. With five columns and two
		// winning symbols, index 1 of the list is column 2.
		if (scatterCount == 3)
		{
			if (System.Math.Abs(linePath[1].y - linePath[3].y) == 2 && linePath[2].y == 1)
			{
				linePathList.RemoveAt(1);
			}
			else if (System.Math.Abs(linePath[2].y - linePath[4].y) == 2 && linePath[3].y == 1)
			{
				linePathList.RemoveAt(2);
			}
		}
		else if (scatterCount == 2)
		{
			if (System.Math.Abs(i_WinningSymbols[2].y - linePath[4].y) == 2 && linePath[3].y == 1)
			{
				linePathList.RemoveAt(1);
			}
		}

		m_Lines.Add(m_LineDrawer.DrawLine(linePathList.ToArray(), i_Color, i_Width));
	}

	float currentLineWidth()
	{
		return k_LineWidth;
	}

	/// <summary>
	/// Builds numOfColumns + 2 points: the payline's sprite positions, plus a lead-in and a
	/// lead-out 20 units plus half a symbol width beyond the first and last columns. With 5 columns
	/// and a symbol width of 100, that is 7 points, with the ends 70 units outside.
	/// </summary>
	private void drawLine(int i_LineIndex, List<Vector2> i_WinSymbols, float duration)
	{
		n_lineZAddition -= 0.001f;
		Color color = m_LineDefinitions.m_LineColors[i_LineIndex];
		color.a = 0.8f;
		float width = currentLineWidth();

		Vector2[] linePath = m_LineDefinitions.lines[i_LineIndex];
		Vector3[] linePathPositions = new Vector3[m_MachineDimensions.numOfColumns + 2];
		for (int i = 0; i < m_MachineDimensions.numOfColumns; i++)
		{
			linePathPositions[i + 1] = reelSystem.reelsList[(int)linePath[i].x].symbolList[(int)linePath[i].y].sprite.transform.position;
		}

		int firstIndex = 0;
		int lastIndex = m_MachineDimensions.numOfColumns + 1;

		float dx = linePathPositions[firstIndex + 1].x - (reelSystem.symbolWidth / 2f + 20f);
		float dxi = linePathPositions[lastIndex - 1].x + (reelSystem.symbolWidth / 2f + 20f);

		linePathPositions[firstIndex] = new Vector3(dx, linePathPositions[firstIndex + 1].y, linePathPositions[firstIndex + 1].z);
		linePathPositions[lastIndex] = new Vector3(dxi, linePathPositions[lastIndex - 1].y, linePathPositions[lastIndex - 1].z);


		for (int i = 0; i < linePathPositions.Length; i++)
		{
			linePathPositions[i].z -= Z_VALUE_OFFSET + n_lineZAddition;
			int sign = i_LineIndex % 2 == 0 ? 1 : -1;
			linePathPositions[i].y += n_drawingYFactor * sign;
		}

		// Lines for winning symbols are drawn as static first-show lines; all others become
		// animated drawers that report back to onLineAminationComplete.
		if (i_WinSymbols != null)
		{
			m_WinLinesFirstShow.Add (m_LineDrawer.DrawLineForFirstShow (linePathPositions, color, currentLineWidth(), duration));
		} else 
		{
			m_animatedLineDrawers.Add(m_LineDrawer.startLineAnimation(linePathPositions, color, duration, resourceRequestTag));
		}

		isDuringAnimation = true;
		n_drawingYFactor+=distanceBetweenLineWins;
	}

	/// <summary>
	/// Fires once the number of callbacks equals the number of tracked drawers. Three animated
	/// lines raise onAnimationComplete on the third callback, and the count then returns to 0.
	/// </summary>
	private void onLineAminationComplete()
	{
		m_LineAnimationCompleteCount++;
		if (m_LineAnimationCompleteCount == m_animatedLineDrawers.Count)
		{
			if (onAnimationComplete != null)
			{
				onAnimationComplete();
			}
			isDuringAnimation = false;
			m_LineAnimationCompleteCount = 0;
		}
	}

	public void finishLineAminationNow()
	{
		foreach (MelriRia.IAnimatedLineDrawer lineDrawer in m_animatedLineDrawers)
		{
			m_LineDrawer.finishLineAnimationNow(lineDrawer);
		}
	}

	/// <summary>
	/// The sound flag is stored in a field because the coroutine reads it both before and after its
	/// wait.
	/// </summary>
	public void ShootCoinsFromClassicMachine( float duration , MonoBehaviour caller , bool withSound )
	{
		f_isPlayCoinAnimationSound = withSound;
		caller.StartCoroutine( shootCoins( duration ) );
	}

	/// <summary>
	/// Rounds duration up to a 2, 4 or 6 second bucket, which picks both the trigger name and the
	/// wait. A duration of 3 gives "showCoins_4sec" and stops the sound after 4 seconds.
	/// </summary>
	IEnumerator shootCoins(  float duration )
	{
		GameObject coinFlowObject = GameObject.Find("coin_fall");
		Animator animator = coinFlowObject.GetComponent<Animator>();
		AudioSource coinsReleaseSound = coinFlowObject.GetComponent<AudioSource>();

		string animationTriggerTag = "showCoins_";
		float soundLength = 0f;
		if (duration <= 2f)
		{
			animationTriggerTag+="2sec";
			soundLength = 2f;
		}
		else if (duration <= 4f)
		{
			animationTriggerTag+="4sec";
			soundLength = 4f;
		}
		else
		{
			animationTriggerTag+="6sec";
			soundLength = 6f;
		}

		if( f_isPlayCoinAnimationSound )
			coinsReleaseSound.Play();

		animator.SetTrigger(animationTriggerTag);

		yield return new WaitForSeconds(soundLength);

		if( f_isPlayCoinAnimationSound )
			coinsReleaseSound.Stop();



	}

	public void BlinkPayTable( float duration, MonoBehaviour caller)
	{
		caller.StartCoroutine(blinkPayTableRoutine(duration));
		
	}

	/// <summary>
	/// The number of blinks is the whole-second part of duration. Each blink fades alpha to 0 and
	/// back to 1 over 0.5 seconds each, so 2.7 gives 2 blinks lasting 2 seconds, and anything below
	/// 1 gives none.
	/// </summary>
	IEnumerator blinkPayTableRoutine(float duration)
	{
		GameObject payTableForGroundGO = GameObject.Find("fg_pay_table");
		SpriteRenderer renderer = payTableForGroundGO.GetComponent<SpriteRenderer>();

		int numberOfBlinks = (int)duration;
		float delayBetweenBlinks = 0.5f;

		for (int i = 0; i < numberOfBlinks; i++)
		{
			GoTweenConfig colorFadeConfig = new GoTweenConfig();
			colorFadeConfig.setEaseType(GoEaseType.SineIn);
			ColorTweenProperty colorTween1 = new ColorTweenProperty("color", new Color(1f,1f,1f,0f),false);
			colorFadeConfig.addTweenProperty(colorTween1);
			GoTween colorFade = new GoTween(renderer.material, delayBetweenBlinks, colorFadeConfig);
			Go.addTween(colorFade);
			yield return new WaitForSeconds(delayBetweenBlinks);

			GoTweenConfig colorAddConfig = new GoTweenConfig();
			colorAddConfig.setEaseType(GoEaseType.SineIn);
			ColorTweenProperty colorTween2 = new ColorTweenProperty("color", new Color(1f,1f,1f,1f),false);
			colorAddConfig.addTweenProperty(colorTween2);
			GoTween colorAdd = new GoTween(renderer.material, delayBetweenBlinks, colorAddConfig);
			Go.addTween(colorAdd);
			yield return new WaitForSeconds(delayBetweenBlinks);
		}
	}
	
}
