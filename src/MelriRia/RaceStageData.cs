/*
 * Wraps a RaceManager as stage data tagged RACE_DATA, so stage code can reach the race through
 * IStageData.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class RaceStageData : IStageData
{
    public RaceManager raceManager { get; private set; }

    public RaceStageData(RaceManager raceManagerInstance)
    {
        raceManager = raceManagerInstance;
    }

    public eStageDataType getStageDataType()
    {
        return eStageDataType.RACE_DATA;
    }
}
}
