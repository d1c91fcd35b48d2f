/*
 * Drives the lobby trail map. It merges and uploads challenge progress, decides which nodes are
 * unlocked, keeps at most three chapter prefabs loaded around the player's position, places the
 * player and friend markers, and opens a challenge's machine or pays out a treasure chest when a
 * node is clicked. setupTrail has to run first, because later calls read the player, trail data
 * and lobby settings it stores. resolveStageData records the result of the stage just left, and
 * setTrailChapters then builds the chapter window and picks either a plain marker placement or an
 * unlock animation. As the view moves, the scroll component calls onLoadingaAnimationComplete,
 * generateChapterAbove and generateChapterUnder. Shared state lives in private fields such as the
 * newly unlocked stage and the star flags, and in a persistent data component found by name that
 * carries the last played chapter and node between manager instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
  public class PandaTrailManager : MonoBehaviour,ITrailManager
	{
    /// <summary>
    /// Static trail definition of chapters, stages and challenges. Its challenge data packs are
    /// overwritten at load with the player's progress, so the unlock checks in this class read
    /// progress from here rather than from player data.
    /// </summary>
    public PandaTrailData trailData;
    public GameObject ActiveChaptersObject;
    public GameObject playerMarker;
    public GameObject playerDistanceMarker;
    public GameObject friendMarkerPrefab;
    public AudioClip stageExplosionSound;

    /// <summary>
    /// Chapter ID at which generateChapterAbove stops loading a further chapter; checkIfLastChapter
    /// compares against it as well.
    /// </summary>
    [SerializeField]
    private int lastChapterID;

    [SerializeField]
    private PandaTrailScrollComponent scrollComponent;
    
    private PandaTrailGUI lobbyGUI;
		private LobbyStageSettings lobbyStageSettings;
    private Lobby sourceLobby;
    /// <summary>
    /// Per-player trail storage for unlock flags, intro flags and chest scores. Challenge scores
    /// are also read through player.trailData.
    /// </summary>
    private TrailData playerTrailData;
    private Player player;

    /// <summary>
    /// Offset added to a node's position to seat the player marker on it. Both static placement and
    /// the two ends of the jump animation use it.
    /// </summary>
    private Vector3 markerBufferVector = new Vector3(0,-57,-1);
    /// <summary>
    /// Height added above the higher end point to form the control point of the marker's jump arc.
    /// </summary>
    private float markerJumpAnimationHeightAddition = 100f;
    /// <summary>
    /// Defaults that getRewardFactorsFromServer replaces when the response carries the fields.
    /// regularStageRewardFactor feeds both the chest reward and the machine's constructor data.
    /// </summary>
    private float regularStageRewardFactor = 0.3f;
    private float treasureChestRewardFactor = 1f;

    /// <summary>
    /// Set by resolveStageData when the stage just played unlocked a new node. setTrailChapters and
    /// updateChapterNodesStates read these fields to keep that node locked until the unlock
    /// animation reveals it.
    /// </summary>
    private PandaStageInChapterData newlyUnlockedStage;
    private int newlyUnlockedStageChapterID;
    private bool wasThereANewStageUnlock;
    private bool wasPreviousStageMachine;
    /// <summary>
    /// Set by tryRunStagesTransitionAnimation and read by onLoadingAnimationCompleteRoutine to
    /// decide whether to run the marker jump.
    /// </summary>
    private bool shouldRunStageOpeningSequence;
    /// <summary>
    /// End points of the marker jump. They are reused for both a stage unlock and a collected
    /// treasure chest.
    /// </summary>
    private PandaTrailNode animationEndingNode;
    private PandaTrailNode animationStartingNode;
    /// <summary>
    /// True while stageUnlockRoutine runs. positionMarkerAtHighestNode returns early during that
    /// time, so a chapter swap does not snap the marker in the middle of the jump.
    /// </summary>
    private bool isAnimationRunning;

    /// <summary>
    /// Milestones reached in the stage just left. They are used to hide those stars on the last
    /// played node and then animate them in.
    /// </summary>
    private bool didObtainFirstStarLastStage;
    private bool didObtainSecondStarLastStage;
    private bool didObtainThirdStarLastStage;

    /// <summary>
    /// Downloads in progress, keyed by the stage name passed to the download callbacks. onNodeClick
    /// looks them up by machine tag plus "trail", so a challenge screen opened mid-download can
    /// show progress.
    /// </summary>
    private Dictionary<string, StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();

    private PandaTrailDebugScript debugMenu;

    /// <summary>
    /// Joins numeric challenge IDs from stage data to the string IDs in trailData.challenges. For
    /// example, ID 7 is compared as CHALLENGE_PREFIX followed by 7.
    /// </summary>
    public static readonly string CHALLENGE_PREFIX = "challenge_";

    /// <summary>
    /// Friends whose image loaded. They are kept so they can be placed again when
    /// generateChapterAbove or generateChapterUnder creates a chapter.
    /// </summary>
    private List<TrailFriend> trailFriendsList = new List<TrailFriend>();

    private PandaTrailPersistentData _persistentData; //hack since the instance of the manger changes

    /// <summary>
    /// The challenge screen that is open, if any. Download callbacks forward to it, and its close
    /// and next callbacks clear this field.
    /// </summary>
    private PandaTrailMapChallengeScreen currentChallengeScreen;

    /// <summary>
    /// Invoked with a stage tag and the player to leave the trail: with the machine tag built in
    /// openMachine, or with the lobby tag.
    /// </summary>
    public Action<string, Player> onStageOpen { get; set; }

    /// <summary>
    /// The three loaded chapter objects. Middle is the anchor, previous sits below it and next
    /// above it; previous or next is null at the ends of the trail.
    /// </summary>
    public GameObject middleChapterObject { get; private set; }

    public GameObject previousChapterObject { get; private set; }

    public GameObject nextChapterObject { get; private set; }

    public Action onFBConnect { get; set; }
		
    /// <summary>
    /// Finds the persistent data object by name or creates it. A later manager instance that finds
    /// the same object reuses its last played chapter, node and machine flag.
    /// </summary>
    public void Awake()
    {
      playerDistanceMarker.GetComponent<PandaTrailDistanceMarkerScript>().onDistanceMarkerClick += onDistanceMarkerClick;

      var gameObject = GameObject.Find("TrailLobbyPersistentData");
      if (gameObject == null)
      {
        gameObject = new GameObject("TrailLobbyPersistentData");
        gameObject.AddComponent<PandaTrailPersistentData>();
      }
      _persistentData = gameObject.GetComponent<PandaTrailPersistentData>();
    }

		/// <summary>
		/// Order matters here. Local progress is uploaded first, then server data is merged into
		/// player data, and only then does loadTrailChallenges copy the merged values into
		/// trailData for the unlock checks. The friends request and the reward factor request are
		/// asynchronous, so the default factors apply and no friends appear until they answer.
		/// </summary>
		public void setupTrail (AbstractLobbyGUI lobbyGUI, Lobby lobby, TrailData playerTrailData, Player player, LobbyStageSettings lobbyStageSettings)
		{
      this.player = player;
      this.playerTrailData = playerTrailData;
      this.lobbyStageSettings = lobbyStageSettings;
      // The cast requires the GUI to be a PandaTrailGUI, since the home button event and
      // setBalance are used from it.
      this.lobbyGUI = (PandaTrailGUI)lobbyGUI;
      this.lobbyGUI.OnHomeButtonPressed += this.onHomePress;

      tryToFetchFriendsForTrail();

			this.sourceLobby = lobby;
      // Extra data of the trail type fetched for the player; when present, it holds the server's
      // challenge scores that handleTrailData merges.
      var extraData = PlayerPreferencesSyncer.instance.tryToGetExtraDataForType(PlayerPreferencesSyncer.EXTRA_DATA_TYPE.TRAIL_DATA);
      syncChallengesProgression();

      if (extraData != null)
      {
        handleTrailData(extraData);
      }

      loadTrailChallenges();

      getRewardFactorsFromServer();
    }
     
    private void completeCurrentClicked()
    {
      updateChallenges(1);
    }

    private void completeFiveClicked()
    {
      updateChallenges(5);
    }

    private void completeTenClicked()
    {
      updateChallenges(10);
    }

    /// <summary>
    /// Sets up to numberOfChallengesToComplete unfinished challenges to exactly their first target,
    /// in list order. For example, a limit of 5 with three unfinished challenges sets all three. If
    /// any were set, it unsubscribes the three debug buttons and calls onStageOpen with the lobby
    /// tag.
    /// </summary>
    private void updateChallenges(int numberOfChallengesToComplete)
    {
      int itemsUpdated = 0;
      bool iveDetectedANewCompleteChallenge = false;
      foreach(var challeng in this.trailData.challenges)
      {
        PandaChallengeDataPack challengeDataPack = player.trailData.getTrailChallengeData(challeng.id, lobbyStageSettings.lobbyTag);
        // Challenges already at or past their first target are skipped and do not count toward the
        // limit.
        if(challeng.dataPack.accumulated >= challeng.rewardPerTarget[0].target)
        {
          continue;
        }
        if (itemsUpdated < numberOfChallengesToComplete)
        {
          iveDetectedANewCompleteChallenge = true;
          player.trailData.setTrailChallengeAccumulatedScore(challeng.id,"pandatrail", challeng.rewardPerTarget[0].target);
          itemsUpdated++;
        }
      }

      if (iveDetectedANewCompleteChallenge && this.onStageOpen != null)
      {
        debugMenu.onCompleteCurrentClicked -= completeCurrentClicked;
        debugMenu.onCompleteFiveClicked -= completeFiveClicked;
        debugMenu.onCompleteTenClicked -= completeTenClicked;
        onStageOpen(lobbyStageSettings.lobbyTag, player);
      }
    }

    /// <summary>
    /// Shows the intro screen once per lobby tag. A player who already has progress on the first
    /// challenge is marked as having seen both the trail and machine intros without being shown the
    /// screen. Pressing play opens the node the marker sits on, so this must run after the marker
    /// has been placed.
    /// </summary>
    private void runFirstTimeExperienceIfNeeded()
    {
      if (playerTrailData.didPlayerSeeFirstTimeExpTrail(lobbyStageSettings.lobbyTag))
      {
        return;
      }

      if (player.trailData.getTrailChallengeData(trailData.challenges[0].id, lobbyStageSettings.lobbyTag).accumulated > 0)
      {
        playerTrailData.setFirstTimeExpTrailSeen(lobbyStageSettings.lobbyTag);
        playerTrailData.setFirstTimeExpMachineSeen(lobbyStageSettings.lobbyTag);
        return;
      }
     
      var firstTimeExpPrefab = ResourceManager.sharedManager.LoadPrefab("PandaFirstTimeExperienceScreenTrail", lobbyStageSettings.lobbyTag);
      var firstTimeExp = Instantiate(firstTimeExpPrefab) as GameObject;
      firstTimeExp.gameObject.transform.parent = transform;
      // Read before the callback is built, so play opens the node the marker was on when the
      // screen appeared, even if the marker moves later.
      var firstNode = playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode;
      firstTimeExp.GetComponent<PandaTrailFirstTimeExperienceScreen>().onPlayClick = () =>
      {
        this.onNodeClick(middleChapterObject.GetComponent<PandaTrailChapter>(), firstNode);
        Destroy(firstTimeExp);
        playerTrailData.setFirstTimeExpTrailSeen(lobbyStageSettings.lobbyTag);
      };
    }

    /// <summary>
    /// Leaves the trail for the configured first stage. It goes through the loading manager when a
    /// stage loader is enabled and through AppEnvironment otherwise.
    /// </summary>
    private void onHomePress()
    {
      var stage = GameConfig.data.FIRST_STAGE;
      if (GameConfig.data.HAS_STAGE_LOADER)
      {
        LoadingManager.instance.LoadStage(GameConfig.data.FIRST_STAGE, stage, StageOpenTriggerType.OpenedFromAnotherStage);
      }
      else
      {
        // this is added since this is the only way it works with the stage manager at this point.
        AppEnvironment.instance.ReplaceStage(stage, StageOpenTriggerType.OpenedFromAnotherStage);
      }
    }

    /// <summary>
    /// Copies the player's saved scores into the trail definition's challenge data packs. COLLECT
    /// challenges at or past their first target are marked collected, which is the flag
    /// checkRequirementsMetForNode tests for that type.
    /// </summary>
    private void loadTrailChallenges()
    {
      foreach (var challenge in trailData.challenges)
      {
        PandaChallengeDataPack playerChallengeData = player.trailData.getTrailChallengeData(challenge.id , lobbyStageSettings.lobbyTag);

        challenge.dataPack.accumulated = playerChallengeData.accumulated;
        if (challenge.dataPack.challengeType.Equals(ePandaTrailChallengeType.COLLECT) && challenge.dataPack.accumulated >= challenge.rewardPerTarget[0].target)
        {
          challenge.dataPack.wasCollected = true;
        }
      }
    }

    /// <summary>
    /// Records the milestones reached in the stage just played. When the first milestone was
    /// reached, it also looks for the stage this completion unlocks: one whose requirement list
    /// contains the completed challenge and whose requirements are now met. If several stages
    /// match, the last one scanned wins.
    /// </summary>
    public void resolveStageData(IStageData stageData)
    {
      if (stageData.getStageDataType() == eStageDataType.CHALLENGE_RESPONSE)
      {
        ChallengeStageResponse stageResponse = (ChallengeStageResponse)stageData;

        didObtainFirstStarLastStage = stageResponse.didCompleteFirstMilestone;
        didObtainSecondStarLastStage = stageResponse.didCompleteSecondMilestone;
        didObtainThirdStarLastStage = stageResponse.didCompleteThirdMilestone;

        string challengeID = stageResponse.challengeID;

        if (stageResponse.didCompleteFirstMilestone)
        {
          foreach (var chapter in trailData.chapters)
          {
            foreach (var trailStage in chapter.chapterStages)
            {
              for (int i = 0; i < trailStage.challengeRequirementID.Length; i++)
              {
                // Requirement IDs are numeric, so the prefix is added before comparing with the
                // response's string challenge ID.
                if ((CHALLENGE_PREFIX + trailStage.challengeRequirementID[i]).Equals(challengeID) && checkRequirementsMetForNode(trailStage.challengeRequirementID))
                {
                  newlyUnlockedStage = trailStage;
                  newlyUnlockedStageChapterID = chapter.chapterID;
                  wasThereANewStageUnlock = true;
                }
              }
            }
          }
        }
      }
    }

    /*
     *  Entry point for chapters generation, decides which of them to load initially 
     */
    public void setTrailChapters()
    {
      // Reads and clears the machine flag in one step, so the persisted last played position is
      // used only on the first build after returning from a machine.
      wasPreviousStageMachine = _persistentData.previousStageIsMachine;
      _persistentData.previousStageIsMachine = false;

      // Despite the name, this is a chapter ID. Chapter IDs serve directly as positions in
      // trailData.chapters throughout this class, so IDs must match array order.
      var lastPlayedChapterIndex = getLastPlayedChapterIndex();
    
      int[] chaptersToLoad;
      // Picks the window. ID 0 loads chapters 0 and 1, the last chapter loads itself and the one
      // below, and any other ID loads its neighbours; for example, 4 loads 3, 4 and 5.
      if (lastPlayedChapterIndex == 0)
      {
        chaptersToLoad = new[] { lastPlayedChapterIndex, lastPlayedChapterIndex + 1 };
      }
      else if (lastPlayedChapterIndex == trailData.chapters.Length - 1)
      {
        chaptersToLoad = new[] { lastPlayedChapterIndex - 1, lastPlayedChapterIndex };
      }
      else
      {
        chaptersToLoad = new[] { lastPlayedChapterIndex - 1, lastPlayedChapterIndex, lastPlayedChapterIndex + 1 };
      }
        
      loadChapters(chaptersToLoad);

      // Must come after loadChapters, because the tint and the scroll below act on the loaded
      // chapter objects.
      var lastPlayedNodeIndex = getLastPlayedNodeIndex(lastPlayedChapterIndex);
      // After a machine, the node just played is tinted.
      if (wasPreviousStageMachine)
      {     
        changeLastPlayedNodeColor(lastPlayedNodeIndex, lastPlayedChapterIndex);
      }

      // Scrolls first. On the unlock path the marker is then parked on the node before the new
      // one, and the jump waits for onLoadingAnimationCompleteRoutine.
      scrollComponent.adjustViewAccordingToLastPlayedNode(lastPlayedNodeIndex);

      if (wasThereANewStageUnlock)
      {
        tryRunStagesTransitionAnimation(newlyUnlockedStage, newlyUnlockedStageChapterID);
      }
      else
      {
        positionMarkerAtHighestNode();
      }

      // Runs last because it reads the marker's current node.
      runFirstTimeExperienceIfNeeded();
    }

    /// <summary>
    /// When the player is logged in to the social service, asks the server for friends' progress on
    /// this trail. Each friend with an image is stored and placed once the image loads. A missing
    /// or false success field drops the whole response.
    /// </summary>
    private void tryToFetchFriendsForTrail()
    {
      if (FacebookManager.instance.isLoggedIn())
      {
        ServerRequest req = Reporter.getStandardServerRequest(this.player);
        req.addField("action", "GET_FRIENDS_FOR_TRAIL");
        req.addField("accessToken", FacebookManager.instance.getAccessToken());
        req.addField("trail_id", lobbyStageSettings.lobbyTag);

        req.sendRequest("trailplayerinformation.php", (www) => {
          LogManager.sharedManager.Log("trailplayerinformation:"+www.text);
          var jsonObj = new JSONObject(www.text);
          bool success = false;
          if (jsonObj.hasFieldOfType("success", JSONObject.Type.BOOL))
          {
            success = jsonObj.GetField("success").b;
          }
          if (!success)
          {
            return;
          }

          if (jsonObj.hasFieldOfType("friends", JSONObject.Type.ARRAY))
          {
            var friendsJson = jsonObj.GetField("friends");
            var senderIDCounter = 0;
            // Friends without an image field are never added, and getSpriteFromLink silently drops
            // friends whose image fails to load.
            foreach (var friend in friendsJson.list)
            {
              string image = null;
              string name = null;
              string highestChallenge = null;
              if (friend.hasFieldOfType("name", JSONObject.Type.STRING))
              {
                name = friend.GetField("name").str;
              }
              if (friend.hasFieldOfType("highestChallenge", JSONObject.Type.STRING))
              {
                highestChallenge = friend.GetField("highestChallenge").str;
              }
              if (friend.hasFieldOfType("image", JSONObject.Type.STRING))
              {
                image = friend.GetField("image").str;
                // This callback can fire after later loop iterations have started other loads, so
                // trailFriendsList may end up in image-load order rather than response order.
                getSpriteFromLink(image, senderIDCounter, delegate(Texture texture) {
                  var trailFriend = new TrailFriend(texture, name, highestChallenge);
                  trailFriendsList.Add(trailFriend);
                  positionFriendInTrail(trailFriend);
                });
              }
              senderIDCounter++;
            }
          }
        });
      }
    }

    /// <summary>
    /// Passes the counter as the cache request's sender object and calls onComplete only for a
    /// non-null texture.
    /// </summary>
    private void getSpriteFromLink(string image, int senderIDCounter, Action<Texture> onComplete)
    {
      CachingManager.instance.LoadImageFromCacheOrWeb(image, (object)senderIDCounter, delegate(Texture2D texture, object sender) {
        if (texture != null && onComplete != null)
        {
          onComplete(texture);
        }
      });
    }

    /// <summary>
    /// Attaches a friend marker to the node of the friend's highest challenge, but only if that
    /// chapter is loaded. A treasure chest node passes the friend to the node before it, and a node
    /// already holding three friends takes no more. The marker is parented to the chapter and
    /// shifted by (60, -25, 0) from its local position.
    /// </summary>
    private void positionFriendInTrail(TrailFriend friend)
    {
      var friendChallenger = trailData.getStageByID(friend.highestChallenge);
      if (friendChallenger.HasValue)
      {
        var stage = friendChallenger.Value;
        var chapterID = this.trailData.getChapterForStage(stage).chapterID;
        var chapterToAttachmentTo = getChapterObjectByID(chapterID);

        if (chapterToAttachmentTo != null)
        {
          foreach (var node in chapterToAttachmentTo.GetComponent<PandaTrailChapter>().chapterNodes)
          {
            PandaTrailNode nodeToAddFriendTo = node;
            if (node.getNodeID() == stage.nodeID)
            {
              if (node.getNodeType().Equals(ePandaTrailNodeType.TREASURE_CHEST))
              {
                // The friend stands on the regular node before the chest, and the three-friend
                // limit is counted on that node.
                nodeToAddFriendTo = getPreviousNode(node.getNodeID(), node.getChapterID());
              }

              // At three friends the node scan ends and this friend is not shown.
              if (nodeToAddFriendTo.friendsOnNode.Count == 3)
              {
                break;
              }
              
              var friendPreview = Instantiate(friendMarkerPrefab);
              var trailFriendScript = friendPreview.GetComponent<PandaTrailFriendMarkerScript>();
              trailFriendScript.setName(friend.name);
              trailFriendScript.setPicture(friend.image);
              trailFriendScript.setPandaNodeForFriend(nodeToAddFriendTo);
              nodeToAddFriendTo.setFriendOnNode(friendPreview);

              friendPreview.transform.parent = chapterToAttachmentTo.transform;
              friendPreview.transform.localPosition = friendPreview.transform.localPosition + new Vector3(60, -25, 0);
            }
          }
        }
      }
    }

    /// <summary>
    /// Tints the node with the given ID in the given chapter. Nothing happens if that chapter is
    /// not loaded.
    /// </summary>
    private void changeLastPlayedNodeColor(int lastPlayedNodeIndex, int lastPlayedChapterIndex)
    {
      var lastPlayedChapter = getChapterObjectByID(lastPlayedChapterIndex);

      if (lastPlayedChapter != null)
      {
        foreach (var node in lastPlayedChapter.GetComponent<PandaTrailChapter>().chapterNodes)
        {
          if (node.getNodeID() == lastPlayedNodeIndex)
          {
            node.changeColorToIndicateLastPlayed();
          }
        }
      }
    }

    /// <summary>
    /// Instantiates the chapters listed in chaptersToLoad, subscribes to their node clicks and
    /// stacks them around ActiveChaptersObject. Three entries fill all slots. A two-entry array
    /// starting at 0 puts chapter 0 in the middle with the other above it. Any other two-entry
    /// array puts its second entry in the middle with the first below it.
    /// </summary>
    private void loadChapters(int[] chaptersToLoad)
    {
      if (chaptersToLoad.Length == 3)
      {
        //Load middle chapter and position it in the general trail chapters root gameobject
        middleChapterObject = Instantiate(trailData.chapters[chaptersToLoad[1]].chapterPrefab) as GameObject;
        var pandaChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(pandaChapter.chapterNodes, pandaChapter.getChapterID());
        pandaChapter.onChapterNodeClick += onNodeClick;
        middleChapterObject.transform.position = ActiveChaptersObject.transform.position;
        middleChapterObject.transform.parent = ActiveChaptersObject.transform;

        //Load previous game object and position it accordingly to the middle chapter 
        previousChapterObject = Instantiate(trailData.chapters[chaptersToLoad[0]].chapterPrefab) as GameObject;
        var previousPandaChapter = previousChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(previousPandaChapter.chapterNodes, previousPandaChapter.getChapterID());
        previousPandaChapter.onChapterNodeClick += onNodeClick;
        previousChapterObject.transform.position = ActiveChaptersObject.transform.position;
        // Abs turns the gap into a distance and the subtraction below moves the chapter down. For
        // example, an upper point at 40 and a lower point at -60 give 100, so the previous chapter
        // moves 100 units down.
        var middleChapterAttachmentHeight = Mathf.Abs(previousPandaChapter.getUpperAttachmentPointYValue() - pandaChapter.getLowerAttachmentPointYValue());
        previousChapterObject.transform.position -= new Vector3(0, middleChapterAttachmentHeight, 0);
        previousChapterObject.transform.parent = ActiveChaptersObject.transform;

        //Load next game object and position it accordingly to the middle chapter
        nextChapterObject = Instantiate(trailData.chapters[chaptersToLoad[2]].chapterPrefab) as GameObject;
        var nextPandaChapter = nextChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(nextPandaChapter.chapterNodes, nextPandaChapter.getChapterID());
        nextPandaChapter.onChapterNodeClick += onNodeClick;
        nextChapterObject.transform.position = ActiveChaptersObject.transform.position;
        middleChapterAttachmentHeight = Mathf.Abs(nextPandaChapter.getLowerAttachmentPointYValue() - pandaChapter.getUpperAttachmentPointYValue());
        nextChapterObject.transform.position += new Vector3(0, middleChapterAttachmentHeight, 0);
        nextChapterObject.transform.parent = ActiveChaptersObject.transform;
      }
      else if (chaptersToLoad[0] == 0)
      {
        //Load middle chapter and position it in the general trail chapters root gameobject
        middleChapterObject = Instantiate(trailData.chapters[chaptersToLoad[0]].chapterPrefab) as GameObject;
        var pandaChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(pandaChapter.chapterNodes, pandaChapter.getChapterID());
        pandaChapter.onChapterNodeClick += onNodeClick;
        middleChapterObject.transform.position = ActiveChaptersObject.transform.position;
        middleChapterObject.transform.parent = ActiveChaptersObject.transform;

        // No chapter below chapter 0, so later code checks previousChapterObject for null.
        previousChapterObject = null;

        //Load next game object and position it accordingly to the middle chapter
        nextChapterObject = Instantiate(trailData.chapters[chaptersToLoad[1]].chapterPrefab) as GameObject;
        var nextPandaChapter = nextChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(nextPandaChapter.chapterNodes, nextPandaChapter.getChapterID());
        nextPandaChapter.onChapterNodeClick += onNodeClick;
        nextChapterObject.transform.position = ActiveChaptersObject.transform.position;
        var middleChapterAttachmentHeight = Mathf.Abs(nextPandaChapter.getLowerAttachmentPointYValue() - pandaChapter.getUpperAttachmentPointYValue());
        nextChapterObject.transform.position += new Vector3(0, middleChapterAttachmentHeight, 0);
        nextChapterObject.transform.parent = ActiveChaptersObject.transform; 
      }
       else
      {
        //Load middle chapter and position it in the general trail chapters root gameobject
        middleChapterObject = Instantiate(trailData.chapters[chaptersToLoad[1]].chapterPrefab) as GameObject;
        var pandaChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(pandaChapter.chapterNodes, pandaChapter.getChapterID());
        pandaChapter.onChapterNodeClick += onNodeClick;
        middleChapterObject.transform.position = ActiveChaptersObject.transform.position;
        middleChapterObject.transform.parent = ActiveChaptersObject.transform;

        //Load previous game object and position it accordingly to the middle chapter 
        previousChapterObject = Instantiate(trailData.chapters[chaptersToLoad[0]].chapterPrefab) as GameObject;
        var previousPandaChapter = previousChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(previousPandaChapter.chapterNodes, previousPandaChapter.getChapterID());
        previousPandaChapter.onChapterNodeClick += onNodeClick;
        previousChapterObject.transform.position = ActiveChaptersObject.transform.position;
        var middleChapterAttachmentHeight = Mathf.Abs(previousPandaChapter.getUpperAttachmentPointYValue() - pandaChapter.getLowerAttachmentPointYValue());
        previousChapterObject.transform.position -= new Vector3(0, middleChapterAttachmentHeight, 0);
        previousChapterObject.transform.parent = ActiveChaptersObject.transform;

        // No chapter above the last one, so later code checks nextChapterObject for null.
        nextChapterObject = null;
      }
      adjustZOrderForChapters();
    }

    /// <summary>
    /// Gives the loaded chapters fixed z values, -0.02 for previous, -0.01 for middle and 0 for
    /// next, whatever their earlier z was. It runs after each load or shift of the window.
    /// </summary>
    private void adjustZOrderForChapters()
    {
        middleChapterObject.transform.position = new Vector3(middleChapterObject.transform.position.x,
            middleChapterObject.transform.position.y,
            -0.01f);

        if (previousChapterObject != null)
        {
          previousChapterObject.transform.position = new Vector3(previousChapterObject.transform.position.x,
            previousChapterObject.transform.position.y,
            -0.02f);
        }

        if (nextChapterObject != null)
        {
          nextChapterObject.transform.position = new Vector3(nextChapterObject.transform.position.x,
            nextChapterObject.transform.position.y,
            0.0f);
        }
    }

    /// <summary>
    /// Returns a chapter ID: the persisted last played chapter right after a machine, otherwise the
    /// highest chapter with an unlocked node.
    /// </summary>
    private int getLastPlayedChapterIndex()
    {
      if (!wasPreviousStageMachine)
      {
        return getHighestAvailableChapter();
      }
      else
      {
        return _persistentData.lastPlayedChapterID;
      }       
    }

    /// <summary>
    /// Returns the ID of the last chapter, in array order, that has at least one unlocked stage, or
    /// 0 if none has. The inner break ends the scan of one chapter, but the outer loop continues,
    /// so a later chapter overrides an earlier one. getNodeUnlockState can store new unlocks as a
    /// side effect.
    /// </summary>
    private int getHighestAvailableChapter()
    {
      var lastPlayedIndex = 0;
      for (int i = 0; i < trailData.chapters.Length; i++)
      {
        foreach (var node in trailData.chapters[i].chapterStages)
        {
          var checkNodeState = getNodeUnlockState(node.nodeID, trailData.chapters[i].chapterID);
          if (checkNodeState)
          {
            lastPlayedIndex = trailData.chapters[i].chapterID;
            break;
          }
        }
      }
      return lastPlayedIndex;
    }

    /// <summary>
    /// Looks up the chapter data by ID and returns its highest unlocked node. After a machine it
    /// returns the persisted last played node instead and ignores the lookup.
    /// </summary>
    private int getLastPlayedNodeIndex(int lastPlayedChapterID)
    {
      PandaTrailChapterData lastPlayedChapter = null;
      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == lastPlayedChapterID)
        {
          lastPlayedChapter = chapter;
        }
      }

      if (!wasPreviousStageMachine)
      {        
        return getHighestAvailableNode(lastPlayedChapter, lastPlayedChapterID);
      }
      else
      {
        return _persistentData.lastPlayedNodeID;
      }
    }

    /// <summary>
    /// Returns the node ID of the last unlocked stage in the chapter's stage order. It returns 0
    /// when the chapter is null or nothing is unlocked, so 0 also stands for "nothing found".
    /// </summary>
    private int getHighestAvailableNode(PandaTrailChapterData highestAvailableChapterData, int highestChapterAvailableID)
    {
      var lastPlayedIndex = 0;

      if (highestAvailableChapterData != null)
      {
        foreach (var node in highestAvailableChapterData.chapterStages)
        {
          var checkNodeState = getNodeUnlockState(node.nodeID, highestChapterAvailableID);
          if (checkNodeState)
          {
            lastPlayedIndex = node.nodeID;
          }
        }
      }

      return lastPlayedIndex;
    }

    /// <summary>
    /// Chapter 0 counts as the bottom of the trail.
    /// </summary>
    public bool checkIfFirstChapter(GameObject chapterObject)
    {
      if (chapterObject.GetComponent<PandaTrailChapter>().getChapterID() == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Compares against the serialized lastChapterID, not the length of trailData.chapters.
    /// </summary>
    public bool checkIfLastChapter(GameObject chapterObject)
    {
      if (chapterObject.GetComponent<PandaTrailChapter>().getChapterID() == this.lastChapterID)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Shifts the window down one chapter. Next is destroyed, middle becomes next and previous
    /// becomes middle; a new previous chapter is loaded below unless the new middle is chapter 0.
    /// previousChapterObject must be non-null on entry. The new chapter's nodes are updated as a
    /// scroll update, so a newly unlocked stage shows unlocked at once, and stored friends are
    /// placed on it afterwards.
    /// </summary>
    public void generateChapterUnder()
    {
      GameObject temp = null;

      if (nextChapterObject != null)
      {
        nextChapterObject.GetComponent<PandaTrailChapter>().onChapterNodeClick -= onNodeClick;
        Destroy(nextChapterObject);
      }

      GameObject tempMiddleChapter;

      // If the chapter moving into the middle is chapter 0, nothing is loaded below it.
      if(previousChapterObject.GetComponent<PandaTrailChapter>().getChapterID() == 0)
      {
        tempMiddleChapter = middleChapterObject;
        middleChapterObject = previousChapterObject;
        nextChapterObject = tempMiddleChapter;
        previousChapterObject = null;
      }
      else
      {
        tempMiddleChapter = middleChapterObject;
        middleChapterObject = previousChapterObject;
        nextChapterObject = tempMiddleChapter;

        var middleChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        var previousChapterIndex = middleChapter.getChapterID() - 1;

        previousChapterObject = Instantiate(trailData.chapters[previousChapterIndex].chapterPrefab) as GameObject;
        temp = previousChapterObject;
        var previousPandaChapter = previousChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(previousPandaChapter.chapterNodes, previousPandaChapter.getChapterID(), true);
        previousPandaChapter.onChapterNodeClick += onNodeClick;
        previousChapterObject.transform.position = ActiveChaptersObject.transform.position;
        // Unlike loadChapters, this gap is signed: middle's lower point minus the new chapter's
        // upper point, added to the position.
        var middleChapterAttachmentHeight = middleChapter.getLowerAttachmentPointYValue() - previousPandaChapter.getUpperAttachmentPointYValue();
        previousChapterObject.transform.position += new Vector3(0, middleChapterAttachmentHeight, 0);
        previousChapterObject.transform.parent = ActiveChaptersObject.transform;
      }

      adjustZOrderForChapters();
      // Places the marker again, or hides it if the highest unlocked chapter has left the window.
      positionMarkerAtHighestNode();

      if (temp != null)
      {
        tryToAddFriendsForChapter(temp);
      }
    }

    /// <summary>
    /// Shifts the window up one chapter. Previous is destroyed, middle becomes previous and next
    /// becomes middle; a new next chapter is loaded above unless the new middle equals
    /// lastChapterID. nextChapterObject must be non-null on entry.
    /// </summary>
    public void generateChapterAbove()
    {
      GameObject temp = null;

      if (previousChapterObject != null)
      {
        previousChapterObject.GetComponent<PandaTrailChapter>().onChapterNodeClick -= onNodeClick;
        Destroy(previousChapterObject);
      }

      GameObject tempMiddleChapter;

      // Reaching lastChapterID leaves the slot above empty.
      if (nextChapterObject.GetComponent<PandaTrailChapter>().getChapterID() == lastChapterID)
      {
        tempMiddleChapter = middleChapterObject;
        middleChapterObject = nextChapterObject;
        previousChapterObject = tempMiddleChapter;
        nextChapterObject = null;
      }
      else
      {
        tempMiddleChapter = middleChapterObject;
        middleChapterObject = nextChapterObject;
        previousChapterObject = tempMiddleChapter;

        var middleChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        var nextChapterIndex = middleChapter.getChapterID() + 1;

        nextChapterObject = Instantiate(trailData.chapters[nextChapterIndex].chapterPrefab) as GameObject;
        temp = nextChapterObject;
        var nextPandaChapter = nextChapterObject.GetComponent<PandaTrailChapter>();
        updateChapterNodesStates(nextPandaChapter.chapterNodes, nextPandaChapter.getChapterID(), true);
        nextPandaChapter.onChapterNodeClick += onNodeClick;
        nextChapterObject.transform.position = ActiveChaptersObject.transform.position;
        // Signed gap, middle's upper point minus the new chapter's lower point, added so the new
        // chapter sits above.
        var middleChapterAttachmentHeight = middleChapter.getUpperAttachmentPointYValue() - nextPandaChapter.getLowerAttachmentPointYValue();
        nextChapterObject.transform.position += new Vector3(0, middleChapterAttachmentHeight, 0);
        nextChapterObject.transform.parent = ActiveChaptersObject.transform;
      }

      adjustZOrderForChapters();
      positionMarkerAtHighestNode();

      if (temp != null)
      {
        tryToAddFriendsForChapter(temp);
      }
    }

    /// <summary>
    /// Places stored friends whose highest stage lies in the chapter just created; friends in other
    /// chapters are left as they are.
    /// </summary>
    private void tryToAddFriendsForChapter(GameObject newCreatedChapter)
    {
      foreach (var trailFriend in trailFriendsList)
      {
        var stageInTrail = trailData.getStageByID(trailFriend.highestChallenge);
        if (stageInTrail.HasValue)
        {
          var stage = stageInTrail.Value;
          var chapterToAttachmentTo = getChapterObjectByID(trailData.getChapterForStage(stage).chapterID);
          if (chapterToAttachmentTo != null && chapterToAttachmentTo == newCreatedChapter)
          {
            positionFriendInTrail(trailFriend);
          }
        }
      }
    }

    /// <summary>
    /// Plans the unlock animation only when the newly unlocked stage is exactly the current highest
    /// unlocked node; otherwise it falls back to plain marker placement. The marker is parked on
    /// the node before it and the target's text is hidden, ready for stageUnlockRoutine.
    /// </summary>
    private void tryRunStagesTransitionAnimation(PandaStageInChapterData newlyUnlockedStage, int newlyUnlockedStageChapterID)
    {
      var highestAvailableNodeIndex = -1;
      var highestAvailableChapter = getHighestAvailableChapter();
      //find node after newly unlocked stage
      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == highestAvailableChapter)
        {
          highestAvailableNodeIndex = getHighestAvailableNode(chapter, highestAvailableChapter);
        }
      }
      if (highestAvailableNodeIndex != newlyUnlockedStage.nodeID || highestAvailableChapter != newlyUnlockedStageChapterID)
      {
        positionMarkerAtHighestNode();
        return;
      }

      // Both ends must be in loaded chapters. If either is missing, the marker is not moved here,
      // and runMarkerRepositionAnimation later just re-enables input.
      animationStartingNode = getPreviousNode(highestAvailableNodeIndex, highestAvailableChapter);
      animationEndingNode = getAnimationEndNode(highestAvailableNodeIndex, highestAvailableChapter);

      if (animationStartingNode != null && animationEndingNode != null)
      {
        playerMarker.transform.position = animationStartingNode.gameObject.transform.position + markerBufferVector;
        animationEndingNode.disableText();
      }

      // Set even when an end node is missing; runMarkerRepositionAnimation checks the nodes again.
      shouldRunStageOpeningSequence = true;
    }

    /*
     *  Called from scroll component after loading animations for panda chapters are complete
     */
    public void onLoadingaAnimationComplete()
    {
      // Unloads unused assets, then runs the star and unlock sequence as a coroutine on this
      // component.
      Resources.UnloadUnusedAssets();
      StartCoroutine(onLoadingAnimationCompleteRoutine());
    }

    /// <summary>
    /// Plays the star animation for each milestone reached in the last stage on the persisted last
    /// played node, one after another with input blocked. It then starts the marker jump or
    /// re-enables input. When the jump runs, input stays blocked, because stageUnlockRoutine
    /// re-enables it at its end.
    /// </summary>
    private IEnumerator onLoadingAnimationCompleteRoutine()
    {
      var lastPlayedNode = getNodeFromNodeAndChapterIDs(_persistentData.lastPlayedNodeID, _persistentData.lastPlayedChapterID);

      if (lastPlayedNode != null)
      {
        if (didObtainFirstStarLastStage)
        {
          ScreenManager.sharedManager().blockInput();
          yield return StartCoroutine(lastPlayedNode.runstarsAnimation(0));
        }

        if (didObtainSecondStarLastStage)
        {
          ScreenManager.sharedManager().blockInput();
          yield return StartCoroutine(lastPlayedNode.runstarsAnimation(1));
        }

        if (didObtainThirdStarLastStage)
        {
          ScreenManager.sharedManager().blockInput();
          yield return StartCoroutine(lastPlayedNode.runstarsAnimation(2));
        }
      }
      if (shouldRunStageOpeningSequence)
      {
        runMarkerRepositionAnimation();
      }
      else
      {
        ScreenManager.sharedManager().enableInput();
      }
    }
   
    private void runMarkerRepositionAnimation()
    {
      if (animationStartingNode != null && animationEndingNode != null)
      {
        ScreenManager.sharedManager().blockInput();
        StartCoroutine(stageUnlockRoutine());
      }
      else
      {
        ScreenManager.sharedManager().enableInput();
      }
    }

    /// <summary>
    /// Scrolls to a node with input blocked for the length of the scroll.
    /// </summary>
    private IEnumerator runFocusOnNodeRoutine(PandaTrailNode trailNodeToFocusOn)
    {
      ScreenManager.sharedManager().blockInput();
      yield return StartCoroutine(
          scrollComponent.focusOnNodePositionRoutine(trailNodeToFocusOn.transform.position, trailNodeToFocusOn.getChapterID()));
      ScreenManager.sharedManager().enableInput();
    }

    /// <summary>
    /// Scrolls to the ending node, optionally plays the unlock explosion, then moves the marker
    /// from the starting node to the ending node along a three-point spline with a squash before
    /// and after. With shouldOnlyRunCursor true, the explosion, text fade, unlock and auto-open are
    /// skipped and only the marker moves.
    /// </summary>
    private IEnumerator stageUnlockRoutine(bool shouldOnlyRunCursor = false)
    {
      isAnimationRunning = true;
      yield return StartCoroutine(
          scrollComponent.focusOnNodePositionRoutine(animationEndingNode.transform.position, animationEndingNode.getChapterID()));

      if (!shouldOnlyRunCursor)
      {
        var endingNodeType = getPandaTrailNodeType(animationEndingNode);
        if (endingNodeType.Equals(ePandaTrailNodeType.REGULAR))
        {
          animationEndingNode.runExplosionAnimation();
          SoundManager.sharedManager().playEffect(this.stageExplosionSound);
        }

        // Gives the explosion time to play before the level text fades in; treasure chests wait
        // too but show no explosion.
        yield return new WaitForSeconds(1.2f);
      
        if (endingNodeType.Equals(ePandaTrailNodeType.REGULAR))
        {
          animationEndingNode.fadeLevelTextIn();
        }
      }


      var startingPosition = animationStartingNode.gameObject.transform.position + markerBufferVector;
      var endingPosition = animationEndingNode.gameObject.transform.position + markerBufferVector;

      // The control point sits midway in x between the two ends and 100 units above the higher
      // one. For example, start (100, 200) and end (300, 500) give (200, 600, -1).
      var controlPointX = 0f;
      if(startingPosition.x >  endingPosition.x)
      {
        controlPointX = startingPosition.x - (startingPosition.x - endingPosition.x) / 2f;
      }
      else
      {
        controlPointX = endingPosition.x - (endingPosition.x - startingPosition.x) / 2f;
      }
      
      var controlPointY = 0f;
      if (startingPosition.y > endingPosition.y)
      {
        controlPointY = startingPosition.y + markerJumpAnimationHeightAddition;
      }
      else
      {
        controlPointY = endingPosition.y + markerJumpAnimationHeightAddition;
      }
      var controlPoint = new Vector3(controlPointX, controlPointY, -1f);

      var spline = new GoSpline(new List<Vector3>(){startingPosition, controlPoint, endingPosition});

      var scaleDownBeforeSpline = playerMarker.transform.scaleTo(0.2f, new Vector3(1.0f, 0.95f, 1.0f));
      var scaleUpBeforeSpline = playerMarker.transform.scaleTo(0.2f, new Vector3(1.0f, 1.05f, 1.0f));

      var scaleDownAfterSpline = playerMarker.transform.scaleTo(0.2f, new Vector3(1.0f, 0.95f, 1.0f));
      var scaleUpAfterSpline = playerMarker.transform.scaleTo(0.2f, Vector3.one);

      // The chain lasts 0.2 + 0.2 + 0.75 + 0.2 + 0.2 = 1.55 seconds, so the 1.8 second wait below
      // covers it.
      var splineTween = playerMarker.transform.FollowPath(0.75f, spline);

      var tweenChain = new GoTweenChain();
      tweenChain.append(scaleDownBeforeSpline)
        .append(scaleUpBeforeSpline)
        .append(splineTween)
        .append(scaleDownAfterSpline)
        .append(scaleUpAfterSpline);
      tweenChain.play();

      yield return new WaitForSeconds(1.8f);

      // A regular node that has just unlocked opens its challenge screen through the node's own
      // click callback.
      if (!shouldOnlyRunCursor)
      {
        animationEndingNode.unlockNodeOnTrail();
        if (animationEndingNode.getNodeType().Equals(ePandaTrailNodeType.REGULAR))
        {
          if (animationEndingNode.onNodeClick != null)
          {
            animationEndingNode.onNodeClick(animationEndingNode);
          }
        }
      }
      // The marker's node is updated after the jump, so the intro screen and later placements read
      // the new position.
      playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode = animationEndingNode;
      if (!playerMarker.GetComponent<PandaTrailMarkerScript>().isHovering)
      {
        playerMarker.GetComponent<PandaTrailMarkerScript>().startHoverAnimation();
      }
      ScreenManager.sharedManager().enableInput();

      isAnimationRunning = false;
    }

    /// <summary>
    /// Returns null when the chapter is not loaded or has no node with that ID.
    /// </summary>
    private PandaTrailNode getNodeFromNodeAndChapterIDs(int nodeID, int chapterID)
    {
      var chapter = getChapterObjectByID(chapterID);
      PandaTrailChapter pandaChapter = null;

      if (chapter != null)
      {
        pandaChapter = chapter.GetComponent<PandaTrailChapter>();
      }
     

      if (pandaChapter != null)
      {
        foreach (var pandaNode in pandaChapter.chapterNodes)
        {
          if (pandaNode.getNodeID() == nodeID)
          {
            return pandaNode;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Falls back to REGULAR when the node is not found in trailData.
    /// </summary>
    private ePandaTrailNodeType getPandaTrailNodeType(PandaTrailNode node)
    {
      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == node.getChapterID())
        {
          foreach (var stage in chapter.chapterStages)
          {
            if (stage.nodeID == node.getNodeID())
            {
              return stage.nodeType;
            }
          }
        }
      }
      return ePandaTrailNodeType.REGULAR;
    }

    /// <summary>
    /// For node 0, the previous node is the highest-ID node of the chapter below, if that chapter
    /// is loaded; node 0 of chapter 0 has none. Otherwise it is the node with ID minus one in the
    /// same chapter. Returns null when the needed chapter is not loaded or no such node exists.
    /// </summary>
    private PandaTrailNode getPreviousNode(int targetNodeID, int targetChapterID)
    {
      PandaTrailNode previousNode = null;
      if (targetNodeID == 0)
      {
        if (targetChapterID == 0)
        {
          return null;
        }

        var targetChapterIndex = targetChapterID - 1;
        var targetChapterObject = getChapterObjectByID(targetChapterIndex);

        if (targetChapterObject != null)
        {
          var targetPandaChapter = targetChapterObject.GetComponent<PandaTrailChapter>();

          foreach (var node in targetPandaChapter.chapterNodes)
          {
            if(previousNode == null)
            {
              previousNode = node;
            }
            else if(previousNode.getNodeID() < node.getNodeID())
            {
              previousNode = node;
            }
          }
        }
      }
      else
      {
        var targetChapterObject = getChapterObjectByID(targetChapterID);
        if (targetChapterObject != null)
        {
          var targetPandaChapter = targetChapterObject.GetComponent<PandaTrailChapter>();

          foreach (var node in targetPandaChapter.chapterNodes)
          {
            if (node.getNodeID() == targetNodeID - 1)
            {
              previousNode = node;
            }
          }
        }
      }

      return previousNode;
    }

    private PandaTrailNode getAnimationEndNode(int targetNodeID, int targetChapterID)
    {
      var targetChapterObject = getChapterObjectByID(targetChapterID);

      if (targetChapterObject != null)
      {
        var targetPandaChapter = targetChapterObject.GetComponent<PandaTrailChapter>();

        foreach (var node in targetPandaChapter.chapterNodes)
        {
          if (node.getNodeID() == targetNodeID)
          {
            return node;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Places the marker on the highest unlocked node, or on the node before it when that node is
    /// an already collected treasure chest, and starts its hover. When the highest unlocked chapter
    /// is not in the loaded window, the marker is hidden instead.
    /// </summary>
    private void positionMarkerAtHighestNode()
    {
      if (isAnimationRunning)
      {
        return;
      }
      var highestAvailableNodeIndex = -1;
      var highestAvailableChapter = getHighestAvailableChapter();

      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == highestAvailableChapter)
        {
          highestAvailableNodeIndex = getHighestAvailableNode(chapter, highestAvailableChapter);
        }
      }

      var highestChapter = getChapterObjectByID(highestAvailableChapter);   

      if (highestChapter != null)
      {
        foreach (var node in highestChapter.GetComponent<PandaTrailChapter>().chapterNodes)
        {
          if (node.getNodeID() == highestAvailableNodeIndex)
          {
            if (node.getNodeType().Equals(ePandaTrailNodeType.TREASURE_CHEST) && wasTreasureCollected(node, node.getChapterID()))
            {
              var previousNode = getPreviousNode(node.getNodeID(), node.getChapterID());

              playerMarker.transform.position = previousNode.transform.position + markerBufferVector;
              playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode = previousNode;
            }
            else
            {
              playerMarker.transform.position = node.gameObject.transform.position + markerBufferVector;
              playerMarker.GetComponent<PandaTrailMarkerScript>().currentMarkerNode = node;
            }

            playerMarker.SetActive(true);
            if (!playerMarker.GetComponent<PandaTrailMarkerScript>().isHovering)
            {
              playerMarker.GetComponent<PandaTrailMarkerScript>().startHoverAnimation();
            }
          }
        }
      }
      else //We've reached to the end of the trail
       {
        playerMarker.SetActive(false);
      }
    }

    /// <summary>
    /// Handles a node click by the stage's type in trailData; types other than REGULAR and
    /// TREASURE_CHEST do nothing.
    /// </summary>
    private void onNodeClick(PandaTrailChapter pandaChapter, PandaTrailNode pandaNode)
    {
      ePandaTrailNodeType selectedNodeType = getNodeTypeFromChapterAndNode(pandaChapter, pandaNode);

      // Regular node: opens a challenge screen for the stage's challenge. Nothing opens if the
      // stage has no matching challenge.
      if (selectedNodeType.Equals(ePandaTrailNodeType.REGULAR))
      {
        var challengeID = getNodeChallengeFromNodeID(pandaChapter.getChapterID(), pandaNode.getNodeID());
        var challengeData = getChallangeFromID(challengeID);

        if (challengeData != null)
        {
          var challengeScreenPrefab = ResourceManager.sharedManager.LoadPrefab("ChallengeNodeScreen", lobbyStageSettings.lobbyTag);
          var challengeScreenObject = Instantiate(challengeScreenPrefab) as GameObject;
          currentChallengeScreen = challengeScreenObject.GetComponent<PandaTrailMapChallengeScreen>();
          challengeScreenObject.transform.parent = transform;
          currentChallengeScreen.setupPlayerDetails(player.getLevel(), player.getBalance());
          challengeData.lobbyTag = lobbyStageSettings.lobbyTag;
            
          // Same tag that openMachine uses, so a screen opened while that machine downloads picks
          // up its progress.
          var prefabRequestTag = challengeData.machine + "trail";

          if (this.stageDownloadInfoDict.ContainsKey(prefabRequestTag))
          {
            currentChallengeScreen.setDownloadLayer(stageDownloadInfoDict[prefabRequestTag]);
          }

          // The callback handed to the screen first invokes onFBConnect, then calls onStageOpen
          // with the lobby tag.
          currentChallengeScreen.setupScreenFromChallengeDetails(challengeData, player, ()=> {
            if (this.onFBConnect != null)
            {
              this.onFBConnect();
            }
            if (this.onStageOpen != null)
            {
              onStageOpen(lobbyStageSettings.lobbyTag, this.player);
            }
          });

          currentChallengeScreen.onMainButtonClick = () => {
            // Saving the node before opening the machine is what lets setTrailChapters restore
            // this position on return.
            this._persistentData.lastPlayedChapterID = pandaChapter.getChapterID();
            this._persistentData.lastPlayedNodeID = pandaNode.getNodeID();
            openMachine(challengeData);
          };
          currentChallengeScreen.onScreenClose = () =>
          {
            currentChallengeScreen = null;
          };
          currentChallengeScreen.onNextChallengeClick = () =>
          {
            currentChallengeScreen = null;
            tryToScrollToNextChallenge();
          };
        }
      }
      else if (selectedNodeType.Equals(ePandaTrailNodeType.TREASURE_CHEST))
      {
        // Treasure chest: the node is disabled at once so it cannot be clicked twice while the win
        // screen plays.
        pandaNode.disableNode();
        var challengeID = getNodeChallengeFromNodeID(pandaChapter.getChapterID(), pandaNode.getNodeID());
        var treasureChestReward = calculateTreasureRewardForChapter(pandaChapter.getChapterID());

        // The chest's challenge is scored 1 and the reward added before the player presses
        // collect. The data pack is marked collected only in onCollect below.
        playerTrailData.setTrailChallengeAccumulatedScore(CHALLENGE_PREFIX + challengeID, lobbyStageSettings.lobbyTag, 1);
        
        player.addBalance(treasureChestReward);


        var treasureChestPrefab = ResourceManager.sharedManager.LoadPrefab("TreasureChestScreen", lobbyStageSettings.lobbyTag);
        var treasureChestObject = Instantiate(treasureChestPrefab) as GameObject;
        var pandaTrailChestScreen = treasureChestObject.GetComponent<PandaTrailTreasureChestScreen>();

        StartCoroutine(pandaTrailChestScreen.runTreasureWinSequence(treasureChestReward));
        pandaTrailChestScreen.onCollect = () =>
        {
          // onCollect marks the chest collected, refreshes the balance label and jumps the marker
          // off the chest.
          playerMarker.GetComponent<PandaTrailMarkerScript>().stopHoverAnimation();
          foreach (var challenge in trailData.challenges)
          {
            if (challenge.id.Equals(CHALLENGE_PREFIX + challengeID))
            {
              challenge.dataPack.wasCollected = true;
            }
          }

          lobbyGUI.setBalance(player.getBalance());
          animationEndingNode = null;
          animationStartingNode = null;

          // The marker jumps from the chest to the next node. When the loaded window has no next
          // node, it moves back to the node before the chest in cursor-only mode.
          animationEndingNode = getNextNodeFromNodeAndChapter(pandaNode, pandaChapter);
          animationStartingNode = pandaNode;

          // Input stays blocked until stageUnlockRoutine finishes.
          ScreenManager.sharedManager().blockInput();
          // This means it's the last node in the chapter
          if(animationEndingNode == null)
          {
            animationEndingNode = getPreviousNode(pandaNode.getNodeID(), pandaNode.getChapterID());
            StartCoroutine(stageUnlockRoutine(true));
          }
          else
          {
            animationEndingNode.disableText();
            StartCoroutine(stageUnlockRoutine());
          }
          // Fades the chest's sprite to transparent over 1.2 seconds while the marker moves.
          var treasureUpFadeTween = animationStartingNode.gameObject.GetComponentInChildren<tk2dSprite>().Fade(1.2f, 0f);
          Go.addTween(treasureUpFadeTween);

          AnalyticsManager.sharedManager().ReportSpin(treasureChestReward, 1, 0, "N/A", "trail_chest", "N/A", 0);
          AnalyticsManager.sharedManager().reportEventWithStandardParameters("TRAIL_CHAPTER_COMPLETE", new Dictionary<string, string>
          {
              {"CHAPTER_COMPLETED", pandaNode.getChapterID().ToString()},
              {"CHAPTER_REWARD", treasureChestReward.ToString()}
          });
        };
      }
    }

    /// <summary>
    /// Scrolls to the highest unlocked node if its chapter is loaded. If that chapter is not
    /// loaded, it falls back to onStageOpen with the lobby tag.
    /// </summary>
    private void tryToScrollToNextChallenge()
    {
      var highestAvailableNodeIndex = -1;
      var highestAvailableChapter = getHighestAvailableChapter();

      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == highestAvailableChapter)
        {
          highestAvailableNodeIndex = getHighestAvailableNode(chapter, highestAvailableChapter);
          var highestChapter = getChapterObjectByID(highestAvailableChapter);
          if (highestChapter != null)
          {
            var pandaNode = highestChapter.GetComponent<PandaTrailChapter>().getNodeFromIDInChapter(highestAvailableNodeIndex);
            if (pandaNode != null)
            {
              StartCoroutine(runFocusOnNodeRoutine(pandaNode));
            }
          }
          else
          {
            if (this.onStageOpen != null)
            {
              this.onStageOpen(lobbyStageSettings.lobbyTag, this.player);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns whichever of the three loaded chapter objects has this ID, or null; callers treat
    /// null as "not loaded".
    /// </summary>
    private GameObject getChapterObjectByID(int id)
    { 
      GameObject requestedChapter = null;

      if (middleChapterObject != null && id == middleChapterObject.GetComponent<PandaTrailChapter>().getChapterID())
      {
        requestedChapter = middleChapterObject;
      }
      else if (previousChapterObject != null && id == previousChapterObject.GetComponent<PandaTrailChapter>().getChapterID())
      {
        requestedChapter = previousChapterObject;
      }
      else if (nextChapterObject != null && id == nextChapterObject.GetComponent<PandaTrailChapter>().getChapterID())
      {
        requestedChapter = nextChapterObject;
      }

      return requestedChapter;
    }

    /// <summary>
    /// Sums the three milestone rewards of each ACCUMULATION challenge tied to a stage of this
    /// chapter, through ChallengeManager.CalculateReward with the stage factor, then scales the
    /// total. IDs are collected per stage, so a challenge used by two stages is counted twice.
    /// </summary>
    private long calculateTreasureRewardForChapter(int chapterID)
    {
      var calculatedReward = 0L;
      var IDsOFStagesForCurrentChapter = new List<int>();
      foreach (var trailchapter in trailData.chapters)
      {
        if (trailchapter.chapterID == chapterID)
        {
          foreach (var stage in trailchapter.chapterStages)
          {
            IDsOFStagesForCurrentChapter.Add(stage.associatedChallengeID);
          }
        }
      }

      foreach (var challenge in trailData.challenges)
      {
        foreach (var challengeId in IDsOFStagesForCurrentChapter)
        {
          if ((CHALLENGE_PREFIX + challengeId).Equals(challenge.id) && challenge.dataPack.challengeType.Equals(ePandaTrailChallengeType.ACCUMULATION))
          {
            for (int i = 0; i < 3; i++)
            {
              calculatedReward += ChallengeManager.CalculateReward(challenge.rewardPerTarget[i].rewardFactor, i, player, regularStageRewardFactor);
            }
          }
        }
      }

      // For example, a total of 2000 gives 2000 * 0.3 / 100 * 100, truncated by the cast to 600.
      // The return line multiplies this by treasureChestRewardFactor, 1 by default, so the result
      // is 600.
      var roundReward = (long) (calculatedReward * 0.3f / 100.0f * 100.0f);

      return (long)(roundReward * treasureChestRewardFactor);
    }

    /// <summary>
    /// Returns the node after this one: the next ID in the same chapter, or node 0 of the chapter
    /// above when this is the chapter's highest node. The chapter above comes from the loaded
    /// window, so the highest node of the top loaded chapter gets null.
    /// </summary>
    private PandaTrailNode getNextNodeFromNodeAndChapter(PandaTrailNode pandaNode, PandaTrailChapter pandaChapter)
    {
      var nextNodeID = -1;

      PandaTrailChapter nextPandaChapter = null;
      if (pandaNode.getNodeID() == pandaChapter.getHighestNodeID ())
      {
        nextNodeID = 0;
        if (pandaChapter.gameObject == middleChapterObject)
        {
          if (nextChapterObject != null)
          {
            nextPandaChapter = nextChapterObject.GetComponent<PandaTrailChapter>();
          }
        }
        else if (pandaChapter.gameObject == previousChapterObject)
        {
          nextPandaChapter = middleChapterObject.GetComponent<PandaTrailChapter>();
        }
      }
      else
      {
        nextNodeID = pandaNode.getNodeID() + 1;
        nextPandaChapter = pandaChapter;
      }

      if(nextPandaChapter != null)
      {
        return nextPandaChapter.getNodeFromIDInChapter(nextNodeID);
      }

      return null;
    }

    /// <summary>
    /// Indexes chapters by ID and returns -1 when no stage has this node ID.
    /// </summary>
    private int getNodeChallengeFromNodeID(int pandaChapterID, int pandaNodeID)
    {
      foreach (var stageInChapter in trailData.chapters[pandaChapterID].chapterStages)
      {
        if (stageInChapter.nodeID == pandaNodeID)
        {
          return stageInChapter.associatedChallengeID;
        }
      }
      return -1;
    }

    private PandaTrailChallengesData getChallangeFromID(int challengeID)
    {
      foreach (var challenge in trailData.challenges)
      {
        if (challenge.id.Equals(CHALLENGE_PREFIX + challengeID))
        {
          return challenge;
        }
      }
      return null;
    }

    /// <summary>
    /// Unlocks the visuals of nodes whose requirements are met. On the initial load, the stage just
    /// unlocked stays locked for the unlock animation; scroll-triggered updates unlock it at once.
    /// Collected treasure chests are hidden. On the last played node, stars earned in the stage
    /// just left are hidden so onLoadingAnimationCompleteRoutine can animate them in.
    /// </summary>
    private void updateChapterNodesStates(List<PandaTrailNode> chapterNodes, int chapterID, bool isUpdateManualFromScroll = false)
    {
      foreach (var node in chapterNodes)
      {
        var nodeStateUnlocked = getNodeUnlockState(node.getNodeID(), chapterID);
        var unlockNode = false;
        if (nodeStateUnlocked)
        {
          if (isUpdateManualFromScroll) //This is happening on scroll completion event
          {
            unlockNode = true;
          }
          else if (!isNodeNewlyUnlocked(node, chapterID))
          {
            unlockNode = true;
          }
        }
        
        if (unlockNode)
        {
          // A collected chest is deactivated but still marked unlocked, which keeps it in the
          // unlock state for marker and next-node lookups.
          if (node.getNodeType().Equals(ePandaTrailNodeType.TREASURE_CHEST))
          {
            if (wasTreasureCollected(node, chapterID))
            {
              node.gameObject.SetActive(false);
            }
            node.unlockNodeOnTrail();
          }
          else
          {
            node.unlockNodeOnTrail();
            // Scroll-triggered updates show full stars even on the last played node.
            if(node.getNodeID() != _persistentData.lastPlayedNodeID || chapterID != _persistentData.lastPlayedChapterID || isUpdateManualFromScroll)
            {
              node.setStarsState(getNumberOfStarsForNode(node.getNodeID(), chapterID));
            }
            else
            {
              var starsState = getNumberOfStarsForNode(node.getNodeID(), chapterID);
              node.setStarsState(starsState);
              if (didObtainFirstStarLastStage)
              {
                node.disableStar(0);
              }
              if (didObtainSecondStarLastStage )
              {
                node.disableStar(1);
              }
              if (didObtainThirdStarLastStage)
              {
                node.disableStar(2);
              }

            }
          }
        }
      }

      // A newly loaded chapter may hold the last played node, so its tint is applied again after a
      // scroll.
      if(isUpdateManualFromScroll && wasPreviousStageMachine)
      {
        var lastPlayedChapterIndex = getLastPlayedChapterIndex();
        var lastPlayedNodeIndex = getLastPlayedNodeIndex(lastPlayedChapterIndex);
        changeLastPlayedNodeColor(lastPlayedNodeIndex, lastPlayedChapterIndex);
      }
    }

    /// <summary>
    /// Counts stars from the highest target down. For example, targets 100, 200 and 300 with 250
    /// accumulated return 2. The challenge needs at least three targets.
    /// </summary>
    private int getNumberOfStarsForNode(int nodeID, int chapterID)
    {
      var challengeData = getChallengeFromNodeAndChapter(nodeID, chapterID);
      if (challengeData.dataPack.accumulated >= challengeData.rewardPerTarget[2].target)
      {
        return 3;
      }
      if (challengeData.dataPack.accumulated >= challengeData.rewardPerTarget[1].target)
      {
        return 2;
      }
      if (challengeData.dataPack.accumulated >= challengeData.rewardPerTarget[0].target)
      {
        return 1;
      }
      return 0;
    }

    private bool wasTreasureCollected(PandaTrailNode trailNode, int chapterID)
    {
      var challengeDataPack = getChallengeDataPackFromNodeAndChapter(trailNode.getNodeID(), chapterID);
      if (challengeDataPack != null && challengeDataPack.wasCollected)
      {
        return true;
      }
      return false;
    }

    private PandaChallengeDataPack getChallengeDataPackFromNodeAndChapter(int nodeID, int chapterID)
    {
      var trailChallengeData = getChallengeFromNodeAndChapter(nodeID, chapterID);
      if (trailChallengeData != null)
      {
        return trailChallengeData.dataPack;
      }
      return null;
    }

    /// <summary>
    /// Maps a node to its challenge through the stage's associated challenge ID. Returns null if
    /// the chapter, stage or challenge is not found.
    /// </summary>
    private PandaTrailChallengesData getChallengeFromNodeAndChapter(int nodeID, int chapterID)
    {
      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == chapterID)
        {
          foreach (var node in chapter.chapterStages)
          {
            if (node.nodeID == nodeID)
            {
              var challengeID = node.associatedChallengeID;
              var challengeData = getChallangeFromID(challengeID);
              if (challengeData != null)
              {
                return challengeData;
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// True only for the stage resolveStageData found and only while a new unlock is pending.
    /// </summary>
    private bool isNodeNewlyUnlocked(PandaTrailNode node, int chapterID)
    {
      if (wasThereANewStageUnlock)
      {
        if (chapterID == newlyUnlockedStageChapterID && node.getNodeID() == newlyUnlockedStage.nodeID)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks the stored unlock flag first. Otherwise it evaluates the stage's requirements and, if
    /// they are met, stores the flag, so later calls return true from storage whatever the
    /// progress. A node ID with no stage in the chapter gives null requirements and reads as
    /// locked.
    /// </summary>
    private bool getNodeUnlockState(int trailNodeID, int chapterID)
    {
      if (playerTrailData.getIsTrailNodeUnlocked(lobbyStageSettings.lobbyTag, chapterID, trailNodeID))
      {
        return true;
      }

      var stageRequirements = getStageRequirements(chapterID, trailNodeID);
      if (stageRequirements != null && checkRequirementsMetForNode(stageRequirements))
      {
        playerTrailData.setIsTrailNodeUnlocked(lobbyStageSettings.lobbyTag, chapterID, trailNodeID, true);
        return true;
      }
      
      return false;
    }

    /// <summary>
    /// An empty requirement list means unlocked. Each listed ID that matches an ACCUMULATION
    /// challenge needs accumulated at or above the first target, and one that matches a COLLECT
    /// challenge needs wasCollected. IDs that match no challenge, and other challenge types, do not
    /// block.
    /// </summary>
    private bool checkRequirementsMetForNode(int[] requirementsIDs)
    {
      if(requirementsIDs.Length == 0)
      {
        return true;
      }

      var isNodeUnlocked = true;

      foreach (var trailChallengeData in trailData.challenges)
      {
        for (int i = 0; i < requirementsIDs.Length; i++)
        {
          if (trailChallengeData.id.Equals(CHALLENGE_PREFIX + requirementsIDs[i]))
          {
            if (trailChallengeData.dataPack.challengeType.Equals(ePandaTrailChallengeType.ACCUMULATION))
            {
              if (trailChallengeData.rewardPerTarget[0].target > trailChallengeData.dataPack.accumulated)
              {
                isNodeUnlocked = false;
                return isNodeUnlocked;
              }
            }
            else if (trailChallengeData.dataPack.challengeType.Equals(ePandaTrailChallengeType.COLLECT))
            {
              if (!trailChallengeData.dataPack.wasCollected)
              {
                isNodeUnlocked = false;
                return isNodeUnlocked;
              }
            }
          }
        }
      }
      
      return isNodeUnlocked;
    }

    /// <summary>
    /// Indexes chapters by ID and returns null when the node ID is not in that chapter.
    /// </summary>
    private int[] getStageRequirements(int chapterID, int nodeID)
    {
      foreach (var node in trailData.chapters[chapterID].chapterStages)
      {
        if (node.nodeID == nodeID)
        {
          return node.challengeRequirementID;
        }
      }
      return null;
    }

    /// <summary>
    /// Same lookup as getPandaTrailNodeType, but keyed from a chapter component. Unknown nodes
    /// default to REGULAR.
    /// </summary>
    private ePandaTrailNodeType getNodeTypeFromChapterAndNode(PandaTrailChapter pandaChapter, PandaTrailNode pandaNode)
    {
      foreach (var chapter in trailData.chapters)
      {
        if (chapter.chapterID == pandaChapter.getChapterID())
        {
          foreach (var stage in chapter.chapterStages)
          {
            if (stage.nodeID == pandaNode.getNodeID())
            {
              return stage.nodeType;
            }
          }
        }
      }
      return ePandaTrailNodeType.REGULAR;
    }

    /// <summary>
    /// Copies the challenge into constructor data with three milestones, stores it as pending stage
    /// data under the machine tag plus "trail", and opens that stage. The machine flag is set only
    /// when onStageOpen is assigned, so setTrailChapters restores the last played position only
    /// when a stage was requested.
    /// </summary>
    private void openMachine(PandaTrailChallengesData challengeData)
    {
		  ChallengeConstructorData constructorData = new ChallengeConstructorData(challengeData.id, challengeData.type, challengeData.title, challengeData.info);
		  constructorData.accumulated = challengeData.dataPack.accumulated;
		  constructorData.targetMilestones = new ChallengeConstructorData.ChallengeTargetMilestone[3];
      // The challenge needs at least three reward targets.
      for (int i = 0 ; i < 3; i++)
      {
        constructorData.targetMilestones[i].reward = challengeData.rewardPerTarget[i].rewardFactor;
        constructorData.targetMilestones[i].target = challengeData.rewardPerTarget[i].target;
      }
		
		  constructorData.symbolToCollect = challengeData.symbolToCollect;
		  constructorData.lobbyTag = lobbyStageSettings.lobbyTag;
      constructorData.regularStageRewardFactor = this.regularStageRewardFactor;

      var prefabRequestTag = challengeData.machine + "trail";
		  constructorData.prefabRequestTag = prefabRequestTag;
		  constructorData.challengeMachineTag = challengeData.machine;
		  constructorData.firstTimeExperienceScreenName = "PandaFirstTimeExperienceScreenTrailMachine";

      if(challengeData.hasMinBetOverride)
      {
        constructorData.hasMinimumBet = true;
        constructorData.minimumBet = challengeData.minimumBetForChallenge;
      }
      else
      {
        constructorData.hasMinimumBet = false;
      }

      AppEnvironment.instance.setPendingStageData(prefabRequestTag, constructorData);

      if (this.onStageOpen != null)
      {
        _persistentData.previousStageIsMachine = true;
        onStageOpen(prefabRequestTag, this.player);
      }
    }

    /// <summary>
    /// Tracks the download so a challenge screen opened later can show it. Dictionary.Add throws if
    /// the same stage name is already tracked.
    /// </summary>
    public void onStageDownloadStarted(string stageName)
    {
      StageDownloadInformation downloadInfo = new StageDownloadInformation();
      downloadInfo.downloadProgress = 0f;
      downloadInfo.isDownloading = true;
      stageDownloadInfoDict.Add(stageName, downloadInfo);

      if (currentChallengeScreen != null)
      {
        currentChallengeScreen.onStageDownloadStarted(stageName);
      }
    }

    public void onDownloadProgressChange(string stageName, float progress)
    {
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        stageDownloadInfoDict[stageName].downloadProgress = progress;
      }

      if (currentChallengeScreen != null)
      {
        currentChallengeScreen.onDownloadProgressChange(stageName, progress);
      }
    }

    /// <summary>
    /// Stops tracking the download whatever the outcome, then tells the open screen.
    /// </summary>
    public void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
    {
      if (stageDownloadInfoDict.ContainsKey(stageName))
      {
        stageDownloadInfoDict.Remove(stageName);
      }

      if (currentChallengeScreen != null)
      {
        currentChallengeScreen.onDownloadCompleted(stageName, downloadSucceeded, downloadInfo);
      }
    }

    /// <summary>
    /// Merges server challenge scores into player data. A higher server score is accepted only if
    /// the challenge before it has reached its first target in saved data; otherwise the loop stops
    /// and later entries are left unprocessed. Entries missing score, challenge_id or trail_id are
    /// logged and skipped.
    /// </summary>
    private void handleTrailData(JSONObject jsonObject)
    {
      if (jsonObject.hasFieldOfType("challenges", JSONObject.Type.ARRAY))
      {
        var challengesJson = jsonObject.GetField("challenges");
        foreach (var item in challengesJson.list)
        {
          var score = 0;
          string challengeId = null;
          string trailId = null;
          var operationResult = true;
          if (item.hasFieldOfType("score", JSONObject.Type.NUMBER))
          {
            // The cast drops any fraction of the server score.
            score = (int)item.GetField("score").n;
          }
          else
          {
            operationResult = false;
          }
          if (item.hasFieldOfType("challenge_id", JSONObject.Type.STRING))
          {
            challengeId = item.GetField("challenge_id").str;
          }
          else
          {
            operationResult = false;
          }
          if (item.hasFieldOfType("trail_id", JSONObject.Type.STRING))
          {
            trailId = item.GetField("trail_id").str;
          }
          else
          {
            operationResult = false;
          }

          if (operationResult)
          {
            var challengeDataPack = this.player.trailData.getTrailChallengeData(challengeId, trailId);
            
            if (challengeDataPack.accumulated < score)
            {
              var previousChallenge = this.trailData.getPreviousChallengeByID(challengeId);
              var shouldAccumulate = true;
              if(previousChallenge != null)
              {
                var previousChallengeDataPack = this.player.trailData.getTrailChallengeData(previousChallenge.id, trailId);
                // The previous challenge is checked against the player's saved data, not
                // trailData's data packs.
                if(previousChallengeDataPack.accumulated < previousChallenge.rewardPerTarget[0].target)
                {
                  shouldAccumulate = false;
                }
              }
    
              if (shouldAccumulate)
              {
                playerTrailData.setTrailChallengeAccumulatedScore(challengeId, trailId, score);
              }
              else
              {
                string previousChallengeId = "none";
                if(previousChallenge != null)
                {
                  previousChallengeId = previousChallenge.id;
                }
                LogManager.sharedManager.LogError("previous stage locked, halting update stag:" + previousChallengeId);
					      break;
              }
            }
            else
            {
              // send our progress to the server when it is not behind the server's
              TrailData.sendUpdatePlayerChallengeDataToServer(this.player, challengeId, trailId, score);
            }
          }
          else
          {
            LogManager.instance.LogError("Trail data wasn't parsed successfully");
          }
        }
      }
    }

    /// <summary>
    /// Uploads local progress as extra player-preferences data of the trail type. Only challenges
    /// with accumulated above 0 are listed, so an untouched trail sends an empty challenges array.
    /// </summary>
    private void syncChallengesProgression()
    {
      var dict = new Dictionary<string, string>();
      dict.Add("data_type", PlayerPreferencesSyncer.EXTRA_DATA_TYPE.TRAIL_DATA.ToString());
      var data = new JSONObject();
      var challenges = new JSONObject();
      foreach (var challengeData in this.trailData.challenges)
      {
        PandaChallengeDataPack playerChallengeData = this.player.trailData.getTrailChallengeData(challengeData.id, this.lobbyStageSettings.lobbyTag);
        var challenge = new JSONObject();
        challenge.AddField("challenge_id", challengeData.id);
        challenge.AddField("trail_id", lobbyStageSettings.lobbyTag);
        challenge.AddField("accumulated", playerChallengeData.accumulated);

        if (playerChallengeData.accumulated > 0)
        {
          challenges.Add(challenge);
        }
      }
      data.AddField("challenges", challenges);

      dict.Add("challengesJson", data.ToString());
      PlayerPreferencesSyncer.instance.saveExtraPlayerPrefsToDB(this.player, dict);
    }

    /// <summary>
    /// Fetches the reward factors asynchronously. A missing or non-numeric field keeps the current
    /// value.
    /// </summary>
    private void getRewardFactorsFromServer()
    {
      ServerRequest req = Reporter.getStandardServerRequest(this.player);

      req.sendRequest("getpandatrailrewardsdata.php", (www) =>
      {
        LogManager.sharedManager.Log("TrailRewardsFetchingRequest:" + www.text);
        var jsonObj = new JSONObject(www.text);

        if (jsonObj.hasFieldOfType("stageFactor", JSONObject.Type.NUMBER))
        {
          this.regularStageRewardFactor = jsonObj.GetField("stageFactor").f;
        }
        if (jsonObj.hasFieldOfType("treasureChestFactor", JSONObject.Type.NUMBER))
        {
          this.treasureChestRewardFactor = jsonObj.GetField("treasureChestFactor").f;
        }
      });
    }

    /// <summary>
    /// Shows the distance marker while the player marker is more than 1000 units vertically from
    /// the scroll anchor, and points it toward the marker.
    /// </summary>
    private void Update()
    {
      if (scrollComponent != null)
      {
        if (Mathf.Abs((scrollComponent.anchorPoint.transform.position - playerMarker.transform.position).y) > 1000f)
        {
          playerDistanceMarker.SetActive(true);
          setDistanceMarkerDirection();
        }
        else
        {
          playerDistanceMarker.SetActive(false);
        }
      }
    }

    private void setDistanceMarkerDirection()
    {
      var distanceMarkerScript = playerDistanceMarker.GetComponent<PandaTrailDistanceMarkerScript>();
      // A positive difference means the anchor is above the marker, so the arrow points down from
      // the lower corner.
      if ((scrollComponent.anchorPoint.transform.position - playerMarker.transform.position).y > 0f)
      {
        distanceMarkerScript.pointArrowObjectDown();
        distanceMarkerScript.positionMarkerAtLowerCorner();
      }
      else
      {
        distanceMarkerScript.pointArrowObjectUp();
        distanceMarkerScript.positionMarkerAtUpperCorner();
      }
    }

    /// <summary>
    /// Clicking the distance marker scrolls back to the highest unlocked node.
    /// </summary>
    private void onDistanceMarkerClick()
    {
      tryToScrollToNextChallenge();
    }
  }
}
