/*
 * Decides at random whether a spin bursts and which grid cells burst, then removes those cells and
 * moves each reel's remaining symbols toward the end of that reel. addDataToResultSet makes the
 * draw, picks one to three random main cells and widens each to itself plus its four orthogonal
 * neighbours. It keeps both lists in fields and attaches them to the result set. shouldCollapse
 * counts the cascade and reports the draw. collapseResultSet reads the stored positions, so
 * addDataToResultSet must have run before it. reset clears the counter and the stored positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriRia;
using UnityEngine;

public class BurstingLogic : ICascadeLogic
{
	int currentCascadeNum;
	/// <summary>
	/// Once shouldCollapse has raised currentCascadeNum to this limit of 1, every later draw in
	/// addDataToResultSet is false until reset.
	/// </summary>
	int maxNumOfCascades = 1;
	int maxNumberOfMainCollapses = 3;
	List<Vector2> _symbolsToCascade;
	List<Vector2> _mainExplosions;
	float chanceForCascade = 0.5f;
	bool isInCascade;
	public BurstingLogic() { }

	public void reset()
	{
		currentCascadeNum = 0;
		_symbolsToCascade = null;
		_mainExplosions = null;
	}

	public void addExtension(ICascadeLogicExtension extension){ }

	public bool shouldCollapse(CascadingSpinResult results)
	{
		currentCascadeNum++;
		return isInCascade;
	}

	public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<WinningSymbolsCombination> lineWins)
	{
		ResultSymbolData[][] tmp = resultSet;
		var cascadingSymbols = _symbolsToCascade;

		// The cells are nulled in the caller's array, because tmp and resultSet refer to the same
		// array.
		foreach (var symbol in cascadingSymbols)
		{
			resultSet[(int)symbol.x][(int)symbol.y] = null;
        }

		int[] numOfSymbolsToRemovePerReel = new int[resultSet.Length];

		// The positions are unique, because getAllCollapsesByMainCollapses skips repeats. So each
		// reel's count equals the cells nulled in it, and the copy below fits the reel exactly.
		foreach (var cascasdingSymbol in cascadingSymbols)
		{
			numOfSymbolsToRemovePerReel[(int)cascasdingSymbol.x]++;
		}

		var cascadeResultSet = new ResultSymbolData[resultSet.Length][];
		for (int i = 0; i < cascadeResultSet.Length; i++)
		{
			cascadeResultSet[i] = new ResultSymbolData[resultSet[i].Length];
		}

		for (int i = 0; i < tmp.Length; i++)
		{
			int numOfSymbolsToRemove = numOfSymbolsToRemovePerReel[i];


			for (int j = 0; j < numOfSymbolsToRemovePerReel[i]; j++)
			{
				cascadeResultSet[i][j] = null;
			}

			var tmpCascading = new List<ResultSymbolData>();
			for (int j = 0; j < resultSet[i].Length; j++)
			{
				if (resultSet[i][j] != null){
					tmpCascading.Add(resultSet[i][j]);
				}
			}

			// Remaining symbols keep their order and fill from index numOfSymbolsToRemove onward,
			// leaving that many nulls at the start. For example, a reel [a,b,c,d,e] with b and d
			// removed becomes [null,null,a,c,e].
			int cascadingIndex = numOfSymbolsToRemove;
			for (int j = 0; j < tmpCascading.Count; j++)
			{
				cascadeResultSet[i][cascadingIndex] = tmpCascading[j];
				cascadingIndex++;
			}
		}
		// Clearing the flag makes shouldCollapse report false until addDataToResultSet draws
		// again.
		isInCascade = false;
		return cascadeResultSet;
	}

	public void addDataToResultSet(ResultSet resultSet)
	{
		if (currentCascadeNum < maxNumOfCascades)
		{
			// Unity's float Range includes both ends, and draws below 0.5 count as a burst.
			bool isBursting = UnityEngine.Random.Range(0.0f, 1.0f) < chanceForCascade;
			isInCascade = isBursting;
		}
		else
		{
			isInCascade = false;
		}

		if (isInCascade)
		{
			_mainExplosions = getMainCollapses(resultSet.actualSymbols);
			_symbolsToCascade = getAllCollapsesByMainCollapses(resultSet.actualSymbols, _mainExplosions);
			resultSet.AddSideExperienceResultData(new BurstingResultData(_symbolsToCascade, _mainExplosions));
		}
	}

	private List<Vector2> getAllCollapsesByMainCollapses(ResultSymbolData[][] resultSet, List<Vector2> mainCollapses)
	{
		var cascasingElements = new List<Vector2>();
		// Each offset is a step in reel and row. Together they cover the cell itself and its four
		// orthogonal neighbours, so each main cell bursts at most five cells.
		var neighboringPositions = new Vector2[] {
			new Vector2(0, 0), // the original symbol should be counted as a neighboring position
			new Vector2(1, 0),
			new Vector2(0, 1),
			new Vector2(-1, 0),
			new Vector2(0, -1),
		};

		foreach (var mainCollapse in mainCollapses)
		{
			foreach (var neighboringPosition in neighboringPositions)
			{
				var possibleExplodingPosition = mainCollapse + neighboringPosition;
				// The order of the checks matters. canExplode reads the grid only after isInRange
				// has passed, and Contains stops a cell shared by two main cells from being listed
				// twice.
				if (isInRange(resultSet, possibleExplodingPosition)
					&& !cascasingElements.Contains(possibleExplodingPosition)
					&& canExplode(resultSet[(int)possibleExplodingPosition.x][(int)possibleExplodingPosition.y]))
					{
						cascasingElements.Add(possibleExplodingPosition);
					}
			}
		}
		return cascasingElements;
	}

	private bool isInRange(ResultSymbolData[][] array, Vector2 position)
	{
		// The row bound comes from the reel that x selects, so reels of different lengths are
		// handled. The reel index is tested first, so that read stays in bounds.
		if (position.x >= 0 && position.x < array.Length &&
			position.y >= 0 && position.y < array[(int)position.x].Length)
		{
			return true;
		}
		return false;
	}

	private List<Vector2> getMainCollapses(ResultSymbolData[][] resultSet)
	{
		int explosions = getNumerOfExplostions();
		var cascadingElements = new List<Vector2>();
		for (int explosion = 0; explosion < explosions; explosion++)
		{
			int explosionAttempts = 0;
			Vector2 possibleExplosionPosition;
			// Draws random cells until one is both unused and able to explode. After 10000 failed
			// draws this main collapse is dropped, so fewer cells than requested can be returned,
			// and none if no cell passes canExplode.
			do
			{
				int reelIndex = UnityEngine.Random.Range(0, resultSet.Length);
				int symbolIndex = UnityEngine.Random.Range(0, resultSet[reelIndex].Length);

				possibleExplosionPosition = new Vector2(reelIndex, symbolIndex);
				explosionAttempts++;
				if(!cascadingElements.Contains(possibleExplosionPosition) 
					&& canExplode(resultSet[(int)possibleExplosionPosition.x][(int)possibleExplosionPosition.y])){
						break;
					}
			} while (explosionAttempts < 10000);
			if (explosionAttempts < 10000)
			{
				cascadingElements.Add(possibleExplosionPosition);
			}
		}
		return cascadingElements;
	}

	private int getNumerOfExplostions()
	{
		// Unity's int Range excludes its upper bound, so with maxNumberOfMainCollapses at 3 this
		// gives 1, 2 or 3.
		return UnityEngine.Random.Range(0, maxNumberOfMainCollapses) + 1;
	}

	private bool canExplode(ResultSymbolData symbol)
	{
		// Both the main cells and their neighbours must pass this test. A cell whose
		// symbolIdentifier is 8 or more never bursts.
		return symbol.symbolIdentifier < 8;
	}
}
