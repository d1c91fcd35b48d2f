/*
 * Swaps in a different background and later restores the previous one.
 */
namespace MelriRia
{
    public interface IBackgroundChanger {
        void ChangeBackground();
        void RestoreBackground();
    }
}
