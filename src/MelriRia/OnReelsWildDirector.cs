using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// This class contains the data for the on reels wild sideExperience director.
	/// This will be given to every SpinResult throughout the game and given to be used by the
	/// presentation layer (Displayers).
	/// </summary>
	public class OnReelsWildDirector : ISideExperienceDirector
	{
		private ReelSystem reelSystem;

		public OnReelsWildDirector(ReelSystem reelSystem)
		{
			this.reelSystem = reelSystem;
		}

		/// <summary>
		/// Disables the spin end lines.
		/// </summary>
		/// <returns><c>true</c>, if spin end lines was disabled, <c>false</c> otherwise.</returns>
		/// <param name="spinResult">Spin result.</param>
		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}

		/// <summary>
		/// Gets the experience win before line display.
		/// </summary>
		/// <returns>The experience win before line display.</returns>
		/// <param name="spinResult">Spin result.</param>
		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		/// <summary>
		/// Gets the experience win after lines.
		/// </summary>
		/// <returns>The experience win after lines.</returns>
		/// <param name="spinResult">Spin result.</param>
		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		/// <summary>
		/// Adds the experience data to win.
		/// </summary>
		/// <param name="spinResult">Spin result.</param>
		/// <param name="win">Win.</param>
		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		/// <summary>
		/// Gets the experience win for position.
		/// </summary>
		/// <returns>The experience win for position.</returns>
		/// <param name="spinResult">Spin result.</param>
		/// <param name="winPosition">Win position.</param>
		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{

			if (winPosition == SideExperienceWinPosition.AFTER_SCATTER_DISPLAY)
			{
				List<ResultSymbolData> resultSymbolDataList = spinResult.resultSet.actualSymbolsArray.getResultSymbolsList();
				List<OnReelsWildSymbolData> onReelsWildSymbolList = new List<OnReelsWildSymbolData>();

				// Only the wilds on the reels are included, so without a wild there is no win.
				foreach (Reel reel in reelSystem.reelsList)
				{
					foreach (Symbol symbol in reel.symbolList)
					{
						if (symbol.symbolIndex != (int)OddsData.SYMBOLS.WILD)
							continue;
						// IsInFreeSpin is false here because this data drives display only, not
						// odds.
						OnReelsWildSymbolData onReelsWildSymbolData = new OnReelsWildSymbolData(false);
						onReelsWildSymbolData.Symbol = symbol; // add the symbol to the sideexperience so that animations etc.
																//for the particular symbol can be retrieved in the displayer class
						onReelsWildSymbolData.Reel = reel;
						onReelsWildSymbolList.Add(onReelsWildSymbolData);
					}
				}

				if (onReelsWildSymbolList.Count > 0)
				{

					return new OnReelsWildWin(onReelsWildSymbolList);
				}
			}

			return null;
		}

	}
}
