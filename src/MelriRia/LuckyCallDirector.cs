/*
 * Supplies the Lucky Call win for a spin. It only acts after the payline wins are shown, by
 * finding the Lucky Call result data in the spin's side-experience results. Every other hook
 * returns null, false or does nothing.
 */
namespace MelriRia
{
    public class LuckyCallDirector : ISideExperienceDirector
    {
        public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
        {
            return null;
        }

        /*
			These methods should analyze the spinResult for data regarding itself and return a specified IWin
		*/
        public IWin getExperienceWinAfterLines(ISpinResult spinResult)
        {
            // Find returns the first entry tagged LUCKY_CALL_DATA, or null when there is none; the
            // as cast also gives null if that entry is not a LuckyCallData.
            LuckyCallData luckyCallData = (spinResult.resultSet.GetSideExperiencesResultData().Find(match => match.type == SideExperienceDataType.LUCKY_CALL_DATA) as LuckyCallData);
            if (luckyCallData != null)
            {
                // The wrapped amount is later shown by LuckyCallDisplay and passed to its
                // onWinEnd.
                return new LuckyCallWin(luckyCallData.win);
            }
            return null;
        }

        public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
        {
            return null;
        }

        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {

        }

        public bool disableSpinEndLines(ISpinResult spinResult)
        {
            return false;
        }
    }
}
