/*
 * Lobby GUI that shows the balance, level progress, bonus collect, video promotion, Facebook state
 * and machine buttons, and passes presses on to the base class events. Awake gathers the machine
 * buttons under the container and groups them by machine name. Lock, download progress, start and
 * completion updates then reach every button for a stage through that grouping.
 * stageDownloadInfoDict keeps a stage's progress from the start of its download until it
 * completes, whether it succeeds or fails. Update cycles the hue of the machine lights material.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

using MelriRia.GUI;

namespace MelriRia
{
    public class RetroLobbyGui: AbstractLobbyGUI {

        //Header
        public tk2dUIItem coinsStoreButton;
        public GameObject balanceTextObject;

        private ITextComponent balanceText;
        private GUIBalanceComponent guiBalanceComponent;

		/// <summary>
		/// Set by the owner; the video button runs it only when it is not null.
		/// </summary>
		public System.Action OnVideoAdBtnClicked;


		//Progress Component
		public tk2dUIProgressBar levelProgress;
		public GameObject levelLabelObject;

		private ITextComponent levelLabel;
		private ITextComponent levelProgressLabel;

		private GUILevelComponent guiLevelComponent;

		public RetroLobbyCollectBonus collectButton;

		public tk2dUIItem settingsButton;

		public tk2dUIItem moreGamesButton;
        public GameObject m_MachineButtonsContainer;
        private RetroLobbyMachineButton [] machineButtons;

		private StageRequirements[] stageRequirements;
		private Dictionary<string, List<RetroLobbyMachineButton>> machineButtonsDictionary = new Dictionary<string, List<RetroLobbyMachineButton>>();

		private Dictionary<string,StageDownloadInformation> stageDownloadInfoDict = new Dictionary<string, StageDownloadInformation>();

		[SerializeField]
		private RetroFBGuiComponent m_FacecookConnectComponent;

		[SerializeField]
		private tk2dUIItem m_VideoPromotionBtn;

		[SerializeField]
		private GameObject m_VideoBtnActiveState;

		[SerializeField]
		private GameObject m_VideoBtnDisabledState;

		[SerializeField]
		private AudioClip m_MachineEnterSound;

		[SerializeField]
		private Cubemap m_ReflectionCubeMap;

		[SerializeField]
		private Material m_MachineLightsMat;

		/// <summary>
		/// Only the hue changes, in Update; the other channels stay as they were set from green.
		/// </summary>
		private HSBColor m_MachineLightsColor = new HSBColor(Color.green);



		public Vector3 getVideoButtonPosition(){

			return m_VideoPromotionBtn.gameObject.transform.position;
		}
		
		public void hideVideoPromotion()
		{
			m_VideoPromotionBtn.enabled = false;
			m_VideoBtnActiveState.SetActive(false);
			m_VideoBtnDisabledState.SetActive(true);
		}

		private void onVideoAdBtnClicked()
		{
			if(OnVideoAdBtnClicked != null)
			{
				OnVideoAdBtnClicked();			
			}
			 
		}


		public void showVideoPromotion()
		{
			m_VideoPromotionBtn.enabled = true;
			m_VideoBtnActiveState.SetActive(true);
			m_VideoBtnDisabledState.SetActive(false);
		}





		void Awake()
		{
			balanceText = balanceTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			levelLabel = levelLabelObject.GetComponent(typeof(ITextComponent)) as ITextComponent;

			m_VideoPromotionBtn.OnClick += onVideoAdBtnClicked;

			// Balance
			guiBalanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);

			guiLevelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);


			// Passing true also collects buttons on inactive children.
			machineButtons = m_MachineButtonsContainer.GetComponentsInChildren<RetroLobbyMachineButton>(true);


			// Buttons with an empty name are skipped, and buttons that share a name share one
			// list; for example, two buttons named "A" give the key "A" a list of two.
			foreach(RetroLobbyMachineButton button in machineButtons)
			{
				string name = button.machineName;
				if(!string.IsNullOrEmpty(name))
				{
					if(!machineButtonsDictionary.ContainsKey(name))
					{
						machineButtonsDictionary.Add(name, new List<RetroLobbyMachineButton>());
					}
					
					machineButtonsDictionary[name].Add(button);
					
					
					
					string buttonName = button.machineName;
					
					StageRequirements reqData = GameConfig.data.getStageRequirements(name);

					// Each button gets the click handler and its stage's requirements from
					// GameConfig.
					button.Create(null, onMachineClick, reqData);
				}
			}

		}

		/// <summary>
		/// The enter sound plays before the press event is raised.
		/// </summary>
		private void onMachineClick(string machine){
			SoundManager.sharedManager().playEffect(m_MachineEnterSound);
			OnMachinePress(machine);
		}

		void Start (){
			coinsStoreButton.OnClick += onOpenStorePress;
			collectButton.onCollect += onCollectPress;

			settingsButton.OnClick += onSettingsPress;

			if(m_FacecookConnectComponent != null){
				m_FacecookConnectComponent.Create(onFbConnectButtonPress);	
			}

			// Sets the scene-wide reflection source to the custom cubemap, which affects every
			// renderer and not only the lobby.
			RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
			RenderSettings.customReflection = m_ReflectionCubeMap;
		}
		
		public void UpdateFacebookConnectState(bool connected, Player player){
			if(m_FacecookConnectComponent != null){
				m_FacecookConnectComponent.UpdateState(connected, player);
			}
		}
		
		public override void SetActiveFacebookConnectIncenative(bool isActive) {
		}
		
		private void onFbConnectButtonPress(){
			OnFacebookPress();
		}

				
		private void onCollectPress()
		{
			OnCollectPress();
		}

		
		private void onSettingsPress()
		{
			OnSettingsPress();
		}
		
		
		//////////////////////////////////////////////////////////////////////////////
		//
		// Lobby GUI Overrides
		//
		//////////////////////////////////////////////////////////////////////////////
		public override void setStagesRequirements(List<StageRequirements> listOfRequirements){
			stageRequirements = listOfRequirements.ToArray();
		}
		
		public override void setStagesButtonEnabledStatus(bool isEnabled){
			foreach(RetroLobbyMachineButton lobbyButton in machineButtons)
			{
			}
		}
		
		public override void setLevelProgress(int level, long progress){
			guiLevelComponent.setScore(progress,level);
		}
		
		public override void setLevel(int level)
		{
			guiLevelComponent.setLevel(level);
		}
		
		/// <summary>
		/// Stage names with no buttons are ignored.
		/// </summary>
		public override void setStageLockState(string stageName, bool isLocked){
			
			if(!machineButtonsDictionary.ContainsKey(stageName))
			{
				return;
			}
			
			foreach(RetroLobbyMachineButton lobbyButton in machineButtonsDictionary[stageName])
			{
				lobbyButton.updateLockState(isLocked);
			}
		}
		
		public override void setCollectState(bool canCollect, string collectTimeString){
			collectButton.updateCollectState(canCollect, collectTimeString);
			
		}
		
		public override void setCoinStoreCollectState(bool canCollect, string collectTimeString, bool hasTakeCoinStoreBonusBefore){
		}
		
		public override void disableCoinStoreCollectIndication(){
		}
		
		public override void setBalance(long balance){
			// Without a duration, the balance animates over 1 second.
			guiBalanceComponent.setBalance(balance, 1f);
		}

		public override void setBalanceImmediate(long balance)
		{
			guiBalanceComponent.setImmediate(balance);
		}

		public override void setBalance(long balance, float duration){
			guiBalanceComponent.setBalance(balance, duration);
		}
		
		
		/// <summary>
		/// If the coin prefab fails to load, no animation runs.
		/// </summary>
		public override void shootCoinsAnimation()
		{
			GameObject coinGameObject = ResourceManager.sharedManager.LoadPrefab("coinToShoot", LobbyTag);
			
			if(coinGameObject == null)
				return;
			
			// With 15 coins and a 1.5 s length, the emit interval is 1.35, each flight lasts 0.1 s
			// and each gap is 0.5 × 1.35 / 15 = 0.045 s; the chain plays them one after another
			// for about 15 × 0.145 ≈ 2.2 s.
			int numOfCoins = 15;
			float coinsAnimLength = 1.5f;
			float coinEmitIntervals = coinsAnimLength * 0.9f;
			float coinAnimationDuration = coinsAnimLength / numOfCoins;
			float delayBetweenCoins = 0.5f * (coinEmitIntervals / numOfCoins);
			
			GoTweenChain tween = new GoTweenChain();
			Vector3 balancePosition = balanceText.transform.position;
			for(int i = 0; i < numOfCoins; ++i){
				GoTween anim = getShootingCoinTween(collectButton.transform.position, balancePosition, coinAnimationDuration, coinGameObject);
				tween.append(anim);
				tween.appendDelay(delayBetweenCoins);
			}
			
			tween.play();
		}

		void Update()
		{
			// The hue is time × 0.25 wrapped into [0,1), so one full cycle takes 4 s; for example,
			// at 5 s the hue is 0.25.
			m_MachineLightsColor.h = ((Time.time * 0.25f) %1.0f);
			m_MachineLightsMat.color = m_MachineLightsColor.ToColor();

		}
		
		public override void shootCoinsAnimationFromPosition(Vector3 shootingSourcePosition){
			
			// The source is moved one unit along negative z, and the target uses that same z, so
			// the seven coins travel in one plane over 1 second.
			Vector3 fromPosition = shootingSourcePosition - new Vector3(0,0,1);
			Vector3 toPosition = new Vector3(balanceText.transform.position.x,balanceText.transform.position.y,fromPosition.z);
			
			Tools.ShootCoinsAt(fromPosition, toPosition, 1.0f, 7, this);
		}
		
		//////////////////////////////////////////////////////////////////////////////
		//
		// Coin Animation Helper Functions
		//
		//////////////////////////////////////////////////////////////////////////////
		private GoTween getShootingCoinTween(Vector3 fromPosition, Vector3 toPosition, float duration, GameObject prefab)
		{		
			// Each coin stays hidden until its tween begins, because in a chain the later tweens
			// wait their turn. On completion it plays the hit sound and is destroyed.
			GameObject coin = Instantiate(prefab) as GameObject;
			coin.SetActive(false);
			coin.transform.position = fromPosition;
			GoTween returnTween = coin.transform.positionTo(duration, toPosition);
			
			
			returnTween.setOnBeginHandler( (t)=>{
				coin.SetActive(true);
			});
			
			returnTween.setOnCompleteHandler( (t) => {
				SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
				DestroyImmediate(coin.gameObject);
			});
			
			return returnTween;
		}
			
		public override void setStageDownloadProgress(string stageName, float progress)
		{			
			// Progress is cached only for stages whose download start was recorded, but the
			// buttons are updated either way.
			if(stageDownloadInfoDict.ContainsKey(stageName))
			{
				stageDownloadInfoDict[stageName].downloadProgress = progress;	
			}
						
			if(machineButtonsDictionary.ContainsKey(stageName))
			{
				foreach(var machine in machineButtonsDictionary[stageName])
				{
					machine.setStageDownloadProgress(progress);
				}
			}
			
		}
		
		public override void onStageDownloadCompleted(string stageName, bool downloadSucceeded, string resultString)
		{

			// The tracking entry is dropped whether the download succeeded or failed.
			if(stageDownloadInfoDict.ContainsKey(stageName))
			{
				stageDownloadInfoDict.Remove(stageName);
			}
			
			// On failure, the buttons hear the result only after the failure popup closes; on
			// success, they hear it at once.
			if(!downloadSucceeded)
			{
				ShowDownloadFailedPopup(()=> {
					
					if(machineButtonsDictionary.ContainsKey(stageName))
					{
						foreach(var machine in machineButtonsDictionary[stageName])
						{
							machine.onStageDownloadCompleted(downloadSucceeded, resultString);
						}
					}
					
				});
			}
			
			else
			{
				if(machineButtonsDictionary.ContainsKey(stageName))
				{
					foreach(var machine in machineButtonsDictionary[stageName])
					{
						machine.onStageDownloadCompleted(downloadSucceeded, resultString);
					}
				}
			}
		}

		public void HandleChapterDownloadCompletion(string stageName, bool downloadSucceeded, string resultString)
		{

		}
		
		private void ShowDownloadFailedPopup(System.Action onClose)
		{
			GameObject popupPrefab = ResourceManager.sharedManager.LoadPrefab("DownloadFailedPopup", LobbyTag);
			GameObject newGo = Instantiate(popupPrefab) as GameObject;
			newGo.transform.parent = gameObject.transform;
			
			Vector3 popupPosition = newGo.transform.position;
			// The popup is moved 10 units along negative z from its spawn position.
			popupPosition.z -= 10;
			newGo.transform.position = popupPosition;
			
			IDownloadFailedPopup popupComponent = newGo.GetComponent(typeof(IDownloadFailedPopup)) as IDownloadFailedPopup;
			popupComponent.Show(()=>{
				if(onClose != null)
				{
					onClose();
				}
			});
		}
		
		public override void runStageLaunchAnimationSequence(string stageName, System.Action onComplete)
		{
			// There is no launch animation here, so the caller continues at once.
			onComplete();
		}
		
		public override void runStageLockedAnimationSequence(string stageName, System.Action onComplete)
		{

		}
		
		public override void onStageDownloadStarted(string stageName)
		{			
			var info = new StageDownloadInformation();
			info.downloadProgress = 0;
			info.isDownloading = true;
			// Dictionary.Add throws if the stage is already tracked, so a second start for a stage
			// before its completion fails here.
			stageDownloadInfoDict.Add(stageName, info);
			
			if(machineButtonsDictionary.ContainsKey(stageName))
			{
				foreach(var machine in machineButtonsDictionary[stageName])
				{
					machine.onStageDownloadStarted();
				}
			}
		}

		public override void SetUIStatus (bool enabled)
		{
			coinsStoreButton.enabled = enabled;
			settingsButton.enabled = enabled;
			foreach(List<RetroLobbyMachineButton> buttons in machineButtonsDictionary.Values)
			{
				foreach(RetroLobbyMachineButton button in buttons)
				{
				}
			}
		}
		
		public override void setStageDownloadStatus(string stageName, bool isDownloading)
		{			
			if(machineButtonsDictionary.ContainsKey(stageName))
			{
				foreach(var machine in machineButtonsDictionary[stageName])
				{
					machine.setStageDownloadStatus(isDownloading);
				}
			}			
		}


		/// <summary>
		/// Returns true when any button has this machine name, and false when none does.
		/// </summary>
		public override bool ShouldEnterStageAfterDownload(string stageName)
		{
			foreach(RetroLobbyMachineButton button in machineButtons)
			{
				if(button.machineName == stageName)
					return true;
			}
			
			return false;
		}

		
		private void onMachineButtonPress(RetroLobbyMachineButton machineButton)
		{
			OnMachinePress(machineButton.machineName);
		}


		private void onOpenStorePress() {		
			OnOpenStore();
		}
		
		/// <summary>
		/// Each part is added only when it is positive. For example, level 10 with balance 0 gives
		/// just the formatted 10, both positive gives "&lt;level&gt; AND &lt;balance&gt;", and both
		/// zero gives an empty string.
		/// </summary>
		protected override string getLockedString(int requiredLevel, long requiredBalance) {
			string levelReqString = string.Empty;
			string balanceReqString = string.Empty;
			string seperatorText = string.Empty;
			
			if(requiredLevel > 0) {
			   levelReqString = Tools.getNumericFormatString(requiredLevel);
			}
			
			if(requiredBalance > 0) {
			   balanceReqString = Tools.getNumericFormatString(requiredBalance);
			}
			
			if(requiredLevel > 0 && requiredBalance > 0) {
				seperatorText = " AND ";
			}
			
			return string.Format("{0}{1}{2}", levelReqString, seperatorText, balanceReqString);
		}
		
		
		private void setDownloadIndicationForButton(RetroLobbyMachineButton machineButton)
		{
			string buttonName = machineButton.machineName;
			// Uses the first requirement entry whose stage name matches the button; if none
			// matches, the result is null and the check below is skipped.
			StageRequirements stageRequirements = GameConfig.data.STAGES_REQUIREMENTS.Find(x=>x.stageName.Equals(buttonName));
			
			if(stageRequirements != null && AssetBundleManager.instance.needToDownloadStage(stageRequirements))
			{
				
			}
		}
		
		/// <summary>
		/// Only the store and settings click handlers are removed here.
		/// </summary>
		void OnDestroy()
		{			
			coinsStoreButton.OnClick -= onOpenStorePress;
			settingsButton.OnClick -= onSettingsPress;
		}
	}
}
