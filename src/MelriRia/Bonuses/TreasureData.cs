/*
 * Result of one card pick: the amount won and its treasure type, both fixed by the constructor.
 */
namespace MelriRia.Bonuses
{
    public class TreasureData
    {
        public TreasureData (int winAmount, TreasureType type)
        {
            this.type = type;
            this.winAmount = winAmount;
        }

        public TreasureType type { get; private set; }
        public int winAmount { get; private set; }
    }
}
