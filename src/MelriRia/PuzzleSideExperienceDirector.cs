/*
 * Turns a spin result into a puzzle win when a landed symbol carries puzzle-piece side data. Only
 * the before-lines hook produces a win; the other hooks return null or false, or do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PuzzleSideExperienceDirector : ISideExperienceDirector
    {
        /// <summary>
        /// Spin-end lines are never disabled for this experience.
        /// </summary>
        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }

        /// <summary>
        /// Scans symbols in list order and returns at the first one with PUZZLE_PIECE data, so
        /// later pieces in the same spin are ignored. The reward comes from the last PUZZLE_PIECE
        /// entry in the result set's side-experience data, or 0 if there is none; for example,
        /// entries with rewards 0 and 500 give 500. Returns null when no symbol carries a piece.
        /// </summary>
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            List<ResultSymbolData> resultSymbolDataList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();

            foreach(ResultSymbolData resultSymbolData in resultSymbolDataList)
            {
                foreach(ISideExperienceSymbolData sideExperience in resultSymbolData.sideExperiences)
                {
                    if(sideExperience.type == SideExperienceDataType.PUZZLE_PIECE)
                    {
                        PuzzleSideExperienceSymbolData puzzleData = (PuzzleSideExperienceSymbolData)sideExperience;
                        GameObject puzzlePieceObject = puzzleData.puzzlePieceObject;

                        // See if there is a reward
                        long winAmount = 0;
                        foreach (ISideExperienceResultData resultData in spinResult.resultSet.GetSideExperiencesResultData())
                        {
                            if (resultData.type == SideExperienceDataType.PUZZLE_PIECE)
                            {
                                PuzzleSideExperienceResultData puzzleResultData = (PuzzleSideExperienceResultData)resultData;
                                winAmount = puzzleResultData.reward;
                            }
                        }

                        return new PuzzleSideExperienceWin(puzzlePieceObject, puzzleData.puzzlePiece, puzzleData.puzzlePieceAtlas, winAmount);
                    }
                }
            }

            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
            // Do nothing
            
        }

        public IWin getExperienceWinForPosition( ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        
    }
}
