/*
 * Carries the extra win that line multipliers added to a spin; a record is only created when that
 * extra is above zero.
 */
namespace MelriRia
{
    public class WildWinLineMultiplierSideExperienceResultData : ISideExperienceResultData
    {
        public long WinAmount { get; set; }

        public WildWinLineMultiplierSideExperienceResultData(long winAmount)
        {
            WinAmount = winAmount;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.WILD_LINE_WIN_MULTIPLIER; }
        }
    }
}
