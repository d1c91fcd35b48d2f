/*
 * Defines a jackpot display item that takes an amount and a qualified flag and reports its jackpot
 * type.
 */
namespace MelriRia
{
	public interface IProgressiveJackpotItem
	{
		void SetJackpotAmount(long amount);
		void SetJackpotQualifiedStatus(bool status);
		eJackpotType JackpotType { get; }
	}
}
