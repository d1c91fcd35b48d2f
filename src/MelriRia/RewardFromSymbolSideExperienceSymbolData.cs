/*
 * Marker attached to each symbol counted toward a reward-from-symbol trigger; symbol and reel are
 * left unset here.
 */
namespace MelriRia
{
    public class RewardFromSymbolSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public RewardFromSymbolSideExperienceSymbolData()
        {
        }


        public Symbol symbol { get; set; }

        public Reel reel { get; set; }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.REWARD_FROM_SYMBOL; }
        }

    }

}
