/*
 * Builds the Tesla side-experience win before paylines are shown. It collects every TESLA_DATA
 * entry from the spin's result symbols and, when at least one exists, wraps them with the spin's
 * sideExperincesWins in a TeslaSideExperienceWin. With no entries it returns null, and every other
 * hook returns null or false.
 */
using System.Collections.Generic;

namespace MelriRia
{
  public class TeslaSideExperienceDirector : ISideExperienceDirector
  {
    public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult) {
      List<ResultSymbolData> symbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
      List<TeslaSideExperienceSymbolData> symbolData = new List<TeslaSideExperienceSymbolData>();

      foreach (ResultSymbolData symbol in symbolsList) {
        foreach (ISideExperienceSymbolData experienceSymbolData in symbol.sideExperiences) {
          // The entry's type decides the cast, so a TESLA_DATA entry must be a
          // TeslaSideExperienceSymbolData.
          if (experienceSymbolData.type == SideExperienceDataType.TESLA_DATA) {
            TeslaSideExperienceSymbolData data = (TeslaSideExperienceSymbolData)experienceSymbolData;
            symbolData.Add(data);
          }
        }
      }

      if (symbolData.Count > 0) {
        return new TeslaSideExperienceWin(spinResult.sideExperincesWins, symbolData);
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

    public bool disableSpinEndLines(ISpinResult spinResult) {
      return false;
    }
  }
}
