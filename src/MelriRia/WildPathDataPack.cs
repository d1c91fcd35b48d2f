using UnityEngine;

namespace MelriRia
{
    /// <summary>
    /// This class sbould contain all the required info for replacing a serial symbol to a a wild one
    /// </summary>
    public class WildPathDataPack
    {
        /// <summary>
        /// x is the column and y is the row.
        /// </summary>
        public Vector2 columnAndRow;
        public bool shouldTransformToWild;

        public WildPathDataPack(Vector2 columnAndRow, bool shouldTransformWild)
        {
            this.columnAndRow = columnAndRow;
            this.shouldTransformToWild = shouldTransformWild;
        }
    }
}
