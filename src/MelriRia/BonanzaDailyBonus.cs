/*
 * Shows a daily bonus that grows with consecutive play days and with the player's Facebook friend
 * count. Construct reads the day streak and clamps it to the number of configured day amounts. It
 * then requests Facebook details and fills the highlight box, the per-day labels, today's amount
 * and the total. When the Facebook reply arrives, getFBDetails counts friends, recolors friend
 * icons and recomputes today and the total. The collect button credits the total, refreshes the
 * lobby balance and closes the screen; the invite button sends app requests, logging in first if
 * needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class BonanzaDailyBonus : MonoBehaviour, IDailyBonus
    {
        private AbstractLobbyGUI lobbyGui;

        private Player player;
        
        public string grayFriend;
        public string blueFriend;
        
        public tk2dUIItem collectButton;
        public tk2dUIItem inviteButton;
        public SpriteRenderer background;
        public SpriteRenderer dayNames;
        /// <summary>
        /// One box per day. Only the box at index streak minus one is switched on.
        /// </summary>
        public GameObject[] selectionBoxes;
        public tk2dSprite[] friends;

        public TMPro.TextMeshPro todayText;
        public TMPro.TextMeshPro totalText;
        
        /// <summary>
        /// Must hold at least as many entries as daysAmounts, because setTextForAmounts walks
        /// daysAmounts' length.
        /// </summary>
        public TMPro.TextMeshPro[] daysAmountTexts;

        private float total;
        private float today;
        /// <summary>
        /// Stays zero until a Facebook reply supplies a friends list.
        /// </summary>
        private float friendAmount;
        
        /// <summary>
        /// Bonus per streak day, with index 0 for the first day. Its length is also the cap on the
        /// streak.
        /// </summary>
        public float[] daysAmounts;
        
        public AudioClip m_collectSound;
        
        private int concurrentDaysPlayed;

        private Screen screen;

        private Action onScreenClose;

        private string _resourceRequestTag;
        private BIG_WIN_TYPE _bigWinType;
        private float _winAmount;

        void Start()
        {
            screen = GetComponent<Screen>();
            // Collect is subscribed before onClose, so the balance is credited before the screen
            // starts closing.
            collectButton.OnClick += Collect;
            collectButton.OnClick += onClose;
            inviteButton.OnClick += Invite;

            OnFBLoginCompleteSuccesfully = fbLoginCompleteSuccesfully;
            OnFBLoginFailed = fbLoginFailed;
        }

        public void Construct(Player player, AbstractLobbyGUI lobbyGui)
        {
            this.lobbyGui = lobbyGui;
            this.player = player;
            
            concurrentDaysPlayed = player.getConcurrentDaysPlayed();

            // Longer streaks stay on the last day's amount. For example, with 7 amounts a 10-day
            // streak uses index 6. A streak below 1 would make setToday index before the array.
            if (concurrentDaysPlayed > daysAmounts.Length)
            {
                concurrentDaysPlayed = daysAmounts.Length;
            }
            
            // The reply goes to getFBDetails, which recomputes today and total, so the values set
            // below may be replaced later.
            FacebookManager.instance.getFacebookDetails(player, getFBDetails);
            setSelectionBox();
            setTextForAmounts();
            setToday();
            setTotal();
            
            Show(onScreenClose);
        }
        
        private void Collect()
        {
            if(m_collectSound != null)
            {
                SoundManager.sharedManager().playEffect(m_collectSound);
            }
            // The cast to long drops any fractional part of the total.
            player.addBalance((long)total);
            lobbyGui.setBalance(player.getBalance());
        }

        private System.Action OnFBLoginCompleteSuccesfully;
        private System.Action<Facebook.Unity.IResult> OnFBLoginFailed;
        
        private void Invite()
        {
            if (FacebookManager.instance.isLoggedIn())
            {
                FacebookManager.instance.sendAppRequests();
            }
            else
            {
                List<string> permissions = new List<string> { "user_friends", "email" };
                FacebookManager.instance.login(player, permissions, OnFBLoginCompleteSuccesfully, OnFBLoginFailed);
            }
            
            setTotal();
        }

        private void fbLoginCompleteSuccesfully()
        {
            FacebookManager.instance.sendAppRequests();
        }

        private void fbLoginFailed(Facebook.Unity.IResult result)
        {
            Debug.Log("fb login unsuccesful");
        }
        
        private void getFBDetails(string result)
        {
            // Reads friends.data from the reply. If any level is missing or not an array,
            // friendAmount keeps its previous value.
            JSONObject json = new JSONObject(result);
            
            if (json != null && json.HasField("friends"))
            {
                JSONObject friend = json.GetField("friends");
                if (friend.HasField("data"))
                {
                    JSONObject otherData = friend.GetField("data");
                    if (otherData != null && otherData.IsArray)
                    {
                        // An empty array means zero friends.
                        if (otherData.Count <= 0)
                        {
                            friendAmount = 0;
                        }
                        else
                        {
                            friendAmount = otherData.Count;
                        }
                    }
                }
            }
            
            setFriendsColor();
            setToday();
            setTotal();
        }
        
        public void Show(System.Action onScreenClose)
        {
            this.onScreenClose = onScreenClose;
        }

        private void setTextForAmounts()
        {
            for (int i = 0; i < daysAmounts.Length; i++)
            {
                daysAmountTexts[i].text = daysAmounts[i].ToString();    
            }
        }

        private void setSelectionBox()
        {
            for (int i = 0; i < selectionBoxes.Length; i++)
            {
                if (i == concurrentDaysPlayed - 1)
                {
                    selectionBoxes[i].SetActive(true);
                }
                else
                {
                    selectionBoxes[i].SetActive(false);
                }
            }
        }

        private void setToday()
        {
            today = daysAmounts[concurrentDaysPlayed - 1];
            todayText.text = today.ToString();
        }

        private void setTotal()
        {
            // The friend multiplier is at least 1, so zero or one friend leaves the total equal to
            // today's amount. For example, 3 friends with today at 500 gives 1500.
            float friendTotal = 1;
            
            if (friendAmount > 1)
            {
                friendTotal = friendAmount;
            }

            total = today * friendTotal;
            totalText.text = total.ToString();
        }

        private void setFriendsColor()
        {
            // Recolors no more icons than there are friends or icon slots, whichever is smaller.
            // The remaining icons keep their current sprite.
            for (int i = 0; i < friendAmount && i < friends.Length; i++)
            {
                friends[i].SetSprite(blueFriend);
            }
        }

        private void onClose()
        {
            // The null check lets the screen close when no callback was given.
            screen.Close(() => { if (onScreenClose != null) onScreenClose(); });
        }
        
        void Update()
        {
        }
    }
}
