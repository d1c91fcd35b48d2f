/*
 * A gamble outcome holding a win amount and a bet, both read-write.
 */
namespace MelriRia
{
    public interface IGambleResult
    {
        long winAmount { get; set; }

        long bet { get; set; }
    }
}
