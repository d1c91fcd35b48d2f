/*
 * Runs one rewarded Chartboost video request. showVideo stores the optional completion callback,
 * opens a loading overlay, subscribes to the completion, close and load-failure events, logs the
 * press, and asks Chartboost to show the video. Each event handler unsubscribes first, so only the
 * first event to arrive for a request runs its handler. Every handler stops the loading overlay,
 * except the failure path's early return. On success, the handler logs the rewards and passes this
 * object to the success callback so the caller can read coinReward and gemReward. The pending
 * completion callback runs last.
 */
using System;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Video ad component, responsible for displaying video and granting video rewards.
	/// </summary>
	public class VideoAdComponent
	{
		public long coinReward
		{
			get;
			private set;
		}
		public long gemReward
		{
			get;
			private set;
		}

		/// <summary>
		/// Name passed to DialogManager for both failure alerts.
		/// </summary>
		private static readonly string ALERT_NAME = "VideoAdComponent";

		private Action<VideoAdComponent> m_OnVideoSeenSuccess;


		public VideoAdComponent(long coin_reward, long gem_reward, Action<VideoAdComponent> on_success)
		{
			this.coinReward = coin_reward;
			this.gemReward = gem_reward;
			this.m_OnVideoSeenSuccess = on_success;
		}

		#region - Cached Delegates - 
		/// <summary>
		/// Keeps subscribeEvents and unsubscribeEvents from adding or removing the handlers twice,
		/// so a repeated showVideo call does not double the handlers.
		/// </summary>
		private bool m_SubscribedToEvents;
		private System.Action m_PendingVideoShowCallback;
		private void unsubscribeEvents()
		{
			if (m_SubscribedToEvents == false) return;
			m_SubscribedToEvents = false;

			Chartboost.didCompleteRewardedVideo -= this.onVideoSeen;
			Chartboost.didFailToLoadRewardedVideo -= this.onFailedToLoadVideo;
			Chartboost.didCloseRewardedVideo -= this.onCloseVideo;
		}
		private void subscribeEvents()
		{
			if (m_SubscribedToEvents) return;
			m_SubscribedToEvents = true;

			Chartboost.didCompleteRewardedVideo += this.onVideoSeen;
			Chartboost.didFailToLoadRewardedVideo += this.onFailedToLoadVideo;
			Chartboost.didCloseRewardedVideo += this.onCloseVideo;
		}
		#endregion

		/// <summary>
		/// After this runs, the events are already unsubscribed. A close event that follows a
		/// completed video does not reach onCloseVideo, so the pending callback runs only once.
		/// </summary>
		private void onVideoSeen(CBLocation cbLoc, int reward)
		{
			this.unsubscribeEvents();
			LoadingManager.sharedManager().stopLoading();

			var parameters = new Dictionary<string,string>() 
			{ 
				{ "coin_reward", coinReward.ToString() }, 
				{ "gem_reward", gemReward.ToString() }
			};
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_SEEN, parameters);

			if (this.m_OnVideoSeenSuccess != null)
			{
				// Rewarding is left to the caller, which reads the reward properties from the
				// object it receives.
				m_OnVideoSeenSuccess(this);
			}
			else
			{
				LogManager.sharedManager.LogError("Chartboost rewarded video seen, but no callback method found!");
			}

			// Invoke one last tweaks after reward is rewarded.
			if (m_PendingVideoShowCallback != null) m_PendingVideoShowCallback();
		}
		/// <summary>
		/// Runs when the video is closed without a completion event first, since completion would
		/// already have unsubscribed this handler. No reward or analytics event comes from here.
		/// </summary>
		private void onCloseVideo(CBLocation cbLoc)
		{
			this.unsubscribeEvents();
			LoadingManager.sharedManager().stopLoading();

			if (m_PendingVideoShowCallback != null) m_PendingVideoShowCallback();
		}


		/// <summary>
		/// Try to show video, if rewarded video ad is not ready - it will start loading it from server
		/// and display it once it loads, or, it will show a message of video ad not being ready if something went wrong.
		/// </summary>
		public void showVideo(Action on_complete = null)
		{
			// Replaces any callback still held from an earlier showVideo call.
			m_PendingVideoShowCallback = on_complete;

			// The overlay is stopped in each event handler, except the failure path's early
			// return.
			LoadingManager.sharedManager().startLoading(60f, "Loading Video...", null);
			this.subscribeEvents();
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_PRESSED, new Dictionary<string,string>() 
			                                                                   { 
																				 { "coin_reward", coinReward.ToString() }, 
																				 { "gem_reward", gemReward.ToString() }
			                                                                   });
			// The location name given here is the placement Chartboost reports back in the event
			// handlers.
			Chartboost.showRewardedVideo(CBLocation.locationFromName("FreeCoinsVideoButton"));
		}

		private void onFailedToLoadVideo(CBLocation cbLoc, CBImpressionError cbError)
		{
			this.unsubscribeEvents();
			// The failure is logged only when no Chartboost view is on screen.
			if (Chartboost.isAnyViewVisible() == false)
			{
				var parameters = new Dictionary<string, string>()
				{
					{"error", cbError.ToString()}
				};
				AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_FAILED, parameters);
			}
			switch (cbError)
			{
				// Returns before stopLoading and before the pending callback runs. Because the
				// events are already unsubscribed, no other handler of this object runs them for
				// this request.
				case CBImpressionError.ImpressionAlreadyVisible:
				// Already Displaying an ad, soft fail, show nothing.
				return;
				case CBImpressionError.NoAdFound:
				if (Chartboost.isAnyViewVisible() == false)
				{
					DialogManager.sharedManager().displayAlert(VideoAdComponent.ALERT_NAME, "There are no videos to watch currently, Try again later!", "Ok", GameConfig.data.FIRST_STAGE);
				}
				break;
				default:
				if (Chartboost.isAnyViewVisible() == false)
				{
					DialogManager.sharedManager().displayAlert(VideoAdComponent.ALERT_NAME, "Sorry, Something went wrong, Try again later.", "Ok", GameConfig.data.FIRST_STAGE);
				}
				break;
			}

			LoadingManager.sharedManager().stopLoading();

			// Also runs after an error alert is shown, not only on success or close.
			if (m_PendingVideoShowCallback != null) m_PendingVideoShowCallback();
		}
	}
}
