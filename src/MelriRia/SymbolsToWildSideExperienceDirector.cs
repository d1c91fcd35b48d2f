/*
 * Builds the symbols-to-wild win before paylines are shown. It gathers every
 * SYMBOLS_TO_WILD_EXPERIENCE entry from the result symbols and copies the shared symbol tag from
 * the spin's matching result data. It returns no win after lines or for a position, and never
 * disables end-of-spin lines.
 */
using System;

namespace MelriRia
{
  public class SymbolsToWildSideExperienceDirector : ISideExperienceDirector
  {
    /// <summary>
    /// Matches result data of the symbols-to-wild type; Find returns the first such entry.
    /// </summary>
    private static Predicate<ISideExperienceResultData> can = (match) => match.type == SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE;

    public bool disableSpinEndLines(ISpinResult spinResult) {
      return false;
    }

    public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult) {
      var winToReturn = new SymbolsToWildSideExperienceWin();
      var symbolsList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

      foreach (var symbol in symbolsList) {
        foreach (var experienceSymbolData in symbol.sideExperiences) {
          if (experienceSymbolData.type == SideExperienceDataType.SYMBOLS_TO_WILD_EXPERIENCE) {
            var data = (SymbolsToWildSideExperienceSymbolData) experienceSymbolData;
            winToReturn.symbolsData.Add(data);
          }
        }
      }

      //Get data result
      var staticData = (SymbolsToWildSideExperienceResultData)spinResult.resultSet.GetSideExperiencesResultData()
                                                                                 .Find(can);
      // A win is returned even when no symbol carried the experience, so symbolsData may be empty.
      winToReturn.sharedSymbolTag = staticData.sharedSymbolTag;

      return winToReturn;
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
