/*
 * Supplies the lobby tabs. Once set up from a race manager and lobby preferences, it maps a tab
 * type to machine objects or machine names, gets or sets the competition machines, fetches popular
 * machines for a player with success and failure callbacks, and counts coming-soon machines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public interface ITabProvider
	{
		List<GameObject> getMachinesForTab (eTabType tabType);
		string[] getCompetitionMachines ();
		void setCompetitionMachinesManually(List<string> machinesList);
		List<string> getMachinesListForTab (eTabType tabType);
		void setupTabProvider (RaceManager raceManager, LobbyPlayerPreferencesData lobbyPlayerPrefrenceData);
		void fetchPopularMachines (IPlayer player, Action onFetchingComplete, Action onFetchingFailed);
		void overridePrefsPopularMachines();
		int getNumOfComingSoonMachinesForAllTab();
	}
}
