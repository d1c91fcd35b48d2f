/*
 * Carries the state of a consecutive-wins step from the director to the displayer: the streak
 * length, whether free spins are on, the symbols to copy and the build-up symbols to turn wild. It
 * is a side-experience win of the consecutive-wins type whose amount is always zero.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ConsecutiveWinsWin : ISideExperienceWin
    {
        public int WinningStreak {get; set;}
        public bool IsInFreeSpins {get; set;} 
        public List<ConsecutiveWinsSideExperienceSymbolData> SymbolsSideExperienceData {get; set;}
        public List<ConsecutiveWinsSideExperienceSymbolData> BuildUpSymbolsSideExperienceData {get; set;}
        
        public ConsecutiveWinsWin(int winningStreak, bool inFreeSpins, List<ConsecutiveWinsSideExperienceSymbolData> symbolsSideExperienceData, List<ConsecutiveWinsSideExperienceSymbolData> buildUpSymbols)
        {
            SymbolsSideExperienceData = symbolsSideExperienceData;
            BuildUpSymbolsSideExperienceData = buildUpSymbols;
            WinningStreak = winningStreak;
            IsInFreeSpins = inFreeSpins;
        }
        
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }
        
        /// <summary>
        /// Always 0, so the displayer's onWinEnd call adds no amount.
        /// </summary>
        public long getWinAmount()
        {
            return 0L;
        }

        public List<ISideExperienceResultData> SideExperienceResultData {get; set;}

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.CONSECUTIVE_WINS_WIN;
        }
    }
}
