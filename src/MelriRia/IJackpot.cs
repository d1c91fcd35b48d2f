/*
 * Defines a jackpot that reports its type and whether it shows a win screen, pays by match count,
 * and reacts to each spin.
 */
namespace MelriRia
{
	public interface IJackpot
	{
		eJackpotType JackpotType { get; }
		bool shouldDisplayJackpotWinScreen { get; }
		long getWinAmountByNumOfMatches(int numberOfMatches);
		void onSpin();
	}
}
