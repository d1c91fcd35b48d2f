/*
 * Carries the grid positions of the symbols to cascade as CASCADE_MACHINE result data, keeping the
 * caller's list object as given.
 */
using UnityEngine;
using MelriRia;
using System.Collections.Generic;

public class CascadeSideExperienceData : ISideExperienceResultData
{
    public List<Vector2> symbolsToCascade;

    public CascadeSideExperienceData(List<Vector2> symbolsToCascade)
    {
        this.symbolsToCascade = symbolsToCascade;
    }

    public SideExperienceDataType type
    {
        get
        {
            return SideExperienceDataType.CASCADE_MACHINE;
        }
    }
}
