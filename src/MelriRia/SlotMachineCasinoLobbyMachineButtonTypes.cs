/*
 * Three lobby button kinds: Machine 0, MoreGames 1, ComingSoon 2.
 */
namespace MelriRia
{
	public enum SlotMachineCasinoLobbyMachineButtonTypes
	{
		Machine,
		MoreGames,
		ComingSoon
	}
}
