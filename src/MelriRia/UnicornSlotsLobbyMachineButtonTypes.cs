/*
 * Three lobby button kinds: Machine at 0, MoreGames at 1, ComingSoon at 2.
 */
namespace MelriRia
{
	public enum UnicornSlotsLobbyMachineButtonTypes
	{
		Machine,
		MoreGames,
		ComingSoon
	}
}
