/*
 * Carries one spin's respin result: the respin symbol, the triggering symbol and the number of
 * spins awarded. All three are fixed at construction because the setters are private. The director
 * and disableSpinEndLines find it by its RESPIN_EXPERIENCE type.
 */
namespace MelriRia
{
    public class RespinSideExperienceResultData : ISideExperienceResultData
    {
        public string respinSymbol { get; private set; }
        public string triggeringSymbol { get; private set; }
        public int spins { get; private set; }

        public RespinSideExperienceResultData(string respin_symbol, int spins_reward, string triggering_symbol)
        {
            this.triggeringSymbol = triggering_symbol;
            this.respinSymbol = respin_symbol;
            this.spins = spins_reward;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.RESPIN_EXPERIENCE; }
        }
    }
}
