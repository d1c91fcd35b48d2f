/*
 * Carries the outcome of a bursting side experience as two lists of grid positions, one for the
 * symbols to cascade and one for the main explosions. It is tagged as BURSTING_MACHINE result
 * data, and the constructor keeps the caller's list objects as given.
 */
using UnityEngine;
using MelriRia;
using System.Collections.Generic;

public class BurstingResultData : ISideExperienceResultData
{
    public List<Vector2> symbolsToCascade;
    public List<Vector2> mainExplosions;

    public BurstingResultData(List<Vector2> symbolsToCascade, List<Vector2> mainExplosions)
    {
        this.symbolsToCascade = symbolsToCascade;
        this.mainExplosions = mainExplosions;
    }

    public SideExperienceDataType type
    {
        get
        {
            return MelriRia.SideExperienceDataType.BURSTING_MACHINE;
        }
    }
}
