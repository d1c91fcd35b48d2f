using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The program's start and stage host, on a GameObject of the first scene next to GameConfig
	/// and ResourceManager. Start creates the Player, hands it to the managers and opens
	/// GameConfig's first stage. A stage is the prefab named after it (loaded with the stage name
	/// as request tag) or the scene of that name; only one stage is open at a time. It also runs
	/// the hourly and coin-store collects and their notifications.
	/// </summary>
	public class AppEnvironment : MonoBehaviour
	{
		private const string COLLECT_PROGRESSION_KEY = "collectProgression";
		private const int COIN_STORE_COLLECT_NOTIFICATION_ID = 5;
		private const int FORGOT_TO_COLLECT_NOTIFICATION_ID = 6;

		public static AppEnvironment instance { get; private set; }

		/// <summary>
		/// Raised every second, and when initiateCollectUpdate is called, with the time left until
		/// the next collect and whether it can be collected now.
		/// </summary>
		public event Action<string, bool> onCollectChange;
		public event Action<string, bool> onCoinStoreCollectChange;
		public event Action<SpecialGift> onSpecialGift;
		/// <summary>
		/// Raised once the player's preferences were loaded from the server and reloaded.
		/// </summary>
		public event Action onSyncedFromServer;

		public FeaturedMachineManager featuredMachineManager { get; private set; }
		public bool isClosing { get; private set; }
		public string PreviousStageName { get; private set; }

		private Player player;
		private SpecialGiftService specialGiftService;
		private IStage currentStage;
		private GameObject currentStageObject;
		private string currentStageName;
		private Dictionary<string, IStageData> pendingStageData = new Dictionary<string, IStageData>();
		private int progressiveCollectWinIndex;
		private float timeToCollectUpdate;

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Runs after every Awake of the first scene, so GameConfig.data and
		/// ResourceManager.sharedManager are set.
		/// </summary>
		void Start()
		{
			AppSettingsManager.Init();
			player = new Player();
			AnalyticsManager.sharedManager().setPlayer(player);
			// Stage loaders and the store reach the loading manager through LoadingManager.instance.
			LoadingManager.sharedManager();
			AdManager.instance.setPlayer(player);
			AdManager.instance.preFetchMoreGames(player);
			AdManager.instance.LoadAdUrl(player);
			AdManager.instance.LoadShouldDisplayAds(player);
			AssetBundleManager.instance.SetPlayer(player);
			CoinStoreManager.instance.setPlayer(player);
			CoinStoreManager.instance.getDailySale(url => {
				AdManager.instance.setSalePromoImageURL(url);
				AdManager.instance.openSalePromo();
			});
			FacebookManager.instance.SetFacebookData(player);
			InboxService.instance.Setup(player);
			featuredMachineManager = new FeaturedMachineManager();
			specialGiftService = new SpecialGiftService();

			PlayerPreferencesSyncer.instance.loadPlayerPrefsFromDB(player, () => {
				player.load();
				if (onSyncedFromServer != null)
					onSyncedFromServer();
			}, null);
			specialGiftService.checkForSpecialGift(player, () => {
				if (specialGiftService.HasSpecialGift() && onSpecialGift != null)
					onSpecialGift(specialGiftService.GetSpecialGift());
			});

			NotificationManager.ClearRecivedNotifications();
			if (player.getNotificationState())
			{
				setAllCollectionNotifications();
				setForgotToTakeCollectBonusNotification();
			}

			ReplaceStage(GameConfig.data.FIRST_STAGE, StageOpenTriggerType.OnApplicationLaunch);
		}

		void Update()
		{
			timeToCollectUpdate -= Time.deltaTime;
			if (timeToCollectUpdate <= 0f)
				initiateCollectUpdate();
		}

		void OnApplicationQuit()
		{
			isClosing = true;
			syncPlayerPrefs();
		}

		#region Stages

		public string getStageName()
		{
			return currentStageName;
		}

		/// <summary>
		/// The data is handed to the stage of that name when it next opens, and then dropped.
		/// </summary>
		public void setPendingStageData(string stageName, IStageData stageData)
		{
			pendingStageData[stageName] = stageData;
		}

		public void ReplaceStage(string stageName, StageOpenTriggerType openTriggerType)
		{
			replaceStage(stageName, ResourceManager.sharedManager.LoadPrefab(stageName, stageName), openTriggerType, null);
		}

		/// <summary>
		/// Loads the stage prefab over the coming frames; onStageReplaced runs once the new stage
		/// stands in place of the old one.
		/// </summary>
		public void ReplaceStageAsync(string stageName, StageOpenTriggerType openTriggerType, Action onStageReplaced)
		{
			ResourceManager.sharedManager.LoadPrefabAsync(stageName, stageName, (GameObject prefab) => {
				replaceStage(stageName, prefab, openTriggerType, onStageReplaced);
			});
		}

		/// <summary>
		/// Closes the current stage and adds the scene named stageName, whose stage becomes the
		/// current one. With showLoadingScreen a loading screen covers the switch.
		/// </summary>
		public void ReplaceCurrentStageWithStageScene(string stageName, bool showLoadingScreen, Action onStageReplaced = null)
		{
			StartCoroutine(replaceWithStageScene(stageName, showLoadingScreen, onStageReplaced));
		}

		private IEnumerator replaceWithStageScene(string stageName, bool showLoadingScreen, Action onStageReplaced)
		{
			if (showLoadingScreen)
				LoadingManager.sharedManager().startLoading(60f, "Loading...");
			destroyCurrentStage();
			// The old stage is gone after this frame, so the stage found below is the scene's.
			yield return null;
			yield return Application.LoadLevelAdditiveAsync(stageName);
			openStage(stageName, FindObjectOfType<AbstractStage>().gameObject, StageOpenTriggerType.OpenedFromAnotherStage);
			if (showLoadingScreen)
				LoadingManager.sharedManager().stopLoading();
			if (onStageReplaced != null)
				onStageReplaced();
		}

		private void replaceStage(string stageName, GameObject stagePrefab, StageOpenTriggerType openTriggerType, Action onStageReplaced)
		{
			destroyCurrentStage();
			openStage(stageName, (GameObject)Instantiate(stagePrefab), openTriggerType);
			if (onStageReplaced != null)
				onStageReplaced();
		}

		private void destroyCurrentStage()
		{
			if (currentStageObject != null)
			{
				PreviousStageName = currentStageName;
				Destroy(currentStageObject);
			}
			currentStage = null;
			currentStageObject = null;
		}

		/// <summary>
		/// The stage gets the player, its pending data and the trigger before its Start runs; its
		/// transition buttons stay off until its open animation has finished.
		/// </summary>
		private void openStage(string stageName, GameObject stageObject, StageOpenTriggerType openTriggerType)
		{
			IStage stage = (IStage)stageObject.GetComponent(typeof(IStage));
			currentStage = stage;
			currentStageObject = stageObject;
			currentStageName = stageName;
			stage.setPlayer(player);
			IStageData stageData;
			if (pendingStageData.TryGetValue(stageName, out stageData))
			{
				pendingStageData.Remove(stageName);
				stage.setStageData(stageData);
			}
			stage.setOpenTriggerType(openTriggerType);
			stage.setStageTransitionButtonsEnabledStatus(false);
			stage.open(() => stage.setStageTransitionButtonsEnabledStatus(true));
		}

		#endregion

		#region Server

		public void syncPlayerPrefs()
		{
			PlayerPreferencesSyncer.savePlayerPrefsToDB(player);
		}

		#endregion

		#region Collect

		public bool canCollect()
		{
			return player.getNextCollectDate() <= DateTime.Now;
		}

		public int getCollectAmountForLevel(int level)
		{
			return CollectComponent.getCollectBonus(level, eCollectComponentType.REGULAR_COLLECT);
		}

		/// <summary>
		/// Credits the player and starts the next collect interval. When the progressive collect is
		/// completed, the amount is a random slice of the collect bonus wheel, rounded down to a
		/// multiple of 50, and its slice index is kept for getProgressiveCollectWinIndex.
		/// </summary>
		public int Collect()
		{
			int amount = getCollectAmountForLevel(player.getLevel());
			if (GameConfig.data.HAS_COLLECT_COMPONENT_BONUS && isProgressiveCollectCompleted())
			{
				List<int> sliceValues = AppSettingsManager.Instance.ProgressiveCollectBonusRewardsValues;
				progressiveCollectWinIndex = UnityEngine.Random.Range(0, sliceValues.Count);
				float value = sliceValues[progressiveCollectWinIndex] * AppSettingsManager.Instance.getProgressiveCollectMultiplier(player.getLevel());
				amount = (int)(value - value % 50);
			}
			player.addBalance(amount);
			player.setNextCollectDate(DateTime.Now.AddHours(AppSettingsManager.Instance.HourlyBonusCollectInterval));
			if (player.getNotificationState())
			{
				setAllCollectionNotifications();
				setForgotToTakeCollectBonusNotification();
			}
			initiateCollectUpdate();
			return amount;
		}

		public bool canCollectCoinStoreBonus()
		{
			return player.getNextCoinStoreCollectDate() <= DateTime.Now;
		}

		public int getCollectCoinStoreAmount()
		{
			return CollectComponent.getCollectBonus(player.getLevel(), eCollectComponentType.COIN_STORE_COLLECT);
		}

		public void CollectCoinStoreBonus()
		{
			player.addBalance(getCollectCoinStoreAmount());
			player.hasTakenCoinStoreBonus = true;
			player.setNextCollectCoinStoreDate(DateTime.Now.AddHours(AppSettingsManager.Instance.HourlyCoinStoreBonusCollectInterval));
			if (player.getNotificationState())
				setCoinStoreCollectNotifications();
			initiateCollectUpdate();
		}

		/// <summary>
		/// Raises both collect events now; Update raises them again every second.
		/// </summary>
		public void initiateCollectUpdate()
		{
			timeToCollectUpdate = 1f;
			if (onCollectChange != null)
				onCollectChange(getTimeLeftString(player.getNextCollectDate()), canCollect());
			if (onCoinStoreCollectChange != null)
				onCoinStoreCollectChange(getTimeLeftString(player.getNextCoinStoreCollectDate()), canCollectCoinStoreBonus());
		}

		private static string getTimeLeftString(DateTime date)
		{
			TimeSpan left = date - DateTime.Now;
			if (left < TimeSpan.Zero)
				left = TimeSpan.Zero;
			return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}

		/// <summary>
		/// The number of collects toward the progressive collect bonus; the collect button adds one
		/// per collect and the bonus is due at NUM_OF_COLLECT_REQUIRED_FOR_BONUS.
		/// </summary>
		public int getCollectProgression()
		{
			return PlayerPreferencesWriter.GetInt(COLLECT_PROGRESSION_KEY);
		}

		public void setNewCollectProgression()
		{
			PlayerPreferencesWriter.SetInt(COLLECT_PROGRESSION_KEY, getCollectProgression() + 1);
		}

		public bool isProgressiveCollectCompleted()
		{
			return getCollectProgression() >= GameConfig.data.NUM_OF_COLLECT_REQUIRED_FOR_BONUS;
		}

		public int getProgressiveCollectWinIndex()
		{
			return progressiveCollectWinIndex;
		}

		public void resetProgressiveCollect()
		{
			PlayerPreferencesWriter.SetInt(COLLECT_PROGRESSION_KEY, 0);
		}

		#endregion

		#region Notifications

		/// <summary>
		/// Replaces the regular collect notifications with one for when the next collect is due.
		/// </summary>
		public void setAllCollectionNotifications()
		{
			NotificationManager.CancelRegularCollectNotifications(player);
			sendNotificationAt(player.getNextCollectDate(), "Your free coins are ready!", 0);
		}

		public void setCoinStoreCollectNotifications()
		{
			NotificationManager.CancelCoinStoreCollectNotifications();
			sendNotificationAt(player.getNextCoinStoreCollectDate(), "Your coin store bonus is ready!", COIN_STORE_COLLECT_NOTIFICATION_ID);
		}

		/// <summary>
		/// A reminder a day after the next collect is due, for apps with that feature.
		/// </summary>
		public void setForgotToTakeCollectBonusNotification()
		{
			if (GameConfig.data.HAS_FORGOT_TO_COLLECT_NOTIFICATION)
			{
				NotificationManager.CancelSpecificNotification(FORGOT_TO_COLLECT_NOTIFICATION_ID);
				sendNotificationAt(player.getNextCollectDate().AddDays(1), "You forgot to collect your free coins!", FORGOT_TO_COLLECT_NOTIFICATION_ID);
			}
		}

		public void removeForgotToTakeCollectBonusNotification()
		{
			NotificationManager.CancelSpecificNotification(FORGOT_TO_COLLECT_NOTIFICATION_ID);
		}

		/// <summary>
		/// A date already past needs no notification.
		/// </summary>
		private void sendNotificationAt(DateTime date, string message, int notificationId)
		{
			long delay = (long)(date - DateTime.Now).TotalSeconds;
			if (delay > 0)
				NotificationManager.SendNotification(player, GameConfig.data.APP_NAME, message, delay, notificationId);
		}

		#endregion
	}
}
