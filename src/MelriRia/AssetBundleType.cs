/*
 * Lists the three kinds of asset bundle: prefab, machine and lobby.
 */
namespace MelriRia
{
    public enum AssetBundleType
    {
        Prefab, Machine, Lobby
    }
}
