/*
 * Talks to the fbgiftservice.php endpoint to load the player's Facebook friends for gifting and to
 * validate and send coin and free-spin gifts or requests. One lazily created instance holds the
 * friend list, and Setup must supply the Player and create that list before pollFriendsData or
 * SendGift runs. pollFriendsData replaces the list's contents from the server reply, sorts it and
 * then raises onSuccessfulResponse. SendGift first asks the server which recipients are allowed,
 * which also refreshes each matching friend's timer. It then sends Facebook game requests only to
 * the approved recipients and reports every outcome to analytics as a GIFT_SENT event.
 */
namespace MelriRia {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Facebook.Unity;

	public class FBGiftsService  {
		private Player m_Player;
		private List<FBGiftFriend> m_FBGiftFriendsList;
		/// <summary>
		/// Created on first read of the instance property and kept for the rest of the run, so
		/// every caller shares the same friend list and callbacks.
		/// </summary>
		private static FBGiftsService m_Instance;
		/// <summary>
		/// Set to true by the first successful friends reply and never set back to false here.
		/// </summary>
		private bool m_GotResponse = false;
		/// <summary>
		/// Raised after the friend list has been rebuilt and sorted, including when the reply had
		/// no usable data array.
		/// </summary>
		public Action onSuccessfulResponse;
		private Action onResponseFailure;
		private string GET_FRIENDS_ACTION = "GET_FRIENDS";

		private string SEND_ACTION = "SEND";
		private string ASKFOR_ACTION = "ASKFOR";
		private string CLAIM_ACTION = "CLAIM";
		private string VALIDATE_ACTION = "VALIDATE";

		/// <summary>
		/// COINS_FB_OBJECT_ID and FREE_SPINS_FB_OBJECT_ID are the object ids passed to the Facebook
		/// game request; SendGift picks one by gift type.
		/// </summary>
		private string COINS_FB_OBJECT_ID = "YOUR_COINS_FB_OBJECT_ID";
		private string FREE_SPINS_FB_OBJECT_ID = "YOUR_FREE_SPINS_FB_OBJECT_ID";

		public enum GIFT_TYPE
		{
			COINS,
			FREESPINS,
			REQUEST_COINS,
			REQUEST_FREESPINS,
		}

		public bool GotResponse {
			get {
				return this.m_GotResponse;
			}
		}

		public static FBGiftsService instance {
			get {
				if(FBGiftsService.m_Instance == null) {
					FBGiftsService.m_Instance = new FBGiftsService();
				}
				return FBGiftsService.m_Instance;
			}
		}

		public List<FBGiftFriend> FriendsList {
			get {
				return this.m_FBGiftFriendsList;
			}
		}

		/// <summary>
		/// Must run before pollFriendsData or SendGift. getFBDetails adds to the list without a
		/// null check, and both requests are built with m_Player. Calling it again keeps the
		/// existing list.
		/// </summary>
		public void Setup(Player player)
		{
			this.m_Player = player;
			if (m_FBGiftFriendsList == null) {
				m_FBGiftFriendsList = new List<FBGiftFriend>();
			}
		}

		/// <summary>
		/// Sends GET_FRIENDS with the current Facebook access token. The reply is parsed by
		/// getFBDetails, and a failed request goes to onFailure.
		/// </summary>
		public void pollFriendsData()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string> ();
			dictionary.Add ("action_type", GET_FRIENDS_ACTION);
			dictionary.Add ("accessToken", FacebookManager.instance.getAccessToken());

			var serverRequest = Reporter.getStandardServerRequestWithParameters(m_Player, dictionary);

			serverRequest.sendRequest("fbgiftservice.php", delegate(ServerResponse serverResponse) {
				getFBDetails(serverResponse.text);
			}, delegate(ServerResponse serverResponse) {
				this.onFailure();
			});
		}

		void onFailure ()
		{
			if (this.onResponseFailure != null) {
				this.onResponseFailure ();
			}
		}

		/// <summary>
		/// Clears the list before parsing, so each poll replaces the friends rather than appending
		/// to them.
		/// </summary>
		void getFBDetails(string result) {
			this.m_GotResponse = true;
			if (m_FBGiftFriendsList != null) {
				m_FBGiftFriendsList.Clear ();
			}
			JSONObject jsonObject = new JSONObject(result);

			string profileUrlString = null;
			string firstName = null;
			string lastName = null;
			string fbId = null;
			int level = 1;
			float timeUntilNextSend = -1;
			float timeUntilNextRequest = -1;
			string inviteId = null;
			bool isInvitable = false;

			// If "data" is missing or is not an array, the list stays empty, but the success
			// callback below still fires.
			if (jsonObject.hasFieldOfType("data", JSONObject.Type.ARRAY)) {
				JSONObject dataJson = jsonObject.GetField ("data");

				 foreach (JSONObject dataItemJson in dataJson.list) {
					string levelString = "1";
					dataItemJson.GetStringSafe(out fbId, "id");
					dataItemJson.GetStringSafe(out firstName, "first_name");
					dataItemJson.GetStringSafe(out lastName, "last_name");
					dataItemJson.GetStringSafe(out profileUrlString, "picture");
					dataItemJson.GetStringSafe(out levelString, "level");
					dataItemJson.GetFloatSafe(out timeUntilNextSend, "time_until_next_gift");
					dataItemJson.GetFloatSafe(out timeUntilNextRequest, "time_until_next_request");

					dataItemJson.GetBoolSafe(out isInvitable, "is_invitable");
					dataItemJson.GetStringSafe(out inviteId, "invite_id");

					// TryParse leaves level at 0 when the text is not a number, so both "abc" and
					// "-3" end up as level 1 after the clamp.
					int.TryParse(levelString, out level);
					if (level < 1) {
						level = 1;
					}

					m_FBGiftFriendsList.Add(new FBGiftFriend(firstName, lastName, profileUrlString, fbId, level, timeUntilNextSend, timeUntilNextRequest, isInvitable, inviteId));
				}
			}

			// Sorts by level from highest to lowest. For example, levels 3, 7 and 5 become 7, 5,
			// 3.
			m_FBGiftFriendsList.Sort((x, y) => y.Level - x.Level);

			if (onSuccessfulResponse != null) {
				this.onSuccessfulResponse ();
			}
		}

		public void SendGift(List<string> recipientsIds, GIFT_TYPE giftType, Action<GIFT_TYPE> onSuccess = null, Action onFailure = null, Action onCancelled = null)
		{
			// The same id goes into the validation request, the game request data payload and the
			// analytics parameters, which ties the three together.
			var uniqueGiftId = Guid.NewGuid().ToString();
			string objectID = string.Empty;
			string message = string.Empty;
			OGActionType actionType = OGActionType.SEND;

			// COINS and FREESPINS become SEND actions with a gift message. The REQUEST_ types
			// become ASKFOR actions on the same object ids.
			switch (giftType) {
			case GIFT_TYPE.COINS:
				message = "Here are some free coins for you";
				actionType = OGActionType.SEND;
				objectID = COINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.FREESPINS:
				message = "Here are some free spins for you";
				actionType = OGActionType.SEND;
				objectID = FREE_SPINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.REQUEST_COINS:
				message = "Hi, can you send me coins?";
				actionType = OGActionType.ASKFOR;
				objectID = COINS_FB_OBJECT_ID;
				break;
			case GIFT_TYPE.REQUEST_FREESPINS:
				message = "Hi, can you send me free spins?";
				actionType = OGActionType.ASKFOR;
				objectID = FREE_SPINS_FB_OBJECT_ID;
				break;
			default:
				break;
			}

			var dataJson = new JSONObject ();
			dataJson.AddField ("gift_type", giftType.ToString ());
			dataJson.AddField ("unique_gift_id", uniqueGiftId);

			var giftsCount = recipientsIds.Count.ToString();
			var type = giftType.ToString();
			// A send counts as "gift all" whenever there is more than one recipient.
			var isGiftAll = recipientsIds.Count > 1;
			var parameters = new Dictionary<string, string> () {{ "giftid", uniqueGiftId }, {"type", type }, {"gifts_count", giftsCount }, 
				{"is_gift_all", isGiftAll.ToString() }, { "fb_id_receiver", string.Join(",", recipientsIds.ToArray()) }};

			// Nothing reaches Facebook until the server validates the recipients. The callback
			// receives only the approved ids.
			validateAndSendGifts (recipientsIds, giftType, uniqueGiftId, delegate(List<string> recipients) {
				if (recipients.Count > 0) {	
					// After validation, fb_id_receiver is narrowed to the approved recipients,
					// while is_success marks that validation succeeded.
					parameters["gifts_count"] = recipientsIds.Count.ToString();
					parameters["fb_id_receiver"] = string.Join(",", recipients.ToArray());
					parameters.Add("is_success", "true");
					// Each of the three outcome callbacks adds its own keys once to the shared
					// parameters, reports GIFT_SENT and then calls onSuccess with the gift type.
					FacebookManager.instance.sendGameRequests (actionType, objectID, message, recipients, null, dataJson.ToString(), null, delegate(IAppRequestResult result) {
						parameters.Add("message", result.RawResult);
						parameters.Add("notification_sent", "true");
						parameters.Add("request_id", result.RequestID);
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT", parameters);

						onSuccess(giftType);
					}, delegate(IAppRequestResult result) {
						parameters.Add("message", result.RawResult);
						parameters.Add("notification_sent", "false");
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT", parameters);
						onSuccess(giftType);
					}, delegate {
						parameters.Add("message", "Cancelled");
						parameters.Add("notification_sent", "false");
						AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT", parameters);
						onSuccess(giftType);
					});
				} else {
					// An empty approved list, for example when every recipient is still on a
					// timer, is reported and then treated as a failure.
					parameters.Add("notification_sent", "false");
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT", parameters);
					if (onFailure != null) {
						onFailure();
					}
				}
			}, delegate {
				// Raised when the validation request itself fails.
				parameters.Add("is_success", "false");
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("GIFT_SENT", parameters);

				if (onFailure != null) {
					onFailure();
				}
			});
		}

		/// <summary>
		/// Posts VALIDATE with the recipients wrapped as {"recipients":[...ids]} and the sender's
		/// cached full name. It then turns the reply into the list of ids that may be sent to.
		/// </summary>
		private void validateAndSendGifts(List<string> recipientsIds, GIFT_TYPE giftType, string uniqueGiftId, Action<List<string>> onSuccess, Action onFailure) {
			var parameters = new Dictionary<string, string> ();
			parameters.Add("action_type", VALIDATE_ACTION);
			parameters.Add("type", giftType.ToString());
			parameters.Add("unique_gift_id", uniqueGiftId);
			parameters.Add("name", FacebookManager.instance.cachedFaceBookDetails.fullName);
			JSONObject validationJson = new JSONObject();
			JSONObject fbIdJson = new JSONObject ();

			foreach (string recipientId in recipientsIds) {
				fbIdJson.Add(recipientId);
			}

			validationJson.AddField ("recipients", fbIdJson);
			parameters.Add ("recipients", validationJson.ToString());

			var serverRequest = Reporter.getStandardServerRequestWithParameters(m_Player, parameters);

			serverRequest.sendRequest("fbgiftservice.php", delegate(ServerResponse serverResponse) {
				var approvedRecipientsIds = new List<string>();
				JSONObject jsonObject = new JSONObject(serverResponse.text);
				// A reply without a recipients array yields an empty list, which SendGift treats
				// as a failure.
				if (jsonObject.hasFieldOfType("recipients", JSONObject.Type.ARRAY)) {
					JSONObject recipientsJson = jsonObject.GetField ("recipients");
					foreach (JSONObject recipientJson in recipientsJson.list) {
						string fbId = string.Empty;
						float timeLeft = 0;
						bool isApproved = false;
						recipientJson.GetStringSafe(out fbId, "fb_id");
						recipientJson.GetFloatSafe(out timeLeft, "time_left");
						recipientJson.GetBoolSafe(out isApproved, "approved");
						if (!string.IsNullOrEmpty(fbId)) {
							// Applies the server's time_left to the matching cached friend's timer
							// for this gift type, whether or not that friend was approved.
							FBGiftFriend friend = m_FBGiftFriendsList.Find(x => x.FBID == fbId);
							if (friend != null) {
								friend.setTimer(giftType, timeLeft);
								// For an invitable friend, the invite id replaces the Facebook id,
								// so the approved list can mix both kinds of ids.
								if (friend.IsInvitable) {
									fbId = friend.InviteID;
								}
							} 
							// Entries without an fb_id are skipped entirely. Unknown friends are
							// still added when approved, under their raw fb_id.
							if (isApproved) {
								approvedRecipientsIds.Add(fbId);
							}
						}
					}
				}
				if(onSuccess != null) {
					onSuccess(approvedRecipientsIds);
				}
			} , delegate(ServerResponse serverResponse) {
				if(onFailure != null) {
					onFailure();
				} 
			});
		}
	}
}
