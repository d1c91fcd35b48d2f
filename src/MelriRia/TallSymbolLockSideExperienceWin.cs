/*
 * Carries the tall-symbol-lock symbol entries from the director to the displayer as a
 * side-experience win of type TALL_SYMBOL_LOCK_WIN with an amount of 0. The list is set once in
 * the constructor, and SideExperienceResultData is a plain stored property.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class TallSymbolLockSideExperienceWin : ISideExperienceWin
  {
    public List<TallSymbolLockSideExperienceSymbolData> symbolsSideExperienceData { get; private set; }

    public TallSymbolLockSideExperienceWin(List<TallSymbolLockSideExperienceSymbolData> symbolsSideExperienceData) {
      this.symbolsSideExperienceData = symbolsSideExperienceData;
    }

    public SIDE_WIN_TYPE getSideWinType() {
      return SIDE_WIN_TYPE.TALL_SYMBOL_LOCK_WIN;
    }

    public WIN_TYPE getWinType() {
      return WIN_TYPE.SIDE_EXPERIENCE;
    }

    public long getWinAmount() {
      return 0;
    }
    
    private List<ISideExperienceResultData> _sideExperienceResultData;

    public List<ISideExperienceResultData> SideExperienceResultData {
      get {
        return _sideExperienceResultData;
      }

      set {
        _sideExperienceResultData = value;
      }
    }
  }
}
