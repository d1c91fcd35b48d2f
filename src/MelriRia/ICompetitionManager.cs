/*
 * A single operation that sends an update for a competition.
 */
namespace MelriRia
{
    public interface ICompetitionManager {
        void sendCompetitionUpdate();
    }
}
