/*
 * Gives read and write access to the symbol linked with a challenge.
 */
namespace MelriRia
{
    public interface IChallengeSymbolData
    {
        Symbol Symbol { get; set; }
    }
}
