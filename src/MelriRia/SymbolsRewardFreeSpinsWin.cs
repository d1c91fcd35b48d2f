/*
 * Win record for the symbols-reward free spins side experience: a side-experience win with a fixed
 * amount of 0, plus an inFreeSpins flag.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class SymbolsRewardFreeSpinsWin : ISideExperienceWin
  {
    public bool inFreeSpins;

    public SIDE_WIN_TYPE getSideWinType() {
      return SIDE_WIN_TYPE.SYMBOLS_REWARD_FREE_SPINS_WIN;
    }

    public WIN_TYPE getWinType() {
      return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public long getWinAmount() {
      return 0;
    }

    public List<ISideExperienceResultData> SideExperienceResultData {
      get; set;
    }

  }
}
