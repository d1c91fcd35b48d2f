/*
 * Runs the client side of a timed race competition against the "PandaRace.php" server endpoint. A
 * coroutine started by StartPollingInfo calls pollCompetitionInformation at a server-given
 * interval. Each valid response is parsed into race settings, a prize list and a leaderboard,
 * after which player images are loaded into IDToSpriteDict and a Timer counts down the remaining
 * race time. Gameplay code sets the local score, bet and win totals through the public properties
 * and pushes them with tryToReportOnInterval or tryToReportOnAction, while checkForReward asks for
 * a payout separately. Listeners learn of connection and race changes through onRaceStateChange
 * and the other Action fields, which fire from the server callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MelriRia;

namespace MelriRia
{
public class RaceManager : MonoBehaviour, ICompetitionManager
{
    /// <summary>
    /// The value sent in the "race_action" field chooses which operation the shared endpoint runs:
    /// info poll, score update or reward claim.
    /// </summary>
    private const string POLL_INFO_ACTION = "getInfo";
    private const string UPDATE_INFO_ACTION = "update";
    private const string GET_REWARD_ACTION = "reward";
    /// <summary>
    /// Number of tryToReportOnInterval calls that are skipped between reports. The counter counts
    /// down from this value, so a report goes out on every ninth call.
    /// </summary>
    private const int CURRENCY_SPENT_REPORT_INTERVAL_IN_SPINS = 8;
    /// <summary>
    /// After the first reset of the counter, one failed or unparsable poll is enough to raise the
    /// no-connection state.
    /// </summary>
    private const int POLL_ATTEMPTS_BEFORE_NO_CONNECTION = 1;
    /// <summary>
    /// The only reward type checkForReward acts on; other reward types are ignored.
    /// </summary>
    private const int WIN_TYPE_COINS = 0;
    
    /// <summary>
    /// Set true by each successful poll that finds a race and false when the server says there is
    /// none. Failed polls don't change it, so it keeps the last known answer.
    /// </summary>
    public bool wasThereARaceOnLastSuccessfulPoll = false;
    
    /// <summary>
    /// Called with the previous state and the new state, and only when the state actually changes.
    /// </summary>
    public System.Action<e_raceStates, e_raceStates> onRaceStateChange;
    public System.Action onRaceInfoPollingSuccess;

    public System.Action timeUpdateEvent;
    public System.Action raceTimeOverEvent;
    public System.Action gotNoRaceResponse;

    /// <summary>
    /// Starts at the enum's default value. It is changed only by the poll handlers,
    /// runNoConnectionEvent, runRaceDisabledEvent and OnApplicationPause.
    /// </summary>
    e_raceStates currentRaceState;

    /// <summary>
    /// Used until the first response that carries "infoPollInterval". The polling coroutine reads
    /// it before each wait, so a new server value takes effect from the next cycle.
    /// </summary>
    int timeIntervalToPollInfoInSeconds = 15;
    /// <summary>
    /// Counts down failed polls before the no-connection event fires. It starts at 5, so the first
    /// outage needs five failures in a row. Every reset sets it to
    /// POLL_ATTEMPTS_BEFORE_NO_CONNECTION (1), and from then on a single failure is enough.
    /// </summary>
    int pollingTriesBeforeNoConnection = 5;

    /// <summary>
    /// True while a race timer is running. A successful poll sets it; a no-race response or the
    /// timer finishing clears it.
    /// </summary>
    [HideInInspector]
    public bool isRaceEnabled = false;
    public bool isRaceConnected = false;

    public bool wasRaceStartedShownThisSession = false;

    RaceManager raceManagerInstance;
    /// <summary>
    /// Local running totals for the current race. Polls only raise them to the server's value and
    /// never lower them. They return to zero when the race ID changes.
    /// </summary>
    long currentScore;
    long totalBet;
    long totalWins;

    bool wereLocalVariablesUpdated = false;

    public long maximalRaceBet { get; private set; }
    
    public long minimalRaceBet { get; private set; }

    public List<string> raceMachines { get; private set; }

    public string raceDescription { get; private set; }
    

    public string raceTitle { get; private set; }
    

    public string raceID { get; private set; }

    public long prizePool { get; private set; }

    /// <summary>
    /// Remaining race time taken from the latest poll; copied into the Timer on each fully
    /// successful poll.
    /// </summary>
    double timeInSecondsUntilRaceIsOver { get; set; }

    /// <summary>
    /// Returns -1 until a race timer has been created.
    /// </summary>
    public float timeLeft
    {
        get
        {
            if (raceTime != null)
            {
                return raceTime.leftTime;
            }
            return -1f;
        }
    }

    public string formattedRaceTime
    {
        get
        {
            return raceTime != null ? raceTime.ToString() : "n/a";
        }
    }

    IPlayer player = null;
    PlayerInLeaderBoard playerData = null;
    /// <summary>
    /// Created once when a race becomes enabled. Later successful polls correct its remaining time
    /// instead of recreating it.
    /// </summary>
    Timer raceTime = null;
    /// <summary>
    /// createRace sets this to CURRENCY_SPENT_REPORT_INTERVAL_IN_SPINS. A component created any
    /// other way starts at 0 and reports on the first call.
    /// </summary>
    int currencyReportInterval = 0;
    public class PlayerInLeaderBoard
    {
        public string playerName;
        public string playerImageLink;
        public bool isThisTheActualPlayer;
        public long playerScore;
        public int playerID;
        public string playerCountryFlagLink;
    }

    /// <summary>
    /// Keyed by player ID. Entries are replaced whole, because PlayerImageDetails is a struct and
    /// the dictionary hands out copies.
    /// </summary>
    public Dictionary<int, PlayerImageDetails> IDToSpriteDict = new Dictionary<int, PlayerImageDetails>();

    /// <summary>
    /// Prizes in server order; prizePool is taken from the first element.
    /// </summary>
    public long[] prizesArray;

    string raceType;
    /// <summary>
    /// The local player's index in the last leaderboard list, used to detect rank changes between
    /// polls.
    /// </summary>
    int playerRankInPreviousPoll;

    public bool playerRankWasUpdated;

    /// <summary>
    /// Lets the first poll that contains the local player record a rank without flagging it as
    /// changed.
    /// </summary>
    bool wasThereSuccesfulPoll = false;
    List<PlayerInLeaderBoard> playersDataList;
	
    void Awake ()
    {
        raceMachines = new List<string>();
    }
    
    // factory
    public static RaceManager createRace(IPlayer player, string requestTag)
    {
        // Loads the "RaceManager" prefab through ResourceManager, instantiates it and configures
        // the RaceManager component on the instance. The prefab must carry that component.
        GameObject prefab = ResourceManager.sharedManager.LoadPrefab("RaceManager", requestTag);
        GameObject race = Instantiate(prefab) as GameObject;

        RaceManager raceManager = race.GetComponent<RaceManager>();
        raceManager.setPlayer(player);
        raceManager.currencyReportInterval = CURRENCY_SPENT_REPORT_INTERVAL_IN_SPINS;

        return raceManager;
    }

    /// <summary>
    /// Sends one "getInfo" request and applies the answer. A missing or wrongly typed field clears
    /// parsedSuccessfully, but parsing continues, so fields present in a partial response are still
    /// stored. Only a fully valid response updates images, the timer and the state. A parse failure
    /// and a request failure both count down pollingTriesBeforeNoConnection.
    /// </summary>
    void pollCompetitionInformation()
    {
        bool parsedSuccessfully = true;
        ServerRequest request = Reporter.getStandardServerRequest(player);
        request.addField("race_action", POLL_INFO_ACTION);
        request.sendRequest("PandaRace.php",
                            (ServerResponse www) =>
                            {
                                LogManager.sharedManager.Log("pandaRaceRequest:" + www.text);
                                JSONObject response = new JSONObject(www.text);
                                // A "couldNotFindRace" answer is a valid reply, not a failure. The
                                // client stays connected, enters the no-race state, resets the
                                // failure counter and returns before reading any other field.
                                if(response.hasFieldOfType("couldNotFindRace", JSONObject.Type.BOOL) && response.GetField("couldNotFindRace").b)
                                {
                                    isRaceEnabled = false;
                                    isRaceConnected = true;
                                    runRaceDisabledEvent();
                                    pollingTriesBeforeNoConnection = POLL_ATTEMPTS_BEFORE_NO_CONNECTION;
                                    wasThereARaceOnLastSuccessfulPoll = false;
                                    if(gotNoRaceResponse != null)
                                    {
                                        gotNoRaceResponse();
                                    }
                                    return;
                                }
                                if (response.hasFieldOfType("racePrizes", JSONObject.Type.ARRAY))
                                {
                                    JSONObject prizes = response.GetField("racePrizes");
                                    // Prizes arrive as strings, so each one is converted with
                                    // long.Parse.
                                    prizesArray = new long[prizes.Count];
                                    for (int i = 0; i < prizes.Count; i++)
                                    {
                                        prizesArray[i] = long.Parse(prizes[i].str);
                                    }
                                    prizePool = prizesArray[0];
                                }else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("timeLeftInSeconds", JSONObject.Type.NUMBER))
                                {
                                    timeInSecondsUntilRaceIsOver = (double)response.GetField("timeLeftInSeconds").n;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("raceType", JSONObject.Type.STRING))
                                {
                                    raceType = response.GetField("raceType").str;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("raceDescription", JSONObject.Type.STRING))
                                {
                                    raceDescription = response.GetField("raceDescription").str;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("infoPollInterval", JSONObject.Type.NUMBER))
                                {
                                    timeIntervalToPollInfoInSeconds = (int)response.GetField("infoPollInterval").n;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("raceMachines", JSONObject.Type.STRING))
                                {
                                    // The machine list arrives as one dash-separated string. Names
                                    // with no stage requirements in GameConfig are dropped,
                                    // collected first because a List can't be changed while
                                    // foreach enumerates it. For example, "a-b-c" with no config
                                    // for "b" leaves ["a","c"]. If no names remain, the poll
                                    // counts as failed.
                                    raceMachines = new List<string>(response.GetField("raceMachines").str.Split('-'));
                                    List<string> toRemove = new List<string>();
                                    foreach (var machine in raceMachines)
                                    {
                                        if (GameConfig.data.getStageRequirements(machine) == null)
                                        {
                                            toRemove.Add(machine);
                                        }
                                    }
                                    foreach (var elem in toRemove)
                                    {
                                        raceMachines.Remove(elem);
                                    }

                                    if (raceMachines.Count == 0)
                                    {
                                        parsedSuccessfully = false;
                                    }
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("maxRaceBet", JSONObject.Type.NUMBER))
                                {
                                    maximalRaceBet = (long)response.GetField("maxRaceBet").n;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("minRaceBet", JSONObject.Type.NUMBER))
                                {
                                    minimalRaceBet = (long)response.GetField("minRaceBet").n;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("raceTitle", JSONObject.Type.STRING))
                                {
                                    raceTitle = response.GetField("raceTitle").str;
                                }
                                else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("raceID", JSONObject.Type.STRING))
                                {
                                    // The incoming ID is compared with the stored one before it is
                                    // overwritten. A different value, including the first poll
                                    // when raceID is still null, clears the local totals so they
                                    // start over for the new race.
                                    string oldRaceID = response.GetField("raceID").str;
                                    if (raceID != oldRaceID)
                                    {
                                        ResetRaceData();
                                    }
                                    raceID = response.GetField("raceID").str;
                                }else {
                                    parsedSuccessfully = false;
                                }

                                if (response.hasFieldOfType("playerGroupDetails", JSONObject.Type.ARRAY))
                                {
                                    // The leaderboard is rebuilt from scratch on each poll and
                                    // kept in the order sent. getSortedLeaderBoardDesc returns it
                                    // unchanged.
                                    playersDataList = new List<PlayerInLeaderBoard>();
                                    JSONObject playerGroupDetails = response.GetField("playerGroupDetails");
                                    for (int i = 0; i < playerGroupDetails.Count; i++)
                                    {
                                        PlayerInLeaderBoard playerData = new PlayerInLeaderBoard();
                                        JSONObject playerDetails = playerGroupDetails[i];

                                        // Scores arrive as strings and are converted with
                                        // long.Parse.
                                        if (playerDetails.hasFieldOfType("race_score", JSONObject.Type.STRING))
                                        {
                                            playerData.playerScore = long.Parse(playerDetails.GetField("race_score").str);
                                        }
                                        else {
                                            parsedSuccessfully = false;
                                        }
                                        
                                        if (playerDetails.hasFieldOfType("player_name", JSONObject.Type.STRING))
                                        {
                                            playerData.playerName = playerDetails.GetField("player_name").str;
                                        }else {
                                            parsedSuccessfully = false;
                                        }
                                        
                                        if (playerDetails.hasFieldOfType("player_image", JSONObject.Type.STRING))
                                        {
                                            playerData.playerImageLink = playerDetails.GetField("player_image").str;
                                        }else {
                                            parsedSuccessfully = false;
                                        }
                                        
                                        if (playerDetails.hasFieldOfType("is_player_me", JSONObject.Type.BOOL))
                                        {
                                            playerData.isThisTheActualPlayer = playerDetails.GetField("is_player_me").b;
                                        }else {
                                            parsedSuccessfully = false;
                                        }

                                        if (playerDetails.hasFieldOfType("player_id", JSONObject.Type.NUMBER))
                                        {
                                            playerData.playerID = (int)playerDetails.GetField("player_id").n;
                                        }
                                        else
                                        {
                                            parsedSuccessfully = false;
                                        }

										if (playerDetails.hasFieldOfType("country_link", JSONObject.Type.STRING))
										{
											playerData.playerCountryFlagLink = playerDetails.GetField("country_link").str;
										}
										else
										{
											parsedSuccessfully = false;
										}

                                        playersDataList.Add(playerData);

                                        // Only the entry flagged "is_player_me" drives rank
                                        // tracking and the local totals.
                                        if (playerData.isThisTheActualPlayer)
                                        {
                                            if (wasThereSuccesfulPoll == false)
                                            {
                                                wasThereSuccesfulPoll = true;
                                                playerRankInPreviousPoll = i;
                                            }

                                            // Rank is the list index. If the player was at index 3
                                            // last time and is at 1 now, playerRankWasUpdated
                                            // becomes true and 1 is stored. A poll at the same
                                            // index sets the flag back to false.
                                            if (playerRankInPreviousPoll != i)
                                            {
                                                playerRankWasUpdated = true;
                                                playerRankInPreviousPoll = i;
                                            }
                                            else {
                                                playerRankWasUpdated = false;
                                            }

                                            this.playerData = playerData;
                                            
                                            // Keeps the larger of the local and server values.
                                            // With 500 counted locally and 450 on the server, 500
                                            // stays, so play counted since the last update is
                                            // kept.
                                            if (this.currentScore < playerData.playerScore)
                                            {
                                                this.currentScore = playerData.playerScore;
                                            }

                                            // "total_bet" and "total_wins" are required only on
                                            // the local player's entry.
                                            if (playerDetails.hasFieldOfType("total_bet", JSONObject.Type.STRING))
                                            {
                                                long serverTotalBet = long.Parse(playerDetails.GetField("total_bet").str);
                                                if (serverTotalBet > this.totalBet)
                                                {
                                                    this.totalBet = serverTotalBet;
                                                }
                                            }
                                            else
                                            {
                                                parsedSuccessfully = false;
                                            }
                                         
                                            if (playerDetails.hasFieldOfType("total_wins", JSONObject.Type.STRING))
                                            {
                                                long serverTotalWin = long.Parse(playerDetails.GetField("total_wins").str);
                                                if (serverTotalWin > this.totalWins)
                                                {
                                                    this.totalWins = serverTotalWin;
                                                }
                                            }
                                            else
                                            {
                                                parsedSuccessfully = false;
                                            }
                                        }
                                    }
                                }else {
                                    parsedSuccessfully = false;
                                }

                                // With the counter at 1, one failure takes it to 0, fires the
                                // no-connection event and resets it to 1.
                                if (parsedSuccessfully == false)
                                {
                                    pollingTriesBeforeNoConnection--;
                                    if (pollingTriesBeforeNoConnection == 0)
                                    {
                                        runNoConnectionEvent();
                                        pollingTriesBeforeNoConnection = POLL_ATTEMPTS_BEFORE_NO_CONNECTION;
                                    }
                                    LogManager.sharedManager.LogWarnning("Failed to parse panda race data correctly!");
                                }
                                else {
                                    pollingTriesBeforeNoConnection = POLL_ATTEMPTS_BEFORE_NO_CONNECTION;
                                    AnalyticsManager.sharedManager().setPersistentSharedParameter("race_id", raceID);
                                    
                                    generateSpritesForPlayers();
                                    // An existing timer is resynchronised with the server's
                                    // remaining time on every valid poll.
                                    if (raceTime != null)
                                    {
                                        raceTime.leftTime = (float)timeInSecondsUntilRaceIsOver;
                                    }
                                    // A new Timer is made whenever no race is enabled. This covers
                                    // the first race and any race after raceTimeEnded or a no-race
                                    // reply cleared isRaceEnabled. The timer's per-second and
                                    // finish callbacks are wired here.
                                    if (isRaceEnabled == false)
                                    {
                                        // start riace timer:
                                        isRaceEnabled = true;
                                        raceTime = Timer.Create(this);
                                        raceTime.StartTimer((float)timeInSecondsUntilRaceIsOver);
                                        raceTime.OnSecondUpdate = updateTime;
                                        raceTime.OnFinish = raceTimeEnded;
                                    }

                                    isRaceConnected = true;

                                    // Notifies only on a transition into the active-race state,
                                    // then records the new state so later polls stay silent.
                                    if(onRaceStateChange != null && currentRaceState!=e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE)
                                    {
                                        onRaceStateChange(currentRaceState, e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE);
                                    }
                                    currentRaceState = e_raceStates.CONNECTED_WITH_ACTIVE_RACE_STATE;
                                    if (onRaceInfoPollingSuccess != null)
                                    {
                                        onRaceInfoPollingSuccess();
                                    }
                                    wasThereARaceOnLastSuccessfulPoll = true;
                                }
                            }, 
                            (ServerResponse www) =>
                            {
                                // Network failure path. It counts down the same way as a parse
                                // failure and leaves race data untouched.
                                pollingTriesBeforeNoConnection--;
                                if (pollingTriesBeforeNoConnection == 0)
                                {
                                    runNoConnectionEvent();
                                    pollingTriesBeforeNoConnection = POLL_ATTEMPTS_BEFORE_NO_CONNECTION;
                                }
                                LogManager.sharedManager.LogWarnning("Failed to connect to pandarace server!");
                            });
    }

    /// <summary>
    /// For each leaderboard entry, loads sprites for player IDs not seen before. For known IDs it
    /// reloads when the stored image link differs, the image sprite is still missing, or a stored
    /// flag link differs from the new one. New IDs first get an entry with null sprites, so their
    /// links are in the dictionary when the load callback reads them.
    /// </summary>
    private void generateSpritesForPlayers()
    {
        foreach (PlayerInLeaderBoard player in playersDataList)
        {
            if (IDToSpriteDict.ContainsKey(player.playerID))
            {
                bool imageHasChanged = !string.Equals(IDToSpriteDict[player.playerID].imageLink, player.playerImageLink) || (IDToSpriteDict[player.playerID].currentSprite == null);
                bool countryHasChanged = false;
                if (IDToSpriteDict[player.playerID].countryFlagLink != null)
                {
                    countryHasChanged = !(IDToSpriteDict[player.playerID].countryFlagLink.Equals(player.playerCountryFlagLink)) || (IDToSpriteDict[player.playerID].countryFlagLink == null);
                }
                if (imageHasChanged || countryHasChanged)
                {
                    getSpritesFromLink(player.playerImageLink, player.playerCountryFlagLink, player.playerID);
                }
            }
            else
            {
                PlayerImageDetails details = new PlayerImageDetails();
                details.imageLink = player.playerImageLink;
                details.currentSprite = null;
                details.countryFlagLink = player.playerCountryFlagLink;
                details.countrySprite = null;
                IDToSpriteDict.Add(player.playerID, details);
                getSpritesFromLink(player.playerImageLink, player.playerCountryFlagLink, player.playerID);
            }
        }
    }

    /// <summary>
    /// Requests both images in one batch. On success, it replaces the player's entry with a new
    /// struct holding whichever sprites came back, with links copied from the current entry. On
    /// failure, it falls back to getSpriteFromLink, which loads the profile image only.
    /// </summary>
    private void getSpritesFromLink(string imageLink, string countryFlag, int playerID)
    {
        object senderID = playerID;
        string[] links = { imageLink, countryFlag };
        CachingManager.instance.LoadImagesFromCacheOrWeb(links, senderID, (textureRequests, sender) =>
        {
            // The boxed player ID is unboxed to find the dictionary entry this load belongs to.
            int localPlayerID = (int)senderID;
            PlayerImageDetails localPlayerImageDetails = new PlayerImageDetails();
            foreach(CachingManager.TextureRequest textureRequest in textureRequests)
            {
                // Requests are matched by URL, so when both links are equal a single texture fills
                // both sprites.
                if (textureRequest.url == imageLink)
                {
                    // The sprite covers the whole texture with its pivot at the centre.
                    Sprite tempSprite = Sprite.Create(textureRequest.texture, new Rect(0, 0, textureRequest.texture.width, textureRequest.texture.height), new Vector2(0.5f, 0.5f));
                    localPlayerImageDetails.currentSprite = tempSprite;
                    localPlayerImageDetails.imageLink = IDToSpriteDict[localPlayerID].imageLink;
                }
                if (textureRequest.url == countryFlag)
                {
                    Sprite tempSprite = Sprite.Create(textureRequest.texture, new Rect(0, 0, textureRequest.texture.width, textureRequest.texture.height), new Vector2(0.5f, 0.5f));
                    localPlayerImageDetails.countrySprite = tempSprite;
                    localPlayerImageDetails.countryFlagLink = IDToSpriteDict[localPlayerID].countryFlagLink;
                }
            }

            IDToSpriteDict[localPlayerID] = localPlayerImageDetails;
        }, (sender) =>
        {

            getSpriteFromLink(imageLink, playerID);
        });
    }

    /// <summary>
    /// Loads the profile image alone. The entry it stores holds the image link and sprite and
    /// leaves both flag fields at their defaults.
    /// </summary>
    private void getSpriteFromLink(string imageLink, int playerID)
    {
        object senderID = playerID;
        CachingManager.instance.LoadImageFromCacheOrWeb(imageLink, senderID, (texture, sender) =>
        {
            Sprite tempSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (tempSprite != null)
            {
                int localPlayerID = (int)senderID;
                PlayerImageDetails details = new PlayerImageDetails();
                details.imageLink = IDToSpriteDict[localPlayerID].imageLink;
                details.currentSprite = tempSprite;
                IDToSpriteDict[localPlayerID] = details;
            }
        });
    }

    /// <summary>
    /// Runs when a poll brings a different race ID.
    /// </summary>
    private void ResetRaceData()
    {
        currentScore = 0;
        totalBet = 0;
        totalWins = 0;
    }

    /// <summary>
    /// Clears the rank-changed flag, so a change that listeners have handled isn't seen again
    /// before the next poll sets it.
    /// </summary>
    public void ResetRankForNetPoll()
    {
        if (playerRankWasUpdated)
        {
            playerRankWasUpdated = false;
        }
    }

    void updateTime(Timer timer)
    {
        if(timeUpdateEvent != null)
        {
            timeUpdateEvent();
        }
    }

    /// <summary>
    /// The isRaceEnabled check keeps raceTimeOverEvent from firing when a no-race response has
    /// already disabled the race.
    /// </summary>
    void raceTimeEnded(Timer timer)
    {
        if (isRaceEnabled)
        {
            isRaceEnabled = false;
            if (raceTimeOverEvent != null)
            {
                raceTimeOverEvent();
            }
        }
    }

    /// <summary>
    /// Removes the race ID from the analytics shared parameters and moves to the no-race state,
    /// notifying listeners only on a change.
    /// </summary>
    void runRaceDisabledEvent()
    {
        AnalyticsManager.sharedManager().removePersistentSharedParameter("race_id");

        if (onRaceStateChange != null && currentRaceState!=e_raceStates.CONNECTED_WITH_NO_RACE_STATE)
        {
            onRaceStateChange(currentRaceState, e_raceStates.CONNECTED_WITH_NO_RACE_STATE);
        }
        currentRaceState = e_raceStates.CONNECTED_WITH_NO_RACE_STATE;
    }

    /// <summary>
    /// Marks the race as disconnected; isRaceEnabled and the running timer are left as they are.
    /// </summary>
    void runNoConnectionEvent()
    {
        isRaceConnected = false;
        if(onRaceStateChange != null && currentRaceState!=e_raceStates.NO_INTERNET_CONNECTION_STATE)
        {
            onRaceStateChange(currentRaceState, e_raceStates.NO_INTERNET_CONNECTION_STATE);
        }
        currentRaceState = e_raceStates.NO_INTERNET_CONNECTION_STATE;
    }

    /// <summary>
    /// Sends the local score, bet and win totals with the current race ID. Only a "updateSuccess"
    /// value of true counts as success; anything else is logged as a warning. Only a success
    /// callback is passed.
    /// </summary>
    public void sendCompetitionUpdate()
    {
        ServerRequest request = Reporter.getStandardServerRequest(player);
        request.addField("race_action", UPDATE_INFO_ACTION);
        request.addField("race_score", currentScore.ToString());
        request.addField("total_bet", totalBet.ToString());
        request.addField("total_wins", totalWins.ToString());
        request.addField("race_id", raceID);

        request.sendRequest("PandaRace.php",
                            (ServerResponse www) =>
                            {
                                LogManager.sharedManager.Log("pandaRaceRequest:" + www.text);
                                JSONObject response = new JSONObject(www.text);
                                bool parsedSuccessfully = false;
                                if (response.hasFieldOfType("updateSuccess", JSONObject.Type.BOOL))
                                {
                                    parsedSuccessfully = response.GetField("updateSuccess").b;
                                }

                                if (parsedSuccessfully == false)
                                {
                                    LogManager.sharedManager.LogWarnning("Failed to update panda race data!");
                                }
                            });
    }

    public struct TimeFormat
    {
        public int hours, minutes, seconds;
    }

    /// <summary>
    /// Splits the remaining time from the latest poll into hours, minutes and seconds. For example,
    /// 3725 seconds gives 1 h, 2 min, 5 s.
    /// </summary>
    public TimeFormat getTimeLeft(double timeLeftInSeconds)
    {
        TimeFormat timeInFormat = new TimeFormat();

        timeInFormat.hours = (int)timeInSecondsUntilRaceIsOver / 3600;
        timeInFormat.minutes = (int)((timeInSecondsUntilRaceIsOver %3600)/60);
        timeInFormat.seconds = (int)((timeInSecondsUntilRaceIsOver % 3600) % 60);

        return timeInFormat;
    }

    public void StartPollingInfo()
    {
        StartCoroutine(pollInfoRoutine());
    }

    /// <summary>
    /// Loops for as long as the coroutine runs. Each request is sent without waiting for its reply,
    /// so the wait only spaces out the requests.
    /// </summary>
    IEnumerator pollInfoRoutine()
    {
        while (true)
        {
            pollCompetitionInformation();
            yield return new WaitForSeconds(timeIntervalToPollInfoInSeconds);
        }
    }

    public void setPlayer(IPlayer player)
    {
        this.player = player;
    }

    public List<PlayerInLeaderBoard> getSortedLeaderBoardDesc()
    {
        return this.playersDataList;
    }

    public long score
    {
        get
        {
            return this.currentScore;
        }

        set
        {
            this.currentScore = value;
        }
    }

    public long totalBetProperty
    {
        get
        {
            return this.totalBet;
        }

        set
        {
            this.totalBet = value;
        }
    }

    public long totalWinsProperty
    {
        get
        {
            return this.totalWins;
        }

        set
        {
            totalWins = value;
        }
    }

    /// <summary>
    /// Counts calls down and sends an update when the counter reaches zero, then restarts the
    /// count. Starting from 8, calls one to eight only decrement, and the ninth call sends.
    /// </summary>
    public void tryToReportOnInterval()
    {
        if(currencyReportInterval == 0)
        {
            sendCompetitionUpdate();
            currencyReportInterval = CURRENCY_SPENT_REPORT_INTERVAL_IN_SPINS;
        }else{
            currencyReportInterval--;
        }
    }

    public void tryToReportOnAction()
    {
        sendCompetitionUpdate();
    }

    public string getPandaRaceType
    {
        get
        {
            return this.raceType;
        }
    }

    /// <summary>
    /// Asks the server for a race reward. Only a coin reward with a parsable "amount" and a "text"
    /// reaches response_callback, and only then is a spin reported to analytics. Any other reply
    /// passes nothing to the callback.
    /// </summary>
    public void checkForReward(Action<long, string> response_callback)
    {
        ServerRequest request = Reporter.getStandardServerRequest(player);
        request.addField("race_action", GET_REWARD_ACTION);
        request.sendRequest("PandaRace.php",
                            (ServerResponse www) =>
                            {
                                LogManager.sharedManager.Log("pandaRaceRequest:" + www.text);
                                JSONObject response = new JSONObject(www.text);
                                if (response != null)
                                {
                                    JSONObject reward_type = response.GetField("reward_type");
                                    // GetField returns null when "reward_type" is absent, so it is
                                    // checked before use.
                                    if (reward_type != null && reward_type.IsNumber)
                                    {
                                        // The reward type is read as a float and truncated before
                                        // matching.
                                        int rewardValue = (int)reward_type.f;
                                        switch (rewardValue)
                                        {
                                            case WIN_TYPE_COINS:
                                                JSONObject dollar_amount = response.GetField("amount");
                                                JSONObject reward_text = response.GetField("text");
                                                // "race_id" is optional in the reply; "N/A" is used
                                                // for analytics when it is absent.
                                                string raceID = "N/A";
                                                if (response.hasFieldOfType("race_id", JSONObject.Type.STRING))
                                                {
                                                    raceID = response.GetField("race_id").str;
                                                }

                                                // Both the amount field and the text field are
                                                // required.
                                                if (dollar_amount && reward_text)
                                                {
                                                    long rewardCoins = 0;
                                                    if (long.TryParse(dollar_amount.str, out rewardCoins))
                                                    {
                                                        string parsed_reward_text = reward_text.str;
                                                        if (response_callback != null)
                                                        {
                                                            response_callback(rewardCoins, parsed_reward_text);
                                                            AnalyticsManager.sharedManager().ReportSpin(rewardCoins, 1, 0, "N/A", "race", raceID, 0);
                                                        }
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogError("could not parse race reward type");
                                    }
                                }
                            });
    }

    public void pollInfoManualy()
    {
        pollCompetitionInformation();
    }

    /// <summary>
    /// Pausing while disconnected moves the state to RACE_PAUSED, so the next state change is
    /// reported as coming from RACE_PAUSED.
    /// </summary>
    private void OnApplicationPause(bool isApplicationPaused)
    {
        if(isApplicationPaused && currentRaceState == e_raceStates.NO_INTERNET_CONNECTION_STATE)
        {
            currentRaceState = e_raceStates.RACE_PAUSED;
        }
    }

    /// <summary>
    /// Image links together with the sprites loaded from them. Each poll compares the links with
    /// the new ones to decide whether to reload.
    /// </summary>
    public struct PlayerImageDetails
    {
        public string imageLink;
        public Sprite currentSprite;
        public string countryFlagLink;
        public Sprite countrySprite;
    }
    
}
}
