/*
 * Offers coin rewards for watching a rewarded video or for connecting to Facebook, next to a close
 * button. Awake caches the buttons and hides the Facebook offer if the player is already logged
 * in. It then deactivates the object and subscribes to Chartboost rewarded-video events. Create
 * instantiates the prefab, and Construct stores the amounts, callbacks and player before
 * reactivating the object. A video press starts a loading indicator and requests a video. A
 * completed video passes the video amount to onVideoSeen, and a successful Facebook login passes
 * the coin and premium amounts to onFacebookConnect.
 */
using UnityEngine;
using System.Collections.Generic;
using ChartboostSDK;
using System;

namespace MelriRia
{
    [RequireComponent(typeof (Screen))]
    public class MoreCoinsScreen : MonoBehaviour
    {
        /// <summary>
        /// Name under which the error alerts on this screen are shown.
        /// </summary>
        private static readonly string ALERT_NAME = "MoreCoinsScreenAlert";

        private Screen m_Screen;
        public GameObject m_CloseButtonObject;
        public GameObject m_VideoButtonObject;
        public GameObject m_FacebookButtonObject;
        public GameObject m_DownloadBufferObject;

        private tk2dUIItem m_VideoBtn;
        private tk2dUIItem m_FacebookBtn;
        private tk2dUIItem m_CloseBtn;

        private ITextComponent m_VideoCoinRewardText;
        private ITextComponent m_FacebookCoinRewardText;

        private IPlayer m_Player;

        /// <summary>
        /// Set by Construct; called with the configured video amount when Chartboost reports a
        /// completed video.
        /// </summary>
        private Action<int> onRewardedVideoSeen;
        /// <summary>
        /// Receives the Facebook connect coin amount and then the premium amount, in that order.
        /// </summary>
        private Action<long, long> onFacebookConnect;

        private int m_RewardedVideoCoinAmountValue;
        private int m_FacebookConnectCoinAmountValue;
        private int m_FacebookConnectPremiumCoinAmount;

        /// <summary>
        /// The setter mirrors the value into the video label whenever that label has been found;
        /// m_FacebookConnectCoinAmount works the same way.
        /// </summary>
        private int m_RewardedVideoCoinAmount
        {
            get
            {
                return m_RewardedVideoCoinAmountValue;
            }
            set
            {
                m_RewardedVideoCoinAmountValue = value;
                if (m_VideoCoinRewardText != null)
                {
                    m_VideoCoinRewardText.text = m_RewardedVideoCoinAmountValue.ToString();
                }
            }
        }
        private int m_FacebookConnectCoinAmount
        {
            get
            {
                return m_FacebookConnectCoinAmountValue;
            }
            set
            {
                m_FacebookConnectCoinAmountValue = value;
                if (m_FacebookCoinRewardText != null)
                {
                    m_FacebookCoinRewardText.text = m_FacebookConnectCoinAmountValue.ToString();
                }
            }
        }

        private bool m_ShouldDisplayRewardedVideo;

        void Awake()
        {
            m_Screen = GetComponent<Screen>();

            m_CloseBtn = m_CloseButtonObject.GetComponent<tk2dUIItem>();
            m_CloseBtn.OnClick += onClose;

            // Both reward buttons are optional; a missing object leaves its tk2dUIItem and label
            // null, and the rest of the code checks for that.
            if (m_VideoButtonObject != null)
            {
                m_VideoBtn = m_VideoButtonObject.GetComponent<tk2dUIItem>();
                m_VideoBtn.OnClick += onVideoButtonPress;
                m_VideoCoinRewardText = m_VideoButtonObject.GetComponentInChildren<ITextComponent>();
            }

            if (m_FacebookButtonObject != null)
            {
                if (FacebookManager.instance.isLoggedIn())
                {
                    m_FacebookButtonObject.SetActive(false);
                }
                else
                {
                    m_FacebookBtn = m_FacebookButtonObject.GetComponent<tk2dUIItem>();
                    m_FacebookBtn.OnClick += onFacebookButtonPress;
                    m_FacebookCoinRewardText = m_FacebookButtonObject.GetComponentInChildren<ITextComponent>();
                }
            }

            // While the object is inactive, Start is held off until Construct reactivates it, so
            // Start sees the amounts Construct stored.
            gameObject.SetActive(false);

            // These are static events, so they must be removed in OnDestroy.
            Chartboost.didCompleteRewardedVideo += OnChartboostVideoSeen;
            Chartboost.didFailToLoadRewardedVideo += OndidFailToLoadRewardedVideo;
            Chartboost.didCloseRewardedVideo += OnDidCloseRewardedVideo;
        }


        void Start()
        {
            // Reassigning through the properties pushes the stored amounts into the labels found
            // in Awake.
            m_RewardedVideoCoinAmount = m_RewardedVideoCoinAmountValue;
            m_FacebookConnectCoinAmount = m_FacebookConnectCoinAmountValue;
        }

        /// <summary>
        /// Analytics and alerts run only while no Chartboost view is visible. Without this check,
        /// an ad on screen would get an alert on top of it.
        /// </summary>
        private void OndidFailToLoadRewardedVideo(CBLocation cbLoc, CBImpressionError cbError)
        {
            if (!Chartboost.isAnyViewVisible())
            {
                AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_FAILED, new Dictionary<string, string>()
                {
                    {"error", cbError.ToString()}
                });
            }

            switch (cbError)
            {
                case CBImpressionError.ImpressionAlreadyVisible:

                    // Returns before stopLoading, so the loading indicator started by the video
                    // press stays up.
                    return;

                case CBImpressionError.NoAdFound:
                    if (!Chartboost.isAnyViewVisible())
                    {
                        DialogManager.sharedManager().displayAlert(ALERT_NAME, "There are no videos to watch currently, Try again later!", "Ok", GameConfig.data.FIRST_STAGE);
                    }

                    break;

                default:
                    if (!Chartboost.isAnyViewVisible())
                    {
                        DialogManager.sharedManager().displayAlert(ALERT_NAME, "Sorry, Something went wrong, Try again later.", "Ok", GameConfig.data.FIRST_STAGE);
                    }

                    break;
            }

            // Reached for NoAdFound and for every other error, so the indicator is taken down
            // whether or not an alert was shown.
            LoadingManager.sharedManager().stopLoading();
        }

        private void OnDidCloseRewardedVideo(CBLocation cbLoc)
        {
            LoadingManager.sharedManager().stopLoading();
        }

        private void OnDidCacheRewardedVideo(CBLocation cbLoc)
        {
        }

        /// <summary>
        /// The reward argument from Chartboost is not used; the amount passed on is the one given
        /// to Construct.
        /// </summary>
        private void OnChartboostVideoSeen(CBLocation cbLoc, int reward)
        {
            LoadingManager.sharedManager().stopLoading();

            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_SEEN, new Dictionary<string, string>()
                {
                    {"coin_reward", m_RewardedVideoCoinAmount.ToString()}
                });

            if (onRewardedVideoSeen != null)
            {
                onRewardedVideoSeen(m_RewardedVideoCoinAmount);
            }
            else
            {
                LogManager.sharedManager.LogError("Chartboost rewarded video seen, but no callback method found!");
            }
        }

        /// <summary>
        /// Returns the MoreCoinsScreen component rather than the Screen, with Construct already
        /// applied.
        /// </summary>
        public static MoreCoinsScreen Create(string resourceRequestTag, Player player, int videoReward, int facebookReward, int facebookConnectPremiumReward, Action<int> onVideoSeen, Action<long, long> onFacebookConnect)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FreeCoinsPromotionScreen", resourceRequestTag);
            GameObject instance = Instantiate(prefab);

            MoreCoinsScreen freeCoinsPromotionScreen = instance.GetComponent<MoreCoinsScreen>();

            freeCoinsPromotionScreen.Construct(videoReward, facebookReward, facebookConnectPremiumReward, onVideoSeen, onFacebookConnect, player);

            return freeCoinsPromotionScreen;
        }

        public void Construct(int videoReward, int facebookReward, int facebookConnectPremiumReward, Action<int> onVideoSeen, Action<long, long> onFacebookConnect, Player player)
        {
            m_RewardedVideoCoinAmount = videoReward;
            m_FacebookConnectCoinAmount = facebookReward;
            m_FacebookConnectPremiumCoinAmount = facebookConnectPremiumReward;
            m_Player = player;
            this.onRewardedVideoSeen = onVideoSeen;
            this.onFacebookConnect = onFacebookConnect;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Removes every button handler this component added, so taps during the close do nothing
        /// more; the Chartboost subscriptions stay until OnDestroy.
        /// </summary>
        private void onClose()
        {
            m_CloseBtn.OnClick -= onClose;

            if (m_VideoBtn != null)
            {
                m_VideoBtn.OnClick -= onVideoButtonPress;
            }

            if (m_FacebookBtn != null)
            {
                m_FacebookBtn.OnClick -= onFacebookButtonPress;
            }

            m_Screen.Close();
        }

        private void onFacebookButtonPress()
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_PRESSED, new Dictionary<string, string>()
                {
                    {"coin_reward", m_RewardedVideoCoinAmount.ToString()}
                });

            // m_Player is passed through an as-cast to IFacebookData, so a player that does not
            // implement it arrives as null.
            FacebookManager.instance.login(m_Player as IFacebookData,
                new Action(onFacebookLoginSuccess),
                new Action<global::Facebook.Unity.IResult>(onFacebookLoginFail),
                true);
        }

        private void onVideoButtonPress()
        {
            // Every Chartboost rewarded-video callback handled here stops this indicator, except
            // the already-visible error.
            LoadingManager.sharedManager().startLoading(60, "Loading Video...");

            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FREE_COINS_VIDEO_PRESSED, new Dictionary<string, string>()
                {
                    {"coin_reward", m_RewardedVideoCoinAmount.ToString()}
                });
            
            // The result arrives later through the static Chartboost events subscribed in Awake.
            Chartboost.showRewardedVideo(CBLocation.locationFromName("FreeCoinsVideoButton"));
        }

        private void onFacebookLoginSuccess()
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_SUCCESS, new Dictionary<string, string>()
                {
                    {"coin_reward", m_RewardedVideoCoinAmount.ToString()}
                });

            if (m_FacebookButtonObject != null)
            {
                // Hides the offer once the login has actually taken effect; the reward callback
                // runs either way.
                m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
            }
            if (onFacebookConnect != null)
            {
                onFacebookConnect(m_FacebookConnectCoinAmount, m_FacebookConnectPremiumCoinAmount);
            }
        }

        private void onFacebookLoginFail(global::Facebook.Unity.IResult result)
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(Reporter.REPORT_FACEBOOK_CONNECT_REWARD_FAILED, new Dictionary<string, string>()
                {
                    {"coin_reward", m_RewardedVideoCoinAmount.ToString()}
                });

            if (m_FacebookButtonObject != null)
            {
                // The offer stays visible only if the player is still not logged in, so it can be
                // tried again.
                m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
            }
        }

        private void OnDestroy()
        {
            Chartboost.didCompleteRewardedVideo -= OnChartboostVideoSeen;
            Chartboost.didFailToLoadRewardedVideo -= OndidFailToLoadRewardedVideo;
            Chartboost.didCloseRewardedVideo -= OnDidCloseRewardedVideo;
        }
    }
}
