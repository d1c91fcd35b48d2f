/*
 * Produces a SymbolsRewardFreeSpinsWin only at the before-scatter-display position, and only when
 * the spin's result set carries SYMBOLS_REWARD_FREE_SPINS data; every other position and callback
 * returns null or does nothing.
 */
namespace MelriRia{
	public class SymbolsRewardFreeSpinsSideExperienceDirector : ISideExperienceDirector{

		#region ISideExperienceDirector implementation

		public SymbolsRewardFreeSpinsSideExperienceDirector ()
		{
		}
		public bool disableSpinEndLines (ISpinResult spinResult)
		{
			return false;
		}
		public IWin getExperienceWinBeforeLineDisplay (ISpinResult spinResult)
		{
			return null;
		}
		public IWin getExperienceWinAfterLines (ISpinResult spinResult)
		{
			return null;
		}
		public IWin getExperienceWinForPosition (ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if(winPosition == SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY){
				// Find returns the first matching entry, or null when there is none.
				ISideExperienceResultData resultData = spinResult.resultSet.GetSideExperiencesResultData()
				                                              .Find(data => data.type == SideExperienceDataType.SYMBOLS_REWARD_FREE_SPINS);
				if(resultData != null){
					// inFreeSpins is true when the spin's freeSpins count is above zero.
					return new SymbolsRewardFreeSpinsWin(){
						inFreeSpins = spinResult.freeSpins > 0
					};
				}
			}
			return null;
		}
		public void addExperienceDataToWin (ISpinResult spinResult, IWin win)
		{
		}
		#endregion


	}
}
