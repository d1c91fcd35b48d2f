/*
 * Race lobby view that holds a leaderboard object and shows the inactive and no-connection states.
 */
using UnityEngine;

public interface IRaceLobbyGUI
{
	GameObject raceLeaderboard { set; get; }
	void showRaceNotActive();
	void showRaceNoConnection();
}
