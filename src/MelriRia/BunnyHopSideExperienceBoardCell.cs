/*
 * One board cell: a mutable type and an index fixed at construction.
 */
using UnityEngine;

namespace MelriRia
{
    public class BunnyHopSideExperienceBoardCell
    {
        public eBunnyHopCellType CellType { get; set; }
        public int CellIndex { get; private set; }

        public BunnyHopSideExperienceBoardCell(int index, eBunnyHopCellType cellType)
        {
            this.CellType = cellType;
            this.CellIndex = index;
        }
    }
}
