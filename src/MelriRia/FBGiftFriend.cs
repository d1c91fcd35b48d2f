/*
 * Represents one friend for gifting and requesting, with two independent one-shot cooldowns: one
 * for sending gifts, one for requests. Each cooldown records an elapse date when it starts, and
 * GiftDueTime or RequestDueTime measure the time left against DateTime.Now. CanSendGift and
 * CanRequest are true once that time is used up. When a timer fires, the matching public Action is
 * invoked for any listener, and setTimer restarts whichever cooldown the gift type selects.
 */
using System;
using System.Timers;

namespace MelriRia
{
	public class FBGiftFriend 
	{
		/// <summary>
		/// The timers start last, after the profile fields are set; a time of 0 or less starts no
		/// timer, so that action is available at once.
		/// </summary>
		public FBGiftFriend(string firstName, string lastName, string imageLink, string FbId, int level, float timeLeftGift, float timeLeftRequest, bool isInvitable, string inviteID)
		{
			ImageLink = imageLink;
			FirstName = firstName;
			LastName = lastName;
			FBID = FbId;
			Level = level;
			IsInvitable = isInvitable;
			
			InviteID = inviteID;
			
			// SET GIFT TIMER
			startGiftTimer(timeLeftGift);
			
			// SET REQUEST TIMER
			startRequestTimer (timeLeftRequest);
		}
		public string ImageLink { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string FBID { get; set; }
		public int Level { get; set; }
		public bool IsInvitable { get; set; }
		
		public string InviteID { get; set; }
		
		private System.Timers.Timer m_GiftTimer;
		private System.Timers.Timer m_RequestTimer;
		/// <summary>
		/// Invoked from the timer's Elapsed event, which System.Timers raises on a thread-pool
		/// thread rather than Unity's main thread.
		/// </summary>
		public Action onGiftTimerElapsed;
		public Action onRequestTimerElapsed;
		private DateTime m_GiftElapseDate;
		private DateTime m_RequestElapseDate;
		
		/// <summary>
		/// Goes negative once the due time passes; if the gift timer never started, the elapse date
		/// keeps DateTime's default minimum, so CanSendGift returns true.
		/// </summary>
		public TimeSpan GiftDueTime {
			get{ return m_GiftElapseDate - DateTime.Now; } 
		}
		public TimeSpan RequestDueTime {
			get{ return m_RequestElapseDate - DateTime.Now; } 
		}
		
		public bool CanSendGift()
		{
			return GiftDueTime.TotalMilliseconds <= 0;
		}
		
		public bool CanRequest()
		{
			return RequestDueTime.TotalMilliseconds <= 0;
		}
		
		private void OnGiftTimedEvent(System.Object source, ElapsedEventArgs e) 
		{
			if(onGiftTimerElapsed != null)
				onGiftTimerElapsed();
		}
		
		private void OnRequestTimedEvent(System.Object source, ElapsedEventArgs e) 
		{
			if(onRequestTimerElapsed != null)
				onRequestTimerElapsed();
		}
		
		private void startGiftTimer(float secondsLeftGift)
		{
			if(secondsLeftGift > 0 )
			{
				// Seconds become milliseconds, e.g. 90.5 gives 90500; with AutoReset false the
				// timer fires once.
				m_GiftTimer = new System.Timers.Timer( secondsLeftGift * 1000 );
				m_GiftTimer.Elapsed += new ElapsedEventHandler(OnGiftTimedEvent);
				m_GiftTimer.AutoReset = false;
				m_GiftTimer.Enabled = true;
				m_GiftTimer.Start();
				TimeSpan timeSpan = TimeSpan.FromMilliseconds(m_GiftTimer.Interval);
				m_GiftElapseDate = DateTime.Now.Add(timeSpan);
			}
		}
		
		private void startRequestTimer(float secondsLeftRequest)
		{
			if(secondsLeftRequest > 0 )
			{
				m_RequestTimer = new System.Timers.Timer( secondsLeftRequest * 1000 );
				m_RequestTimer.Elapsed += new ElapsedEventHandler(OnRequestTimedEvent);
				m_RequestTimer.AutoReset = false;
				m_RequestTimer.Enabled = true;
				m_RequestTimer.Start();
				TimeSpan timeSpan = TimeSpan.FromMilliseconds(m_RequestTimer.Interval);
				m_RequestElapseDate = DateTime.Now.Add(timeSpan);
			}
		}
		
		/// <summary>
		/// COINS and FREESPINS restart the gift cooldown; every other type restarts the request
		/// cooldown.
		/// </summary>
		public void setTimer(FBGiftsService.GIFT_TYPE giftType, float timeLeft)
		{
			if(giftType == FBGiftsService.GIFT_TYPE.COINS || giftType == FBGiftsService.GIFT_TYPE.FREESPINS){
				startGiftTimer(timeLeft);
			}else{
				startRequestTimer(timeLeft);
			}
		}
	}
}
