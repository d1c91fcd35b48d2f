/*
 * Per-symbol respin state kept in a symbol's sideExperiences list, where the director collects it
 * and the displayer reads the run flags and the remaining count. The constructor leaves symbol
 * unset.
 */
namespace MelriRia
{
    public class RespinSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public Symbol symbol;
        public bool isFirstRun;
        public bool isLastRun;
        public int spinsRemaining;

        public RespinSideExperienceSymbolData(bool isFirstRun, bool isLastRun, int spinsRemaining)
        {
            this.isFirstRun = isFirstRun;
            this.isLastRun = isLastRun;
            this.spinsRemaining = spinsRemaining;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.RESPIN_EXPERIENCE; }
        }
    }
}
