/*
 * Holds a puzzle win for the displayer: the reel piece object, the item id it fills in the frame,
 * the postcard atlas name and the reward, all fixed at construction. It reports itself as a
 * SIDE_EXPERIENCE win with side type PUZZLE_WIN, which the displayer checks before casting. Result
 * data can be attached later through the property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PuzzleSideExperienceWin : ISideExperienceWin
    {

        private GameObject puzzlePiece;
        private long winAmount;
        private string itemID;
        private string atlasName;

        private List<ISideExperienceResultData> _sideExperienceResultData;

        public PuzzleSideExperienceWin(GameObject puzzlePiece, string itemID, string atlasName, long winAmount)
        {
            this.puzzlePiece = puzzlePiece;
            this.winAmount = winAmount;
            this.itemID = itemID;
            this.atlasName = atlasName;
        }

        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.PUZZLE_WIN;
        }

        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        public long getWinAmount()
        {
            // Zero means the piece does not complete the puzzle; the displayer treats any other
            // value as completion.
            return winAmount;
        }

        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get { return _sideExperienceResultData; }
            set { this._sideExperienceResultData = value; }
        }

        public GameObject getPuzzlePieceObject()
        {
            return puzzlePiece;
        }

        public string getItemID()
        {
            return itemID;
        }

        public string getAtlasName()
        {
            return atlasName;
        }
    }
}
