/*
 * Carries the reward-from-symbol win from director to displayer. It holds the symbols that
 * triggered the win and the spin's result data, whose m_WinAmount is the amount reported.
 * SideExperienceResultData is not set by the constructor and stays null until assigned.
 */
using System.Collections.Generic;
namespace MelriRia
{
    public class RewardFromSymbolSideExperienceWin : ISideExperienceWin
    {
        public RewardFromSymbolSideExperienceWin(List<RewardFromSymbolSideExperienceSymbolData> symbolList, RewardFromSymbolSideExperienceResultData resultData)
        {
            SymbolList = symbolList;
            ResultData = resultData;
        }

        public List<RewardFromSymbolSideExperienceSymbolData> SymbolList { get; set; }
        public RewardFromSymbolSideExperienceResultData ResultData { get; set; }
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }
		public long getWinAmount (){
            return ResultData.m_WinAmount;
		}
		public List<ISideExperienceResultData> SideExperienceResultData {
			get;
			set;
		}

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN;
        }
    }
}
