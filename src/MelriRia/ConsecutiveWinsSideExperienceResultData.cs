/*
 * Streak entry added to a result set after each spin and cascade evaluation. In free spins the
 * reported streak can be 0 while the experience keeps its stored streak. IsInFreeSpins records
 * which mode the spin ran in.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceResultData : ISideExperienceResultData
    {
        public ConsecutiveWinsSideExperienceResultData(int winningStreak, bool isInFreeSpins)
        {
            WinningStreak = winningStreak;
            IsInFreeSpins = isInFreeSpins;
        }

        public int WinningStreak { get; set; }
        public bool IsInFreeSpins { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.CONSECUTIVE_WINS;
            }
        }
    }
}
