/*
 * Creates a CoinRainWin before lines are shown, using the winAmount of the first COIN_RAIN entry
 * in the spin's side-experience result data. With no such entry it returns null. The other
 * director hooks return null or false, or do nothing.
 */
namespace MelriRia
{
    public class CoinRainDirector : ISideExperienceDirector
    {
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            // Returns on the first match, so any later COIN_RAIN entries are ignored.
            foreach (ISideExperienceResultData data in spinResult.resultSet.GetSideExperiencesResultData())
            {
                if (data.type == SideExperienceDataType.COIN_RAIN)
                {
                    CoinRainSideExperienceResultData coinRainResult = (CoinRainSideExperienceResultData)data;
                    return new CoinRainWin(coinRainResult.winAmount);
                }
            }
            return null;
        }

        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }
}
