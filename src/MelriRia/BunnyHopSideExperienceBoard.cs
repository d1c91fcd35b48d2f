/*
 * Game-side board model: an array of typed cells. It can be created all NONE, copied from another
 * board, or reshuffled. Shuffling picks each type from the populate odds through
 * Tools.getRandomProperty. Cell 0, which the controller treats as the goal it passes, is never
 * reshuffled.
 */
using UnityEngine;

namespace MelriRia
{
    public class BunnyHopSideExperienceBoard
    {
        private BunnyHopSideExperienceBoardCell[] m_BoardCells;
        BunnyHopSideExperienceConfiguration.BunnyHopCellPopulateOdds[] m_BunnyHopCellPopulateOddsArray;

        public BunnyHopSideExperienceBoard(int boardSize, BunnyHopSideExperienceConfiguration.BunnyHopCellPopulateOdds[] bunnyHopCellPopulateOddsArray)
        {
            m_BunnyHopCellPopulateOddsArray = bunnyHopCellPopulateOddsArray;

            // boardSize must be at least 1, since cell 0 is written directly.
            m_BoardCells = new BunnyHopSideExperienceBoardCell[boardSize];
            m_BoardCells[0] = new BunnyHopSideExperienceBoardCell(0, eBunnyHopCellType.NONE);

            for (int i = 1; i < boardSize; i++)
            {
                m_BoardCells[i] = new BunnyHopSideExperienceBoardCell(i, eBunnyHopCellType.NONE);
            }
        }

        /// <summary>
        /// Builds new cell objects, so later changes to the copy leave the source board untouched.
        /// </summary>
        public BunnyHopSideExperienceBoard(BunnyHopSideExperienceBoard board, BunnyHopSideExperienceConfiguration.BunnyHopCellPopulateOdds[] bunnyHopCellPopulateOddsArray)
        {
            m_BunnyHopCellPopulateOddsArray = bunnyHopCellPopulateOddsArray;

            m_BoardCells = new BunnyHopSideExperienceBoardCell[board.BoardSize];
            for(int i = 0; i < board.BoardSize ; i++)
            {
                m_BoardCells[i] = new BunnyHopSideExperienceBoardCell(i, board.getCellType(i));
            }
        }

        public void ShuffleBoard()
        {
            // Starts at 1, so cell 0 keeps its current type.
            for (int a = 1; a < this.BoardSize; a++)
            {
                this.m_BoardCells[a].CellType = Tools.getRandomProperty<BunnyHopSideExperienceConfiguration.BunnyHopCellPopulateOdds>(m_BunnyHopCellPopulateOddsArray).type;
            }
        }

        public int BoardSize
        {
            get
            {
                return this.m_BoardCells.Length;
            }
        }

        /// <summary>
        /// An index outside 0..BoardSize-1 throws from the array access.
        /// </summary>
        public eBunnyHopCellType getCellType(int index)
        {
            return m_BoardCells[index].CellType;
        }

        public void setCellType(int index, eBunnyHopCellType type)
        {
            m_BoardCells[index].CellType = type;
        }
    }
}
