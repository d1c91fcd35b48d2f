/*
 * Manages the trail. It is set up from the lobby GUI, the lobby, trail data, the player and stage
 * settings, then builds chapters and resolves stage data. It also follows stage downloads by name
 * and exposes settable callbacks for connecting and for opening a stage.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public interface ITrailManager {
		void onLoadingaAnimationComplete ();

		Action onFBConnect { get; set; }

		Action<string, Player> onStageOpen { get; set; }

		void resolveStageData(IStageData stageData);

		void setupTrail (AbstractLobbyGUI lobbyGUI, Lobby lobby, TrailData trailData, Player player, LobbyStageSettings lobbyStageSettings);

		void setTrailChapters ();

		void onStageDownloadStarted(string stageName);

		void onDownloadProgressChange(string stageName, float progress);

		void onDownloadCompleted(string stageName,bool downloadSucceeded,string downloadInfo);
	}
}
