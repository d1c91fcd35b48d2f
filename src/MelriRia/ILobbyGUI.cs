/*
 * Defines what the lobby needs from its GUI: level and progress, collect states, coin and premium
 * balances, coin-shooting effects, stage download and launch feedback, enter and exit animations,
 * and the daily bonus screen. Every stage method is keyed by the stage name string. The launch,
 * locked, enter and exit sequences report completion through an Action, so callers continue from
 * that callback rather than after the call returns.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public interface ILobbyGUI
	{
		void setLevelProgress(int level, long progress);

		void setLevel(int level);

		void setCollectState(bool canCollect, string collectTimeString);

		void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore);

		void disableCoinStoreCollectIndication();

		void setBalance(long balance);

		/// <summary>
		/// Balance and premium balance each come in three forms: a plain setter, an Immediate
		/// variant, and an overload that takes a float duration.
		/// </summary>
		void setBalanceImmediate(long balance);

		void setBalance(long balance, float duration);

		void setPremiumBalance(long balance);

		void setPremiumBalanceImmediate(long balance);

		void setPremiumBalance(long balance, float duration);
		void shootCoinsAnimation();
		void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition);

		void setStageOpenTriggerType(StageOpenTriggerType openTriggerType);

		AssetBundleConfiguration getStageConfiguration(string stageName);

		void setStageDownloadProgress(string stageName, float progress);

		void onStageDownloadStarted(string stageName);

		/// <summary>
		/// Reports whether the download succeeded together with a result string; this interface
		/// does not define that string's format.
		/// </summary>
		void onStageDownloadCompleted(string stageName,bool downloadSucceeded,string resultString);

		void runStageLaunchAnimationSequence(string stageName, Action onComplete);

		void runStageLockedAnimationSequence(string stageName, Action onComplete);

		void setStageDownloadStatus(string stageName, bool isDownloading);
		void SetActiveFacebookConnectIncenative(bool isActive);

		void runStageEnterAnimationSequence(Action onCompletion);
		void runStageExitAnimationSequence(Action onCompletion);

		/// <summary>
		/// Takes two callbacks that each receive a long, one for the connect path and one for a
		/// daily bonus win.
		/// </summary>
		void OnShowDailyBonus(string resourceRequestTag, Player player, Action<long> onFBConnect, Action<long> onDailyBonusWin);
	}
}
