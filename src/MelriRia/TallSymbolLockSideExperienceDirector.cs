/*
 * Builds the tall-symbol-lock win before paylines are shown. It collects every TALL_SYMBOL_LOCK
 * entry across the spin's result symbols, in list order, into one TallSymbolLockSideExperienceWin.
 * The other hooks return null or false, so this experience gives no win after lines or for a
 * position.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class TallSymbolLockSideExperienceDirector : ISideExperienceDirector
  {
    public bool disableSpinEndLines(ISpinResult spinResult) {
      return false;
    }

    public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult) {
      List<ResultSymbolData> symbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
      List<TallSymbolLockSideExperienceSymbolData> symbolData = new List<TallSymbolLockSideExperienceSymbolData>();

      foreach (ResultSymbolData symbol in symbolsList) {
        foreach (ISideExperienceSymbolData experienceSymbolData in symbol.sideExperiences) {
          if (experienceSymbolData.type == SideExperienceDataType.TALL_SYMBOL_LOCK) {
            TallSymbolLockSideExperienceSymbolData data = (TallSymbolLockSideExperienceSymbolData) experienceSymbolData;
            symbolData.Add(data);
          }
        }
      }

      // With no entries the method returns null rather than an empty win.
      if (symbolData.Count > 0) {
        return new TallSymbolLockSideExperienceWin(symbolData);
      }
      return null;
    }

    public IWin getExperienceWinAfterLines(ISpinResult spinResult) {
      return null;
    }

    public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition) {
      return null;
    }

    public void addExperienceDataToWin(ISpinResult spinResult, IWin win) { }
  }
}
