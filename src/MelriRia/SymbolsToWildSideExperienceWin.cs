/*
 * Win record for the symbols-to-wild side experience, filled by its director with per-symbol data
 * and the shared symbol tag. Its amount is always 0, and symbolsData starts as an empty list so
 * entries can be added at once.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class SymbolsToWildSideExperienceWin : ISideExperienceWin
  {
    public string sharedSymbolTag;
    public List<SymbolsToWildSideExperienceSymbolData> symbolsData = new List<SymbolsToWildSideExperienceSymbolData>();
    private List<ISideExperienceResultData> _sideExperienceResultData;

    public WIN_TYPE getWinType() {
      return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public long getWinAmount() {
      return 0;
    }

    public List<ISideExperienceResultData> SideExperienceResultData {
      get {
        return _sideExperienceResultData;
      }

      set {
        _sideExperienceResultData = value;
      }
    }

    public SIDE_WIN_TYPE getSideWinType() {
      return SIDE_WIN_TYPE.SYMBOLS_TO_WILD_WIN;
    }
  }
}
