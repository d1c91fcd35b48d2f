/*
 * Runs as a single Unity component around the Facebook SDK, covering login, logout, permission
 * checks, auto-posting, app and game requests, profile-detail fetching and analytics reports.
 * instance creates a GameObject carrying the component on first access. Start then polls
 * FB.IsLoggedIn every 0.2 seconds, and FBLoginReported makes OnLogIn and OnLogOut fire only when
 * the reported state changes, whether the change is seen by polling, loginCallBack or logout. The
 * login methods store their callbacks in fields, so a newer login call replaces the callbacks of
 * one still pending. After a successful login, loginCallBack writes the user id and the connected
 * flag into facebookData, while player supplies the standard server requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace MelriRia
{
    public class FacebookManager : MonoBehaviour
    {
        #region Fields and Properties


        public const string FACEBOOK_DID_CONNECT_ENTRY_TAG = "did_connect";

        /// <summary>
        /// Serves both as the player-preferences field name, combined with FACEBOOK_DATA_PREFIX in
        /// getFieldKey, and as the fbid parameter name in server requests and analytics.
        /// </summary>
        public const string FACEBOOK_ID_ENTRY_TAG = "fbid";

        /// <summary>
        /// Only the static instance getter assigns this field; wasDestroyed reads it, so it also
        /// reports true before the first access.
        /// </summary>
        static FacebookManager _instance = null;
        /// <summary>
        /// Callbacks of the pending login, written by each login call and read by loginCallBack
        /// when the SDK answers.
        /// </summary>
        private Action _onLoginSuccess;
        private Action<IResult> _onLoginFailure;
        /// <summary>
        /// Receives the fbid and the connected flag in loginCallBack and is read by getFacebookId;
        /// SetFacebookData or the login overloads that take an IFacebookData set it.
        /// </summary>
        private IFacebookData facebookData;
    

        /// <summary>
        /// Example: getFieldKey("fbid") gives "FB_fbid".
        /// </summary>
        public static readonly string FACEBOOK_DATA_PREFIX = "FB";

        public event Action OnLogOut;
        public event Action OnLogIn;

 
        /// <summary>
        /// Creates the manager lazily the first time it is read; it checks only the static field,
        /// not the scene.
        /// </summary>
        public static FacebookManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Create();
                }
                return _instance;
            }

        }

        /// <summary>
        /// One Player object serves as the Facebook data target and as the source of server
        /// requests; its loadFacebookData runs only after both fields are set.
        /// </summary>
        public void SetFacebookData(Player player)
        {
            this.facebookData = player;
            this.player = player;
            player.loadFacebookData();
        }
        #endregion
			
        #region Main Methods
        #region public functions

        /// <summary>
        /// Invoked only from checkPlayerConnectedToFacebookPreviously, when the server answers that
        /// the player never connected.
        /// </summary>
        public Action<Player> onDidConnectFacebookRequestAnswer;

        /// <summary>
        /// Holds the last result for which FB.IsLoggedIn was true after the login callback.
        /// </summary>
        public IResult fbResult;
        public Player player;
        public string playerName;

        /// <summary>
        /// Polling begins when Unity calls Start, so the first state check comes one 0.2-second
        /// wait later.
        /// </summary>
        private void Start()
        {
            StartCoroutine(FBStateCheck());
        }


        /// <summary>
        /// Holds the last state announced to listeners: true after OnLogIn, false after OnLogOut.
        /// It starts false, so the first check made while logged in raises OnLogIn.
        /// </summary>
        private bool FBLoginReported = false;

        public static bool wasDestroyed
        {
            get
            {
                if (_instance == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only enables the component; Unity calls Start before the first frame in which the script
        /// is enabled, and that starts the polling.
        /// </summary>
        public void SetInit()
        {
            enabled = true;
        }

        /// <summary>
        /// Loops without end; the wait before each check sets the 0.2-second polling rate.
        /// </summary>
        IEnumerator FBStateCheck()
        {
            while (true)
            {
                yield return new WaitForSeconds(.2f);
                CheckFBState();
            }
        }

        /// <summary>
        /// Detects logins and logouts made outside this class as well; repeated checks in an
        /// unchanged state raise nothing because of FBLoginReported.
        /// </summary>
        void CheckFBState()
        {
            if (FB.IsLoggedIn)
            {
                RaiseFBConnectedEvent();
            }
            else
            {
                RaiseFBDisconnectedEvent();
            }
        }


        /// <summary>
        /// With publish permission already granted, it shares at once. Otherwise it runs a publish
        /// login and shares only if the permission is present afterwards. If that login succeeds
        /// without the permission, neither onAutoShare nor onFailure runs.
        /// </summary>
        public void AutoShare(string autoShareType, Action onAutoShare = null, Action onFailure = null)
        {
            if (hasPublishPermissions())
            {
                SendAutoShare(autoShareType);

                if (onAutoShare != null)
                {
                    onAutoShare();
                }
            }
            else
            {
                loginWithPublishPermissions(() =>
                {
                    if (hasPublishPermissions())
                    {
                        SendAutoShare(autoShareType);
                        if (onAutoShare != null)
                        {
                            onAutoShare();
                        }
                    }
                },
                (result) =>
                {
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                });
            }
        }


        /// <summary>
        /// Builds the standard request for player with the token, share type and fbid, and sends it
        /// without a response callback.
        /// </summary>
        private void SendAutoShare(string autoShareType)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"accessToken", getAccessToken()}, {"shareType", autoShareType}, {FACEBOOK_ID_ENTRY_TAG, getFacebookId()}
            };

            ServerRequest request = Reporter.getStandardServerRequestWithParameters(player, parameters);
            request.sendRequest("facebook/autopost.php");
        }

        public bool hasPublishPermissions()
        {
            return hasPermission("publish_actions");
        }

        /// <summary>
        /// Scans the current token's permission list for an exact match and does not read the token
        /// at all when logged out.
        /// </summary>
        public bool hasPermission(string permission)
        {
            if (FB.IsLoggedIn)
            {
                foreach (string permissionItem in AccessToken.CurrentAccessToken.Permissions)
                {
                    if (permissionItem == permission)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Pauses and unpauses under the key "FacebookManager", so the same key must be used in
        /// both cases.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            if (!isGameShown)
            {
                PauseManager.sharedManager().Pause("FacebookManager");
            }
            else
            {
                PauseManager.sharedManager().UnPause("FacebookManager");
            }
        }


        #endregion

        // login methods
        #region login methods

        public void login(IFacebookData facebookData, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true)
        {
            // Passes null permissions to the full overload.
            login(facebookData, null, onSuccess, onFaliure, shouldPromptNoConnection);
        }

        public void login(List<string> premissions, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true)
        {
            // Keeps the currently stored facebookData.
            login(facebookData, premissions, onSuccess, onFaliure, shouldPromptNoConnection);
        }

        /// <summary>
        /// Stores the state first because loginCallBack reads these fields when the SDK answers.
        /// </summary>
        public void login(IFacebookData facebookData, List<string> premissions, Action onSuccess = null, Action<IResult> onFaliure = null, bool shouldPromptNoConnection = true)
        {
            this.facebookData = facebookData;
            this._onLoginSuccess = onSuccess;
            this._onLoginFailure = onFaliure;
            this.shouldPopNoConnectionOnFailure = shouldPromptNoConnection;

            FB.LogInWithReadPermissions(premissions, loginCallBack);
        }

        /// <summary>
        /// Does not set shouldPopNoConnectionOnFailure, so a failure here follows the value left by
        /// the last read-permission login, which starts out false.
        /// </summary>
        public void loginWithPublishPermissions(Action onSuccess = null, Action<IResult> onFaliure = null)
        {
            this.facebookData = facebookData;
            this._onLoginSuccess = onSuccess;
            this._onLoginFailure = onFaliure;

            List<string> premissions = new List<string>() { "publish_actions"};

            FB.LogInWithPublishPermissions(premissions, loginCallBack);
        }

        #endregion
        public bool isLoggedIn()
        {
            return FB.IsLoggedIn;
        }
        #region Login/logout methods and callbacks
        /// <summary>
        /// Success is judged by FB.IsLoggedIn after the SDK answers, not by fields of result. On
        /// success the id and the connected flag are stored before _onLoginSuccess runs, and
        /// OnLogIn is raised afterwards if it was not already reported. On failure the alert
        /// appears only when a failure callback exists, prompting was requested and the user did
        /// not cancel; the log line is written for every failure.
        /// </summary>
        private void loginCallBack(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log(string.Format("fbid is: {0}", Facebook.Unity.AccessToken.CurrentAccessToken.UserId));

                facebookData.setFacebookID(AccessToken.CurrentAccessToken.UserId);

                facebookData.setDidConnectToFB(true);
                fbResult = result;

                if (_onLoginSuccess != null)
                {
                    _onLoginSuccess();
                }

                // report login
                RaiseFBConnectedEvent();
            }
            else
            {
                Debug.Log("User cancelled login");
                if (_onLoginFailure != null)
                {
                    if (shouldPopNoConnectionOnFailure && !result.Cancelled)
                    {
                        DialogManager.sharedManager().displayAlert("NoFacebookConnection", "Could not connect to Facebook, please check your internet connection and try again later.", "OK", string.Empty);
                    }
                    _onLoginFailure(result);
                }
            }
        }

        private void RaiseFBConnectedEvent()
        {
            if (!FBLoginReported)
            {
                FBLoginReported = true;
                if (OnLogIn != null)
                {
                    OnLogIn();
                }
            }
        }

        private void RaiseFBDisconnectedEvent()
        {
            if (FBLoginReported)
            {
                FBLoginReported = false;
                if (OnLogOut != null)
                {
                    OnLogOut();
                }
            }
        }
        #endregion
        #region Facebook user details

        /// <summary>
        /// Replaced only when parseFacebookDetails reads all five fields; a partial response leaves
        /// the earlier value in place.
        /// </summary>
        public FacebookDetails cachedFaceBookDetails { get; private set; }


        public class FacebookDetails
        {
            public string id;
            public string firstName;
            public string lastName;
            public string fullName;
            public string profilePicUrl;
        }

        /// <summary>
        /// Each field's result is folded into success, so every field is still attempted but any
        /// single miss fails the parse. For example, a reply without "last_name" returns false and
        /// leaves the cache unchanged. The picture URL is read from the nested path
        /// picture.data.url.
        /// </summary>
        bool parseFacebookDetails(string result)
        {
            FacebookDetails newDetails = new FacebookDetails();
            JSONObject facebookDetails = new JSONObject(result);

            bool success = true;

            success = facebookDetails.GetStringSafe(out newDetails.id, new string[] { "id" }) ? success : false;
            success = facebookDetails.GetStringSafe(out newDetails.firstName, new string[] { "first_name" }) ? success : false;
            success = facebookDetails.GetStringSafe(out newDetails.lastName, new string[] { "last_name" }) ? success : false;
            success = facebookDetails.GetStringSafe(out newDetails.fullName, new string[] { "name" }) ? success : false;
            success = facebookDetails.GetStringSafe(out newDetails.profilePicUrl, new string[] { "picture", "data", "url" }) ? success : false;


            if (success)
            {
                cachedFaceBookDetails = newDetails;
            }
            return success;
        }


        // get details
        public void getFacebookDetails(IPlayer player, Action<String> OnRequestComplete = null, Action onFailure = null, Dictionary<string, string> additionalFields = null)
        {
            // When not logged in, only a warning is logged and neither callback runs.
            if (isLoggedIn())
            {
                ServerRequest request = Reporter.getStandardServerRequest(player);

                request.addField("accessToken", getAccessToken());

                if (additionalFields != null)
                {
                    request.addFields(additionalFields);
                }
                // OnRequestComplete receives the raw response text only after it has been parsed
                // into cachedFaceBookDetails; a parse failure and a request failure both call
                // onFailure.
                request.sendRequest("getfacebookdetails.php",

                    // completion
                (www) =>
                {
                    LogManager.sharedManager.Log("Got Facebook Details:" + www.text);

                    if (parseFacebookDetails(www.text))
                    {
                        if (OnRequestComplete != null)
                        {
                            OnRequestComplete(www.text);
                        }
                    }
                    else
                    {
                        LogManager.sharedManager.LogError("Could not parse facebook details:" + www.text);
                        if (onFailure != null)
                        {
                            onFailure();
                        }
                    }
                },

                // on failure
                (www) =>
                {
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                }
                );
            }
            else
            {
                LogManager.sharedManager.LogWarnning("Tried to get FaceBook details without being connected");
            }

        }

        #endregion

        #region Offers Methods

        /// <summary>
        /// Same request without completion callbacks.
        /// </summary>
        public void sendAppRequests()
        {
            sendAppRequests(null, null);
        }

        /// <summary>
        /// Only users without the app are offered as recipients. A non-null result is reported to
        /// analytics with the invite count and the raw result. An error calls onCompleteFailure;
        /// otherwise success is called unless the dialog was cancelled, and a cancel calls neither
        /// callback.
        /// </summary>
        public void sendAppRequests(Action onCompleteSuccess, Action onCompleteFailure)
        {
            List<object> filter = new List<object>()
            {
                "app_non_users"
            };

            FB.AppRequest("Come play with me", filters: filter, callback: (result) =>
            {

                if (result != null)
                {
                    // Counts the entries in result.To; it stays 0 when To is null.
                    int numOfFriendsInvited = 0;
                    if (result.To != null)
                    {
                        foreach (String user in result.To)
                        {
                            numOfFriendsInvited++;
                        }

                    }

                    string message = string.Empty;
                    if (result.RawResult != null)
                    {
                        message = result.RawResult;
                    }

                    Dictionary<string, string> parameters = new Dictionary<string, string>()
                    {
                        {"number_of_invites",numOfFriendsInvited.ToString()},
                        {"Message",message}
                    };
                    AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_INVITE", parameters);
                }

                if (result.Error != null)
                {
                    if (onCompleteFailure != null)
                    {
                        onCompleteFailure();
                    }
                }
                else if (!result.Cancelled)
                {
                    if (onCompleteSuccess != null)
                    {
                        onCompleteSuccess();
                    }
                }
            });
        }

        /// <summary>
        /// Batch size for recipient lists; for example, 60 recipients are sent as batches of 25, 25
        /// and 10.
        /// </summary>
        private int MAX_APP_REQUESTS = 25;

        public void sendGameRequests(OGActionType actionType, string objectID, string message = null, List<string> recipients = null, List<object> filters = null,
                                    string data = null, string title = null, Action<IAppRequestResult> onSuccess = null, Action<IAppRequestResult> onFailure = null, Action onCancelled = null)

        {
            // Without recipients, a single request is sent and its outcome goes straight to the
            // matching callback.
            if (recipients == null)
            {
                FB.AppRequest(message, actionType, objectID, to: recipients, data: data, title: title, callback: (result) =>
                {
                    if (result.Cancelled)
                    {
                        if (onCancelled != null)
                            onCancelled();
                    }
                    else if (string.IsNullOrEmpty(result.Error))
                    {
                        if (onSuccess != null)
                            onSuccess(result);
                    }
                    else
                    {
                        if (onFailure != null)
                            onFailure(result);
                    }
                });
            }
            else
            {
                List<List<string>> listsOfRecipientsTosendTo = new List<List<string>>();
                List<string> currentListsOfRecipientsTosendTo = null;
                for (int i = 0; i < recipients.Count; i++)
                {
                    // A new batch starts at indexes 0, 25, 50 and so on, so the current batch is
                    // never null when an item is added.
                    if (i % MAX_APP_REQUESTS == 0)
                    {
                        listsOfRecipientsTosendTo.Add(new List<string>());
                        currentListsOfRecipientsTosendTo = listsOfRecipientsTosendTo[listsOfRecipientsTosendTo.Count - 1];
                    }
                    currentListsOfRecipientsTosendTo.Add(recipients[i]);

                }

                for (int j = 0; j < listsOfRecipientsTosendTo.Count; j++)
                {
                    // Only the last batch carries the callback. With 60 recipients, the first two
                    // batches are sent with no callback and the batch of 10 decides whether
                    // onSuccess, onFailure or onCancelled runs.
                    if (j == listsOfRecipientsTosendTo.Count - 1)
                    {

                        FB.AppRequest(message, actionType, objectID, to: listsOfRecipientsTosendTo[j], data: data, title: title, callback: (result) =>
                        {
                            if (result.Cancelled)
                            {
                                if (onCancelled != null)
                                    onCancelled();
                            }
                            else if (string.IsNullOrEmpty(result.Error))
                            {
                                if (onSuccess != null)
                                    onSuccess(result);
                            }
                            else
                            {
                                if (onFailure != null)
                                    onFailure(result);
                            }
                        });
                    }
                    else
                    {
                        FB.AppRequest(message, actionType, objectID, to: listsOfRecipientsTosendTo[j], data: data, title: title, callback: null);
                    }
                }
            }

         
        }

        #endregion

        #region FB Report methods

        /// <summary>
        /// Reports the stored fbid, or NOT_CONNECTED_STRING when no Facebook data is set, together
        /// with the placement.
        /// </summary>
        public void reportFBLogin(IPlayer player, String placement)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {FACEBOOK_ID_ENTRY_TAG,getFacebookId()},
                {"placement",placement}
            };


            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_LOGIN", parameters);

        }

        /// <summary>
        /// is_share_permitted is read live from the current token, while the sharePermitted
        /// argument goes into is_share_accepted.
        /// </summary>
        public void reportShareInteraction(String placement, bool sharePermitted)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"placement",placement},
                {"is_share_permitted",instance.hasPublishPermissions().ToString()},
                {"is_share_accepted",sharePermitted.ToString()}
            };


            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_SHARE_INTERACTION", parameters);
        }
        #endregion
        #region Log out

        /// <summary>
        /// Raises OnLogOut right away instead of waiting for the next poll, which then finds no
        /// change.
        /// </summary>
        public void logout()
        {
            FB.LogOut();
            RaiseFBDisconnectedEvent();
            Debug.Log("User loged out");
        }

        public void reportFBLogout(IPlayer player)
        {
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("FACEBOOK_LOGOUT");
        }
        #endregion
        #endregion
        #region Utils methods

        /// <summary>
        /// Falls back to NOT_CONNECTED_STRING when no Facebook data has been set.
        /// </summary>
        public string getFacebookId()
        {

            if (facebookData != null)
            {
                return facebookData.getFacebookID();
            }
            else
            {
                return FacebookData.NOT_CONNECTED_STRING;
            }
        }

        /// <summary>
        /// The new GameObject is named "Facebook Manager", and the returned component becomes the
        /// singleton.
        /// </summary>
        private static FacebookManager Create()
        {
            // Create a new GameObject named Facebook Manager
            GameObject go = new GameObject("Facebook Manager");
			
            // add FacebookManager component to it
            return go.AddComponent<FacebookManager>();
		
		
        }

        /// <summary>
        /// Reads the SDK's current access token.
        /// </summary>
        public string getAccessToken()
        {
            return AccessToken.CurrentAccessToken.TokenString;
        }



        /// <summary>
        /// Reads the fbid and the connected flag from the "FB_fbid" and "FB_did_connect" keys, and
        /// any nonzero stored int counts as connected. When the flag was never stored,
        /// shouldShowDidConnect is set and the server is asked asynchronously.
        /// </summary>
        public void loadFacebookData(FacebookData facebookData)
        {
            if (PlayerPreferencesWriter.HasKey(getFieldKey(FACEBOOK_ID_ENTRY_TAG)))
            {
                facebookData.fbid = PlayerPreferencesWriter.GetString(getFieldKey(FACEBOOK_ID_ENTRY_TAG));
            }

            if (PlayerPreferencesWriter.HasKey(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG)))
            {
                facebookData.didConnectToFB = PlayerPreferencesWriter.GetInt(getFieldKey(FACEBOOK_DID_CONNECT_ENTRY_TAG)) == 0 ? false : true;
            }
            else
            {
                facebookData.shouldShowDidConnect = true;
                checkPlayerConnectedToFacebookPreviously(facebookData);
            }
        }

    
        private string getFieldKey(string fieldName)
        {
            return string.Format("{0}_{1}", FACEBOOK_DATA_PREFIX, fieldName);
        }


        /// <summary>
        /// Set only by the login overloads that take shouldPromptNoConnection and read by
        /// loginCallBack.
        /// </summary>
        private bool shouldPopNoConnectionOnFailure = false;

  

        #endregion

        #region Service methods
        #region CheckIfHasConnectedToFBBefore

        /// <summary>
        /// The request is built from this.player, but the answer is written to the facebookData
        /// argument. An answer of true only sets didConnectToFB. An answer of false clears
        /// shouldShowDidConnect and notifies onDidConnectFacebookRequestAnswer. A missing field or
        /// unparsable text changes nothing and raises no notification.
        /// </summary>
        private void checkPlayerConnectedToFacebookPreviously(FacebookData facebookData)
        {

            ServerRequest request = Reporter.getStandardServerRequest(this.player);

            request.sendRequest("getPlayerLoggedToFacebookBefore.php", (www) =>
            {
                LogManager.sharedManager.Log("getPlayerLoggedToFacebookBefore:" + www.text);
                JSONObject userLoggedToFacebookResponce = new JSONObject(www.text);
                if (userLoggedToFacebookResponce)
                {
                    JSONObject hasLoggedInDuringPrevSessions = userLoggedToFacebookResponce.GetField("hasAlreadyConnectedToFacebook");
                    if (hasLoggedInDuringPrevSessions)
                    {
                        if (hasLoggedInDuringPrevSessions.b)
                        {
                            facebookData.didConnectToFB = hasLoggedInDuringPrevSessions.b;
                        }
                        else
                        {
                            facebookData.shouldShowDidConnect = false;
                            if(onDidConnectFacebookRequestAnswer != null)
                            {
                                onDidConnectFacebookRequestAnswer(player);
                            }
                        }
                    }

                }
            });
        }

        #endregion
        #endregion
    }
}
