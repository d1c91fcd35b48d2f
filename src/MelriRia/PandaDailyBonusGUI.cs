/*
 * Runs a daily bonus sequence: a prize wheel, a row of consecutive-day markers, Facebook friend
 * pictures and connect or invite buttons, then a reward screen. SetupScreen hands the prizes to
 * the wheel and records the winning prize and the day count, and switchDays highlights the current
 * day when the wheel screen finishes sliding in. Spin and Skip both end in onSpinComplete, which
 * closes the wheel screen and instantiates the reward screen. When that screen's animation ends,
 * the win callback receives the button position, the saved background music returns and this
 * object is destroyed.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaDailyBonusGUI : MonoBehaviour
    {
        [SerializeField]
        private PandaDailyBonusWheelDisplayer m_PandaDailyBonusWheelDisplayer = null;
        [SerializeField]
        private PandaDailyBonusDayDisplay[] m_DaysDisplay = null;
        [SerializeField]
        private PandaDailyBonusFBPlayer[] m_FacebookFriends = null;
        [SerializeField]
        private GameObject m_NoInternetConnection = null;
        [SerializeField]
        private GameObject m_InviteFriends = null;
        [SerializeField]
        private GameObject m_NoFBConnection = null;
        [SerializeField]
        private tk2dUIItem m_SkipButton = null;
        [SerializeField]
        private tk2dUIItem m_SpinButton = null;
        [SerializeField]
        private GameObject m_RewardScreen = null;
        [SerializeField]
        private Screen m_SpinWheelScreen = null;
        [SerializeField]
        private GameObject m_backgroundFrameFB;
        [SerializeField]
        private tk2dUIItem m_InviteButton = null;
        [SerializeField]
        private tk2dUIItem m_ConnectButton = null;
        private AudioSource m_BackgroundSound = null;

        private System.Action<System.Action> m_onFBConnect;
        private System.Action<System.Action> m_OnFBInvite;
        private System.Action<Vector3> m_OnDailyBonusWin;
        
        /// <summary>
        /// Index of the next friend slot to fill; it only ever grows.
        /// </summary>
        private int m_NextFreePictureSlot = 0;
        /// <summary>
        /// With the default of 1, switchDays lands on index 0 and highlights the first day if
        /// SetupScreen never set a count.
        /// </summary>
        private int m_ConcurrentDaysPlayed = 1;
                
        private long m_FBFriendsBonus = 0;
        public long FBFriendsBonus
        {
            get { return m_FBFriendsBonus; }
            set { m_FBFriendsBonus = value; }
        }

        private long m_ConsecutivwDaysBonus = 0;
        public long ConsecutivwDaysBonus
        {
            get { return m_ConsecutivwDaysBonus; }
            set { m_ConsecutivwDaysBonus = value; }
        }

        public long TotalReward { get; set; }

        private long m_SpinReward = 0;

        private void Awake()
        {
            m_SpinButton.OnClick += onSpinButtonPressed;
            // Skip goes straight to onSpinComplete without spinning; the reward screen still shows
            // m_SpinReward, which is fixed in SetupScreen.
            m_SkipButton.OnClick += onSpinComplete;
            m_InviteButton.OnClick += onInviteButtonClick;
            m_ConnectButton.OnClick += onConnectButtonClick;

            m_SpinWheelScreen.onFinishSlideIn += delegate()
            {
                switchDays();
            };      

            m_NoInternetConnection.SetActive(false);
            m_InviteFriends.SetActive(false);

            foreach (PandaDailyBonusDayDisplay dayDispaly in m_DaysDisplay)
            {
                dayDispaly.ChangeDayStatus(false);
            }

            foreach (PandaDailyBonusFBPlayer friend in m_FacebookFriends)
            {
                friend.gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            bool isLoggedIn = FacebookManager.instance.isLoggedIn();
            m_InviteButton.gameObject.SetActive(isLoggedIn);
            m_ConnectButton.gameObject.SetActive(!isLoggedIn);
            // The secondary source is kept before its music fades out, so OnExperienceEnded can
            // cross its clip back in.
            m_BackgroundSound = SoundManager.sharedManager().secondarySource;
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
        }

        public void SetupScreen(int concurrentDaysPlayed, long[] prizes, int prizeIndex, 
            System.Action<System.Action> onFBConnect, System.Action<System.Action> onFBInvite, System.Action<Vector3> onDailyBonusWin)
        {
            m_onFBConnect = onFBConnect;
            m_OnFBInvite = onFBInvite;
            m_OnDailyBonusWin = onDailyBonusWin;
            
            m_PandaDailyBonusWheelDisplayer.SetupWheel(prizes, prizeIndex);
            // prizeIndex has to be a valid index into prizes; the spin reward is taken here,
            // before any spin, from the same index the wheel receives.
            m_SpinReward = prizes[prizeIndex];
            m_ConcurrentDaysPlayed = concurrentDaysPlayed;
        }

        private void switchDays()
        {
            // This turns the 1-based day count into a marker index. A count of 1 gives index 0,
            // which is highlighted instantly; a count of 0 or less gives a negative index, which
            // no branch matches, so nothing is highlighted.
            m_ConcurrentDaysPlayed--;

            if (m_ConcurrentDaysPlayed == 0)
            {
                m_DaysDisplay[m_ConcurrentDaysPlayed].ChangeDayStatus(true);
            }
            else if (m_ConcurrentDaysPlayed >= m_DaysDisplay.Length - 1)
            {
                // Counts at or past the last marker clamp to it and highlight instantly: with 7
                // markers, counts 7 and 10 both give index 6.
                m_ConcurrentDaysPlayed = m_DaysDisplay.Length - 1;
                m_DaysDisplay[m_ConcurrentDaysPlayed].ChangeDayStatus(true);
            }
            else if (m_ConcurrentDaysPlayed > 0)
            {
                // With 7 markers, a count of 3 gives index 2: marker 1 fades out while marker 2
                // fades in over 1.5 seconds.
                m_DaysDisplay[m_ConcurrentDaysPlayed - 1].ChangeDayStatusAnimation(false, 1.5f);
                m_DaysDisplay[m_ConcurrentDaysPlayed].ChangeDayStatusAnimation(true, 1.5f);
            }
        }

        public void SetFriendPicture(int index, Texture pictureTexture)
        {
            // Pictures fill slots in call order. Once every slot is used, or if the next slot is
            // null, the counter stops advancing and all later pictures are dropped.
            if (m_NextFreePictureSlot < m_FacebookFriends.Length &&
                m_FacebookFriends[m_NextFreePictureSlot] != null)
            {
                m_FacebookFriends[m_NextFreePictureSlot].gameObject.SetActive(true);
                m_FacebookFriends[m_NextFreePictureSlot].SetPlayerPicture(pictureTexture);

                m_NextFreePictureSlot++;
            }
        }

        public void SetNoInternetConnection(bool state)
        {
            m_NoInternetConnection.SetActive(state);
        }

        public void SetInviteFriends(bool state)
        {
        }

        private void onSpinButtonPressed()
        {
            // The button is disabled so the wheel cannot start twice; SpinWheel calls
            // onSpinComplete when it finishes.
            m_SpinButton.enabled = false;
            m_PandaDailyBonusWheelDisplayer.SpinWheel(onSpinComplete);
        }

        public void SetNoFBConnection(bool state)
        {
            // Passing true shows Connect and hides Invite, the same layout Start sets up for a
            // logged-out player.
            m_InviteButton.gameObject.SetActive(!state);
            m_ConnectButton.gameObject.SetActive(state);
        }

        private void onSpinComplete()
        {
            m_PandaDailyBonusWheelDisplayer.stopSpinSoundEffectIfPlayed();

            // Both handlers are removed so that neither button can trigger another close after the
            // first completion.
            m_SpinButton.OnClick -= onSpinButtonPressed;            
            m_SkipButton.OnClick -= onSpinComplete;

            // The reward screen opens only after the wheel screen has finished closing.
            m_SpinWheelScreen.Close(openRewardScreen);
        }

        private void openRewardScreen()
        {
            GameObject rewardScreenObject = Instantiate(m_RewardScreen) as GameObject;
            PandaDailyBonusRewardScreen rewardScreen  = rewardScreenObject.GetComponent<PandaDailyBonusRewardScreen>();

            // TotalReward is passed on as the caller set it and is not summed from the other three
            // amounts here.
            rewardScreen.SetupScreen(m_FBFriendsBonus, m_ConsecutivwDaysBonus, m_SpinReward, TotalReward, onRewardScreenAnimationComplete);
            rewardScreen.playRewardAnimation();
        }

        private void onRewardScreenAnimationComplete(Vector3 buttonPosition)
        {
            // The coroutine reaches yield break without waiting, so its work runs synchronously
            // inside StartCoroutine.
            StartCoroutine(onRewardScreenAnimationCompleteCoroutine(buttonPosition));
        }

        private System.Collections.IEnumerator onRewardScreenAnimationCompleteCoroutine(Vector3 buttonPosition)
        {
            if (m_OnDailyBonusWin != null)
            {
                m_OnDailyBonusWin.Invoke(buttonPosition);
            }
            OnExperienceEnded();
            yield break;
        }

        private void OnExperienceEnded()
        {
            SoundManager.sharedManager().crossInBackgroundMusic(m_BackgroundSound.clip);
            Destroy(gameObject);
        }

        private void onConnectButtonClick()
        {
            if (m_onFBConnect != null)
            {
                m_onFBConnect(() =>
                {
                    if (FacebookManager.instance.isLoggedIn())
                    {
                        m_InviteButton.gameObject.SetActive(true);
                        m_ConnectButton.gameObject.SetActive(false);
                    }
                });
            }
        }

        private void onInviteButtonClick()
        {
            if (m_OnFBInvite != null)
            {
                // The invite continuation does nothing, so this screen stays open after an invite,
                // unlike PandaDailyBonusFBScreen, which closes.
                m_OnFBInvite(()=>{});
                
            }
           
        }
    }
}
