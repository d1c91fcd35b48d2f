/*
 * Bunny-hop result data in one of two shapes. addSideExperienceInitialData fills the board and
 * bunny position. A dice roll fills the move list, the roll value and the free-spin flag. The
 * fields of the other shape keep their defaults (null, 0 or false), and both shapes are tagged
 * BUNNY_HOP_DATA.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class BunnyHopSideExperienceResultData : ISideExperienceResultData
    {
        public BunnyHopSideExperienceBoard m_Board;
        public int m_BunnyPosition;
        public int m_DiceResult;
        public bool m_InFreeSpins;
        public List<BunnyHopSideExperienceMove> m_BunnyMoves;

        public BunnyHopSideExperienceResultData(BunnyHopSideExperienceBoard board, int bunnyPosition)
        {
            m_Board = board;
            m_BunnyPosition = bunnyPosition;
        }

        public BunnyHopSideExperienceResultData(List<BunnyHopSideExperienceMove> bunnyMoves, int diceResult, bool inFreeSpins)
        {
            // Keeps the caller's list object, which BunnyHopSideExperience clears and refills on
            // its next roll.
            m_BunnyMoves = bunnyMoves;
            m_DiceResult = diceResult;
            m_InFreeSpins = inFreeSpins;
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.BUNNY_HOP_DATA;
            }
        }
    }
}
