/*
 * Defines a lobby extension created from a player and the lobby stage settings.
 */
namespace MelriRia
{
	public interface ILobbyExtension
	{
		void Create(Player player, LobbyStageSettings settings);
	}
}
