/*
 * Carries the puzzle reward into the result set on the spin that completes the puzzle.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class PuzzleSideExperienceResultData : ISideExperienceResultData {
    public PuzzleSideExperienceResultData(long reward) {
        this.reward = reward;
    }
    public long reward { get; private set; }

    public SideExperienceDataType type {
        get { return SideExperienceDataType.PUZZLE_EXPERIENCE; }
    }
}
}
