using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The Panda lobby's tabs. The all tab shows every machine button of the lobby prefab, then its
	/// coming soon buttons and last its more games button; the recent, favourites and popular tabs
	/// show the buttons of the machines the player's preferences list, and the race tab those of
	/// the race. A button is found by its prefab's name, which is the machine's name.
	/// </summary>
	public class PandaSlotsLobbyTabProvider : MonoBehaviour, ITabProvider
	{
		public List<GameObject> machineButtons = new List<GameObject>();
		public List<GameObject> comingSoonButtons = new List<GameObject>();
		public GameObject moreGamesButton;

		private RaceManager raceManager;
		private LobbyPlayerPreferencesData lobbyPlayerPrefrenceData;
		private List<string> competitionMachines;

		public void setupTabProvider(RaceManager raceManager, LobbyPlayerPreferencesData lobbyPlayerPrefrenceData)
		{
			this.raceManager = raceManager;
			this.lobbyPlayerPrefrenceData = lobbyPlayerPrefrenceData;
		}

		public List<GameObject> getMachinesForTab(eTabType tabType)
		{
			List<GameObject> buttons = new List<GameObject>();
			if (tabType == eTabType.ALL)
			{
				buttons.AddRange(machineButtons);
				buttons.AddRange(comingSoonButtons);
				buttons.Add(moreGamesButton);
				return buttons;
			}
			// Machines this lobby has no button for are left out.
			foreach (string machine in getMachinesListForTab(tabType))
			{
				GameObject button = machineButtons.Find(b => b.name == machine);
				if (button != null)
				{
					buttons.Add(button);
				}
			}
			return buttons;
		}

		public List<string> getMachinesListForTab(eTabType tabType)
		{
			switch (tabType)
			{
				case eTabType.RECENT:
					return lobbyPlayerPrefrenceData.getRecentMachinesPlayed();
				case eTabType.FAVORITES:
					return lobbyPlayerPrefrenceData.getFavoriteMachines();
				case eTabType.POPULAR:
					return lobbyPlayerPrefrenceData.getPopularMachines();
				case eTabType.RACE:
					return new List<string>(getCompetitionMachines());
			}
			return machineButtons.ConvertAll(b => b.name);
		}

		/// <summary>
		/// The machines set manually, or else the race's own.
		/// </summary>
		public string[] getCompetitionMachines()
		{
			if (competitionMachines != null)
			{
				return competitionMachines.ToArray();
			}
			return raceManager != null ? raceManager.raceMachines.ToArray() : new string[0];
		}

		public void setCompetitionMachinesManually(List<string> machinesList)
		{
			competitionMachines = new List<string>(machinesList);
		}

		/// <summary>
		/// The server's reply {"machines":[...]} becomes the stored popular list. A failed request
		/// or a reply without that list keeps the stored one.
		/// </summary>
		public void fetchPopularMachines(IPlayer player, Action onFetchingComplete, Action onFetchingFailed)
		{
			ServerRequest request = Reporter.getStandardServerRequest(player);
			request.sendRequest("getpopularmachines.php", (ServerResponse www) =>
			{
				string[] machines;
				if (new JSONObject(www.text).GetStringArraySafe(out machines, "machines"))
				{
					lobbyPlayerPrefrenceData.setPopularMachines(new List<string>(machines));
					onFetchingComplete();
				}
				else
				{
					onFetchingFailed();
				}
			}, (ServerResponse www) => onFetchingFailed());
		}

		/// <summary>
		/// The stored popular list becomes this lobby's machines, in the all tab's order.
		/// </summary>
		public void overridePrefsPopularMachines()
		{
			lobbyPlayerPrefrenceData.setPopularMachines(getMachinesListForTab(eTabType.ALL));
		}

		public int getNumOfComingSoonMachinesForAllTab()
		{
			return comingSoonButtons.Count;
		}
	}
}
