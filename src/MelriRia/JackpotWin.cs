/*
 * Holds a jackpot win. The amount, jackpot tier and win-screen flag come from the constructor, and
 * the win type is always JACKPOT.
 */
using System.Collections.Generic;
namespace MelriRia
{
	public class JackpotWin : IWin
	{
		private WIN_TYPE winType;
		private long winAmount;
		private eJackpotType jackpotType;
		private List<ISideExperienceResultData> _sideExperienceResultData;
		
		public JackpotWin(long winAmount, eJackpotType jackpotType, bool shouldDisplayWinScreen = true)
		{
			winType = WIN_TYPE.JACKPOT;
			ShouldDisplayWinScreen = shouldDisplayWinScreen;
			
			this.winAmount = winAmount;
			this.jackpotType = jackpotType;
		}
		
		public eJackpotType JackpotType
		{
			get { return jackpotType; }
		}
		
		public WIN_TYPE getWinType()
		{
			return winType;
		}
		
		public long getWinAmount()
		{
			return winAmount;
		}

		/// <summary>
		/// Defaults to true through the constructor argument. The public setter lets callers change
		/// it after construction.
		/// </summary>
		public bool ShouldDisplayWinScreen { get; set; }

		public List<ISideExperienceResultData> SideExperienceResultData
		{
			get { return _sideExperienceResultData; }
			set { _sideExperienceResultData = value; }
		}
	}
}
