/*
 * Decides whether a spin result should collapse and builds the collapsed grid. shouldCollapse
 * combines line wins with each extension's verdict and stores the outcome; collapseResultSet
 * removes the winning and extension-chosen cells and packs each row's survivors;
 * addDataToResultSet then reports the removed cells. The flag and the removed-cell list stay
 * shared between these calls until reset clears them.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class CascadingLogic : ICascadeLogic
{
    bool isInCascade;
    List<Vector2> _symbolsToCascade;

    private List<ICascadeLogicExtension> extensions = new List<ICascadeLogicExtension>();

    public CascadingLogic()
    {

    }

    public void addExtension(ICascadeLogicExtension extension)
    {
        extensions.Add(extension);
    }

    public void reset()
    {
        isInCascade = false;
        _symbolsToCascade = null;
    }

    public bool shouldCollapse(CascadingSpinResult results)
    {
        bool shouldCascade = false;

        if (results.lineWinsList.Count > 0)
        {
            shouldCascade = true;
        }

        // Every extension is asked, with no early exit after a yes, because each one refreshes its
        // own per-spin state here.
        foreach (ICascadeLogicExtension extension in extensions)
        {
            if (extension.shouldCascade(results))
            {
                shouldCascade = true;
            }
        }

        isInCascade = shouldCascade;

        return isInCascade;
    }

    public ResultSymbolData[][] collapseResultSet(ResultSymbolData[][] resultSet, List<WinningSymbolsCombination> lineWins)
    {
        // rs is the same array as resultSet, so the nulling below also changes the caller's grid,
        // and the survivor scan further down relies on reading those nulls.
        ResultSymbolData[][] rs = resultSet;
        List<Vector2> combinations = new List<Vector2>();
        
        foreach (WinningSymbolsCombination lineWin in lineWins)
        {
            foreach (Vector2 point in lineWin.winningSymbols)
            {
                if (!combinations.Contains(point))
                {
                    combinations.Add(point);
                }
            }
        }

        // Extensions are asked before any cell is nulled, so they see the grid as it was passed
        // in.
        foreach (ICascadeLogicExtension extension in extensions)
        {
            List<Vector2> sympolsToCascade = extension.getCascadeSymbolsToCascade(resultSet);
            
            foreach (Vector2 point in sympolsToCascade)
            {
                if (!combinations.Contains(point))
                {
                    combinations.Add(point);
                }
            }
        }

        _symbolsToCascade = new List<Vector2>(combinations);
                    
        foreach (var point in _symbolsToCascade)
        {
            rs[(int)point.x][(int)point.y] = null;
        }

        int[] numRemovedPerRow = new int[resultSet.Length];

        // Counting from the deduplicated list keeps each row's count equal to the nulls actually
        // made; a repeated point would push survivors past the row's end.
        foreach (Vector2 point in combinations) numRemovedPerRow[(int)point.x]++;

        ResultSymbolData[][] newResultSet = new ResultSymbolData[resultSet.Length][];

        for (int i = 0; i < newResultSet.Length; i++)
        {
            newResultSet[i] = new ResultSymbolData[resultSet[i].Length];
        }

        // Survivors keep their order and move to the high end of each row, with the freed slots as
        // leading nulls: a row of five with indices 1 and 3 removed becomes [null, null, a0, a2,
        // a4].
        for (int row = 0; row < rs.Length; row++)
        {
            int newItemIndex = numRemovedPerRow[row];
            for (int i = 0; i < numRemovedPerRow[row]; i++) newResultSet[row][i] = null;
            List<ResultSymbolData> notNullItems = new List<ResultSymbolData>();
            for (int i = 0; i < resultSet[row].Length; i++)
            {
                if (resultSet[row][i] != null)
                {
                    notNullItems.Add(resultSet[row][i]);
                }
            }

            int itemIndex = newItemIndex;
            for (int item = 0; item < notNullItems.Count; item++)
            {
                newResultSet[row][itemIndex] = notNullItems[item];
                itemIndex++;
            }
        }

        return newResultSet;
    }

    public void addDataToResultSet(ResultSet resultSet)
    {
        // Data is added only once a collapse list exists and the latest shouldCollapse returned
        // true.
        if (_symbolsToCascade != null)
            if (isInCascade)
            {
                resultSet.AddSideExperienceResultData(new CascadeSideExperienceData(_symbolsToCascade));
            }
    }
}
