/*
 * Five race states, from FIRST_CONNECTION_STATE at 0 through RACE_PAUSED at 4.
 */
namespace MelriRia
{
	public enum e_raceStates
	{
		FIRST_CONNECTION_STATE,
		NO_INTERNET_CONNECTION_STATE,
		CONNECTED_WITH_ACTIVE_RACE_STATE,
		CONNECTED_WITH_NO_RACE_STATE,
		RACE_PAUSED
	}
}
