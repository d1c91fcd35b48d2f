/*
 * Fetches and shows the friends leaderboard for one trail challenge. setupLeaderBoard stores the
 * challenge data and player, wires the Facebook connect and invite buttons, computes the connect
 * bonus and calls populateLeaderBoard. That method posts a GET_CHALLENGE_LEADERBOARD request. Its
 * callback gives each friend with a positive score a numbered row in PandaTrailLeaderBoardGUI and
 * starts loading that row's picture from cache or web. A successful login from the connect button
 * runs the caller's callback, clears the board and fetches it again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class PandaTrailLeaderBoard : MonoBehaviour
    {
        public PandaTrailLeaderBoardGUI leaderBoardGUI;
        public GameObject downloadFailedPopupPrefab;

        private string NO_SCORES = "NO SCORE";

        private Player m_Player;
        private PandaTrailChallengesData m_data;
        private long m_FBConnectAmountBonus;
        private Action m_onFBConnect;

        public void setupLeaderBoard(PandaTrailChallengesData data, Player player, Action onFBConnect)
        {
            m_Player = player;
            m_data = data;
            leaderBoardGUI.connectButton.OnClick += onConnect;
            leaderBoardGUI.inviteButton.OnClick += onInvite;
            // Wraps the caller's callback so a new connection also clears the rows and refetches;
            // after login, the request adds an access token, which can change the result.
            m_onFBConnect = () => 
                {
                    onFBConnect();
                    leaderBoardGUI.cleanLeaderBoard();
                    populateLeaderBoard();
                };

            // The bonus grows linearly with level: level 12 with a multiplier of 500 gives 6000.
            // It is computed once here.
            m_FBConnectAmountBonus = m_Player.getLevel() * GameConfig.data.FACEBOOK_CONNECT_REWARD_LEVEL_MULTIPLIER;

            // Uses both the current login and whether the player ever connected; the second
            // decides whether the connect button shows the reward variant.
            leaderBoardGUI.setFBButtonsState(FacebookManager.instance.isLoggedIn(), player.didConnectToFB());
            leaderBoardGUI.setFBCollectAmount(m_FBConnectAmountBonus);
            populateLeaderBoard();
        }

        public void populateLeaderBoard()
        {
            // Set only when the server sent a friends array with no positive scores; it keeps that
            // case from showing as a connection failure.
            bool successfulPollWithNoFriends = false;
            ServerRequest serverRequest = Reporter.getStandardServerRequest(m_Player);
            serverRequest.addField("challenge_id", m_data.id);
            serverRequest.addField("trail_id", m_data.lobbyTag);
            // Sends the accumulated score from the challenge's data pack along with the challenge
            // and trail IDs.
            serverRequest.addField("score", m_data.dataPack.accumulated);
            serverRequest.addField("action", "GET_CHALLENGE_LEADERBOARD");
            if (FacebookManager.instance.isLoggedIn())
            {
                serverRequest.addField("accessToken", FacebookManager.instance.getAccessToken());
            }
            serverRequest.sendRequest("trailplayerinformation.php", (ServerResponse www) =>
                {
                    LogManager.sharedManager.Log("trailplayerinformation:" + www.text);

                    JSONObject json = new JSONObject (www.text);

                    // success stays false unless the response has a boolean success field, and a
                    // missing friends array forces it back to false.
                    bool success = false;
                    if (json.hasFieldOfType("success", JSONObject.Type.BOOL))
                    {
                        success = (bool)json.GetField("success").b;
                    }

                    if (json.hasFieldOfType("friends", JSONObject.Type.ARRAY))
                    {
                        JSONObject playersJson = json.GetField("friends");
                        // place counts only friends scoring above zero, in server order: scores 0,
                        // 40, 25 give 40 at place 1 and 25 at place 2, and the zero gets no row or
                        // picture.
                        int place = 1;
                        
                        foreach (var player in playersJson.list)
                        {
                            int score = 0;
                            string image = null;
                            string name = null;
                            bool isSender = false;
                            bool isFBFriend = false;

                            if (player.hasFieldOfType("score", JSONObject.Type.NUMBER))
                            {
                                score = (int)player.GetField("score").n;
                            }

                            if (player.hasFieldOfType("image", JSONObject.Type.STRING))
                            {
                                image = player.GetField("image").str;
                                // The picture request uses place before the increment below, so
                                // the texture targets this same row; it may arrive before or after
                                // the row is created.
                                if (score > 0)
                                {
                                    getSpriteFromLink(image, place, leaderBoardGUI.setProfilePicture);
                                }
                            }

                            if (player.hasFieldOfType("name", JSONObject.Type.STRING))
                            {
                                name = player.GetField("name").str;
                            }

                            if (player.hasFieldOfType("is_sender", JSONObject.Type.BOOL))
                            {
                                isSender = player.GetField("is_sender").b;
                            }

                            if (player.hasFieldOfType("is_fb_friend", JSONObject.Type.BOOL))
                            {
                                isFBFriend = player.GetField("is_fb_friend").b;
                            }

                            if (score > 0 && leaderBoardGUI != null)
                            {
                                leaderBoardGUI.setLeaderBoardPlayer(score, name, place, isSender, isFBFriend, getNumOfStarsByScore(score));
                                place++;
                            }

                           
                        }

                        // place still at 1 means no row was added, whether the array was empty or
                        // every score was zero.
                        if (place == 1 && leaderBoardGUI != null)
                        {
                            leaderBoardGUI.setLeaderBoardText(NO_SCORES);
                            successfulPollWithNoFriends = true;
                        }
                    }
                    else
                    {
                        success = false;
                    }

                    // Unless the empty-board text was set, any response without a true success
                    // field ends in the no-connection state, after whatever rows were added above.
                    if (!success && !successfulPollWithNoFriends)
                    {
                        leaderBoardGUI.setNoInternetConnection();
                        LogManager.sharedManager.LogWarnning("Failed to get trail player leaderboard information data!");
                    }
                },
                (ServerResponse www) =>
                {
                    // A failed request goes straight to the no-connection state, without logging.
                    leaderBoardGUI.setNoInternetConnection();
                });

        }

        /// <summary>
        /// Counts targets reached in order and stops at the first one missed: with targets 100, 250
        /// and 500, a score of 300 earns 2 stars and 50 earns 0.
        /// </summary>
        private int getNumOfStarsByScore(int score)
        {
            int numOfStars = 0;
            for (int i = 0; i < m_data.rewardPerTarget.Length; i++)
            {
                if (score < m_data.rewardPerTarget[i].target)
                {
                    break;
                }
                numOfStars++;
            }
            return numOfStars;
        }

        private void getSpriteFromLink(string imageLink, int place, Action<Texture, int> onComplete)
        {
            // The place is boxed as the sender object, and the callback unboxes that captured
            // value rather than the sender argument it receives.
            object senderID = (int)place;
            CachingManager.instance.LoadImageFromCacheOrWeb(imageLink, senderID, (Texture2D texture, object sender) =>
                {
                    if (texture != null && onComplete != null)
                    {
                        onComplete(texture, (int)senderID);
                    }

                }, null);
        }

        /// <summary>
        /// Login is attempted only while logged out, asking for friends and email permissions; the
        /// analytics event is reported on every press.
        /// </summary>
        private void onConnect()
        {
            if (!FacebookManager.instance.isLoggedIn())
            {
                List<string> permission = new List<string>();
                permission.Add("user_friends");
                permission.Add("email");
                FacebookManager.instance.login(m_Player, permission, onConnectedToFB, null, true);
            }
            
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(
                "TRAIL_DISPLAY_INTERACTION",
                new Dictionary<string, string>(){{"INTERACTION", "FACEBOOK_CONNECT"}});
        }

        private void onInvite()
        {
            // While logged in, it logs in again for user_friends and sends app requests whether
            // that login succeeds or fails; the popup is sendAppRequests' failure callback. While
            // logged out, only the analytics event is sent.
            if (FacebookManager.instance.isLoggedIn())
            {
                FacebookManager.instance.login(m_Player, new List<string>() { "user_friends" },
                    () =>
                    {
                        FacebookManager.instance.sendAppRequests(null, () => { ShowDownloadFailedPopup(); });
                    }, (Facebook.Unity.IResult result) =>
                    {
                        FacebookManager.instance.sendAppRequests(null, () => { ShowDownloadFailedPopup(); });
                    }, true);
            }
            
            AnalyticsManager.sharedManager().reportEventWithStandardParameters(
                "TRAIL_DISPLAY_INTERACTION",
                new Dictionary<string, string>(){{"INTERACTION", "FACEBOOK_INVITE_FRIENDS"}});
        }

        /// <summary>
        /// Runs the wrapped callback first, which clears and refetches the board, and then switches
        /// the buttons to the logged-in state.
        /// </summary>
        private void onConnectedToFB()
        {
            if (m_onFBConnect != null)
            {
                m_onFBConnect();
            }
            leaderBoardGUI.setFBButtonsState(true, m_Player.didConnectToFB());
        }

        private void ShowDownloadFailedPopup()
        {
            DialogManager.sharedManager().displayAlert("connect to internet", "Please Connect To Internet\nAnd Try Again", "OK", m_data.lobbyTag);
        }
    }
}
