/*
 * Daily bonus prize kinds; the only member is a multiplier factor.
 */
namespace MelriRia
{
    public enum DailyBonusPrizeType
    {
        MULTIPLIER_FACTOR
    }
}
