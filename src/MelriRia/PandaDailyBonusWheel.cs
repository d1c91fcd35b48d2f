/*
 * Sets up the daily bonus wheel for a player. It loads tuning from app settings or from the
 * player's stored JSON, builds the prize amounts, picks the winning slot up front, and passes
 * these to the GUI with connect, invite and win callbacks. The total is the picked prize plus a
 * consecutive-days bonus plus a friends bonus. The friends part is recomputed whenever the
 * Facebook login state or the friend list changes. SetupBonus must run first, because every other
 * handler relies on the player, settings-based calculator and reward it assigns.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class PandaDailyBonusWheel : MonoBehaviour 
	{
		[SerializeField]
		private PandaDailyBonusGUI m_PandaDailyBonusGUI;
		[SerializeField]
		private DailyBonusItem[] m_DailyBonusPrizes;
		[SerializeField]
		private GameObject m_NoInternetConnection;
		
		private int m_NumberOfFBFriends;
		private long m_FBFriendsBonus;
		private long m_TotalReward;
		private long m_ConsecutiveDaysBonus;
		/// <summary>
		/// Seconds that checkIfFBLogInStatusChanged keeps polling; at 0.05 s steps that is about 50
		/// checks.
		/// </summary>
		private float m_timeOutTrashold = 2.5f;
		private bool m_LoggedInStatus;
		private int m_Level;
		/// <summary>
		/// The winning item, chosen before the spin. Its PrizeIndex tells the GUI where the wheel
		/// stops, and its PrizeAmount is the spin part of the total.
		/// </summary>
		private DailyBonusItem m_Reward;

		private Action<long> m_OnFBConnectDone;
		private Player m_Player;

		private PandaDailyBonusCalculationComponent m_CalculationComponent;

		public void SetupBonus(Player player, Action<long> onFBConnectDone, Action<long, Vector3> onDailyBonusWin)
		{
			m_Player = player;
			m_Level = m_Player.getLevel();

			PandaDailyBonusSettings settings = getDailyBonusSettings();
			
			m_OnFBConnectDone = onFBConnectDone;

			m_CalculationComponent = new PandaDailyBonusCalculationComponent(settings, m_Level);

			int concurrentDaysPlayerd = player.getConcurrentDaysPlayed();

			// Must come before the random pick, because it writes PrizeIndex and PrizeAmount onto
			// the items that m_Reward is read through.
			long[] prizesValues = m_CalculationComponent.buildPrizesRewardsArray(settings.DailyBonusItems);
			m_Reward = m_CalculationComponent.getRandomDailyBonusItem(settings.DailyBonusItems);
			
			// Runs later, when the GUI reports the win, so the analytics values and m_TotalReward
			// reflect any friends bonus that arrived after setup.
			m_PandaDailyBonusGUI.SetupScreen(concurrentDaysPlayerd, prizesValues, m_Reward.PrizeIndex, onFBConnect, onFBInvite, (buttonPosition)=>
			                                 {
				Dictionary<string, string> data = new Dictionary<string, string>();
				data.Add("spin_bonus", m_Reward.PrizeAmount.ToString());
				data.Add("consecutive_days", player.getConcurrentDaysPlayed().ToString());
				data.Add("days_bonus", m_ConsecutiveDaysBonus.ToString());
				data.Add("friends_bonus", m_FBFriendsBonus.ToString());
				data.Add("facebook_friends_count", m_Player.getNumberOfFacebookFriends().ToString());
				data.Add("win_amount", calculateTotalReward().ToString());
				AnalyticsManager.sharedManager().reportEventWithStandardParameters("DAILY_BONUS_WIN", data);
				onDailyBonusWin(m_TotalReward, buttonPosition);
			});
			
			// Set after the GUI setup but before handleLogInStatus, because the total computed
			// there includes it.
			m_ConsecutiveDaysBonus = m_CalculationComponent.calculateDaysBonus(concurrentDaysPlayerd);
			m_PandaDailyBonusGUI.ConsecutivwDaysBonus = m_ConsecutiveDaysBonus;
			
			m_LoggedInStatus = FacebookManager.instance.isLoggedIn();
			
			handleLogInStatus(m_LoggedInStatus);
			
			StartCoroutine(checkIfFBLogInStatusChanged());
		}
		
		/// <summary>
		/// When logged in, requests friend details and uses the player's stored friend count until
		/// getFBDetails may refine it; otherwise the friend count is zero. In both cases the
		/// friends bonus and the total are recomputed and pushed to the GUI.
		/// </summary>
		private void handleLogInStatus(bool m_LoggedInStatus)
		{
			if(m_LoggedInStatus == true)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("friends_pictures", "true");
				parameters.Add("friends_installed", "true");
				FacebookManager.instance.getFacebookDetails(m_Player, getFBDetails, setNoConnection, parameters);
				m_NumberOfFBFriends = m_Player.getNumberOfFacebookFriends();
				m_PandaDailyBonusGUI.SetNoFBConnection(false);
			}
			else
			{
				m_NumberOfFBFriends = 0;
				m_PandaDailyBonusGUI.SetNoFBConnection(true);
			}
			
			m_FBFriendsBonus = m_CalculationComponent.calculateFBFriendsBonus(m_NumberOfFBFriends);
			m_PandaDailyBonusGUI.FBFriendsBonus = m_FBFriendsBonus;
			m_TotalReward = calculateTotalReward();
			m_PandaDailyBonusGUI.TotalReward = m_TotalReward;
		}
		
		private IEnumerator checkIfFBLogInStatusChanged()
		{
			// Stops at the first change, so only one login transition within the window is
			// handled. currentTime adds the requested waits, so real elapsed time can be longer.
			float currentTime = 0;
			while(currentTime < m_timeOutTrashold)
			{
				if(m_LoggedInStatus != FacebookManager.instance.isLoggedIn())
				{
					m_LoggedInStatus = FacebookManager.instance.isLoggedIn();
					handleLogInStatus(m_LoggedInStatus);
					break;
				}
				else
				{
					yield return new WaitForSeconds(0.05f);
					currentTime +=0.05f;
				}
			}
		}
		
		/// <summary>
		/// The length of friends.data becomes the friend count and is saved on the player. Each
		/// entry with a string image has its picture loaded into the next GUI slot; index only
		/// advances for such entries, so the slots stay packed.
		/// </summary>
		private void getFBDetails(string result)
		{
			m_PandaDailyBonusGUI.SetNoInternetConnection(false);
			m_PandaDailyBonusGUI.SetNoFBConnection(false);
			
			JSONObject jSONResult = new JSONObject(result);
			if (jSONResult != null && jSONResult.HasField("friends"))
			{
				JSONObject jSONFriends = jSONResult.GetField("friends");				
				int index = 0;
				
				string imageLink = null;
				if(jSONFriends.hasFieldOfType("data", JSONObject.Type.ARRAY))
				{
					JSONObject data = jSONFriends.GetField("data");
					m_NumberOfFBFriends  = data.Count;
					
					m_Player.setNumberOfFacebookFriends(m_NumberOfFBFriends);
					
					foreach(JSONObject jSONData in data.list)
					{
						if(jSONData.hasFieldOfType("image", JSONObject.Type.STRING))
						{
							imageLink = jSONData.GetField("image").str;
							getSpriteFromLink(imageLink, index, m_PandaDailyBonusGUI.SetFriendPicture);
							index++;
						}
					}
				}

				// Only recomputed when a friends field exists; otherwise the bonus from
				// handleLogInStatus stays.
				m_FBFriendsBonus = m_CalculationComponent.calculateFBFriendsBonus(m_NumberOfFBFriends);
				m_PandaDailyBonusGUI.FBFriendsBonus = m_FBFriendsBonus;
				m_TotalReward = calculateTotalReward();
				m_PandaDailyBonusGUI.TotalReward = m_TotalReward;
			}
			
			// Checks the current count, which keeps its earlier value when the response has no
			// friends data.
			if(m_NumberOfFBFriends == 0)
				m_PandaDailyBonusGUI.SetInviteFriends(true);
		}
		
		private void setNoConnection()
		{
			m_PandaDailyBonusGUI.SetNoInternetConnection(true);
		}
		
		private void getSpriteFromLink(string imageLink, int index, Action<int, Texture> onComplete)
		{
			// The index is boxed as the sender ID and read back from the captured variable, so
			// each picture lands in the slot it was requested for.
			object senderID = index;
			
			CachingManager.instance.LoadImageFromCacheOrWeb(imageLink, senderID, (Texture2D texture, object sender)=>
			                                                {
				if(texture != null && onComplete != null)
				{
					onComplete((int)senderID, texture as Texture);
				}
			});
		}
		
		/// <summary>
		/// Does nothing when already logged in. On success it passes 0 to m_OnFBConnectDone and
		/// applies the logged-in state directly without waiting for the poll, then notifies the GUI
		/// and analytics. A failure that was not a cancel shows the no-internet popup.
		/// </summary>
		private void onFBConnect(Action onFBConnect)
		{
			if(FacebookManager.instance.isLoggedIn() == false)
			{
				List<string> friendsPerms = new List<string>() { "user_friends", "email" };
				FacebookManager.instance.login(m_Player, friendsPerms, ()=> 
				                               {	
					if(m_OnFBConnectDone != null)
						m_OnFBConnectDone(0);
					
					handleLogInStatus(true);
					
					if(onFBConnect != null)
						onFBConnect();
					
					AnalyticsManager.sharedManager().reportEventWithStandardParameters("DAILY_BONUS_FB_CONNECT");
				}, (result)=>
				{
					if(!result.Cancelled)
					{
						GameObject noInternetPopup = Instantiate(m_NoInternetConnection) as GameObject;
					}

				}, false);
			}
		}
		
		/// <summary>
		/// App requests are only sent while logged in, and no failure callback is passed.
		/// </summary>
		private void onFBInvite(Action onInviteSuccess)
		{
			if(FacebookManager.instance.isLoggedIn() == true)
			{
				FacebookManager.instance.sendAppRequests(()=>
				                                         {
					if(onInviteSuccess != null)
						onInviteSuccess();
				}, null);
			}	
		}
		
		/// <summary>
		/// Reads m_Reward, so it needs the pick made in SetupBonus.
		/// </summary>
		private long calculateTotalReward()
		{
			return m_Reward.PrizeAmount + m_ConsecutiveDaysBonus + m_FBFriendsBonus;
		}
		
		/// <summary>
		/// Uses the app settings JSON, or else the player's stored JSON. The parsed settings are
		/// returned only if all six numeric fields and the item array are present and every item
		/// has weight and value. Any gap discards everything parsed and falls back to default
		/// numbers around the inspector prizes.
		/// </summary>
		private PandaDailyBonusSettings getDailyBonusSettings()
		{
			PandaDailyBonusSettings settings = new PandaDailyBonusSettings(null);
			
			JSONObject jsonResult = AppSettingsManager.Instance.DailyBonusData;
			
			if(jsonResult == null)
			{
				string dailyBonusData = m_Player.getDailyBonusData();
				if(dailyBonusData != null)
					jsonResult = new JSONObject(dailyBonusData);
			}
			
			if(jsonResult != null)
			{
				bool settingsParsedFromP2W = true;
				if (jsonResult.hasFieldOfType("max_days_played", JSONObject.Type.NUMBER))
					settings.MAX_DAYS_PLAYED = (int)jsonResult.GetField("max_days_played").f;
				else
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("max_fb_friends", JSONObject.Type.NUMBER))
					settings.MAX_FB_FRIENDS = (int)jsonResult.GetField("max_fb_friends").f;
				else
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("avg_prize_multiplier", JSONObject.Type.NUMBER))
					settings.AVG_PRIZE_MULTIPLIER = jsonResult.GetField("avg_prize_multiplier").f;
				else
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("days_bonus_percentage_from_total_reward", JSONObject.Type.NUMBER))
					settings.DAYS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = jsonResult.GetField("days_bonus_percentage_from_total_reward").f;
				else
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("friends_bonus_percentage_from_total_reward", JSONObject.Type.NUMBER))
					settings.FRIENDS_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = jsonResult.GetField("friends_bonus_percentage_from_total_reward").f;
				else
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("spin_bonus_percentage_from_total_reward", JSONObject.Type.NUMBER))
					settings.SPIN_BONUS_PERCENTAGE_FROM_TOTAL_REWARD = jsonResult.GetField("spin_bonus_percentage_from_total_reward").f;
				else
					settingsParsedFromP2W = false;
				
				if (!jsonResult.hasFieldOfType("daily_bonus_items", JSONObject.Type.ARRAY))
					settingsParsedFromP2W = false;
				
				if (jsonResult.hasFieldOfType("daily_bonus_items", JSONObject.Type.ARRAY))
				{
					JSONObject bonus = jsonResult.GetField("daily_bonus_items");
					
					// The JSON decides how many prizes the wheel has. PrizeIndex and PrizeAmount
					// are filled later by buildPrizesRewardsArray.
					settings.DailyBonusItems = new DailyBonusItem[bonus.Count];
					
					for(int i=0; i< bonus.Count; i++)
					{
						JSONObject bonusItemJSON = bonus[i];
						if(bonusItemJSON.HasField("weight") && bonusItemJSON.HasField ("value"))
						{
							settings.DailyBonusItems[i] = new DailyBonusItem();
							settings.DailyBonusItems[i].Value = bonusItemJSON.GetField("value").f;
							// Weight truncates toward zero, so 2.9 becomes 2.
							settings.DailyBonusItems[i].weight = (int)bonusItemJSON.GetField("weight").f;
						}
						else
						{
							// One incomplete item rejects the whole JSON, not just that item.
							settingsParsedFromP2W = false;
							break;
						}
					}
				}
				
				
				if(settingsParsedFromP2W)
					return settings;
			}
			
			// This fallback uses the class defaults, not any JSON numbers that did parse.
			return new PandaDailyBonusSettings(m_DailyBonusPrizes);
		}
	}
}
