/*
 * Runs one lobby machine tile. SetMachineData copies the name, block size and image from
 * SlotBonanzaMachineData, places the VIP badge, starts a spinning placeholder, and sets the banner
 * sprite from the cached image or by loading it through CachingManager. The lobby then calls init
 * with the stage requirements and updateLockState. Those decide the enabled or disabled visuals
 * and whether a press reports the machine or asks for the locked popup. Download events are passed
 * on to the attached SlotBonanzaLobbyStageDownloadProgress. The static
 * LobbyBannersHandler.onComplete event tries placing the banner again until one has been placed.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class SlotBonanzaLobbyMachineButton : MonoBehaviour
	{
		/// <summary>
		/// Machine name that marks a placeholder tile.
		/// </summary>
		const string COMMINGSOON = "comming";
		public tk2dUIItem button;
		public string machineName;
		public Sprite machineImage;
		public SlotBonanzaMachineBlockSize blockSize = SlotBonanzaMachineBlockSize.BlockSizeOne;
		public Action<String> onMachinePress = null;
		public Action<StageRequirements> onMachineLockedNotify = null;
		public GameObject lockedIcon = null;
		public GameObject enabledState = null;
		public GameObject disabledState = null;
		public GameObject m_VipBadge;
		public GameObject m_VipIdication;
		public GameObject buttonCenterPlaceholder = null;
		public GameObject bannerPlaceHolder = null;
		public GameObject bannerLoading = null;
		private SlotBonanzaLobbyStageDownloadProgress stageDownloadProgress = null;
		/// <summary>
		/// Set by the lobby only when no cached image exists. It hands a sprite loaded here back to
		/// the lobby's cache.
		/// </summary>
		public Action<string, Sprite> updatedMachineImage = null;

		/// <summary>
		/// Tiles start disabled and stay so until updateLockState unlocks them.
		/// </summary>
		private bool isEnabled = false;
		/// <summary>
		/// Set once a banner sprite is on the tile. After that, banner events are ignored.
		/// </summary>
		private bool wasBannerPlaced = false;
		private bool canPlaceBanner = false;
		private bool wasVIPPlaced = false;
		private StageRequirements stageConfiguration;
		private SlotBonanzaMachineData machineData;

		void Awake ()
		{
			// Subscribes to a static event; OnDestroy removes the subscription.
			LobbyBannersHandler.onComplete += onBannerPathFound;
			button.OnClick += onButtonPress;
			this.isEnabled = false;
			this.enabledState.SetActive(this.isEnabled);
			this.disabledState.SetActive(!this.isEnabled);

			this.stageDownloadProgress = base.GetComponent<SlotBonanzaLobbyStageDownloadProgress>();
		}

		void OnDestroy ()
		{
			LobbyBannersHandler.onComplete -= onBannerPathFound;
		}
	
		/// <summary>
		/// A disabled tile asks for the locked popup unless it is a placeholder. Only an enabled
		/// tile reports its name to onMachinePress.
		/// </summary>
		void onButtonPress()
		{
			if (!this.isEnabled) {
				if (this.machineName.Equals(COMMINGSOON))
				{
					return;
				}
				this.ShowMachineLockedPopup();
			}

			if (this.isEnabled && this.onMachinePress != null)
			{
				this.onMachinePress(this.machineName);
			}
		}

		public void init(StageRequirements stageConfiguration) {
			this.stageConfiguration = stageConfiguration;
			// The VIP badge shows only when the stage needs a positive balance.
			m_VipBadge.SetActive(0 < stageConfiguration.requiredBalance);
		}
		
		public void updateLockState(bool isLocked)
		{
			// Lock changes made before init are ignored.
			if (this.stageConfiguration == null) {
				return;
			}
			
			this.isEnabled = !isLocked;
			
			if(0L < this.stageConfiguration.requiredBalance)
			{
				// The VIP indication is updated first, because the lock icon line below reads its
				// activeSelf. When requiredBalance is not positive, the VIP indication keeps
				// whatever state it already had.
				this.m_VipIdication.SetActive(!this.isEnabled);
			}
			
			this.enabledState.SetActive(this.isEnabled);
			this.disabledState.SetActive(!this.isEnabled);
			// The lock icon shows only when no VIP indication is covering it, and is hidden
			// once the tile is unlocked.
			this.lockedIcon.SetActive(!this.isEnabled && !m_VipIdication.activeSelf);
		}
		
		private void ShowMachineLockedPopup ()
		{
			if (this.onMachineLockedNotify != null)
			{
				// Requirements are looked up again by name, not taken from the stored
				// stageConfiguration.
				var stageRequirment = MelriRia.GameConfig.data.getStageRequirements(machineName);
				this.onMachineLockedNotify(stageRequirment);
			}
		}
		
		private void OnMachineLockedPopupClose()
		{
			this.button.enabled = true;
		}

		public void setStageDownloadProgress(float progress)
		{
			this.stageDownloadProgress.SetProgress(progress);
		}
		
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{			
			// Finishing a download, whatever the result, makes the tile clickable again. The
			// overload without arguments disables it while the download sequence runs.
			this.button.enabled = true;
			this.stageDownloadProgress.FinishDownloadSequence(downloadSucceeded);
		}
		
		public void onStageDownloadCompleted()
		{
			this.button.enabled = false;
			this.stageDownloadProgress.StartDownloadSequence();
		}
		
		public void setStageDownloadStatus(bool isDownloading)
		{
			// Only true has an effect. false leaves the tile as it is.
			if(isDownloading)
			{
				onStageDownloadCompleted();
			}
		}
		
		public void SetMachineData(SlotBonanzaMachineData data)
		{
			machineData = data;
			blockSize = machineData.GetBlockSize();
			this.machineName = machineData.GetMachineTag();
			this.machineImage = machineData.GetMachineImage();
			placeVipBadge();
			setLoadingBar();
			RefreshSprite();
		}
		
		void RefreshSprite()
		{
			// While banners cannot be placed, nothing happens here. onBannerPathFound calls again
			// when the handler signals.
			if (!wasBannerPlaced && LobbyBannersHandler.canBannersBePlaced)
			{
				if (machineImage != null) {
					if(disabledState != null && disabledState.GetComponent<SpriteRenderer>()) 
					{
						Go.killAllTweensWithTarget(this.bannerLoading.transform);
						bannerLoading.SetActive(false);
						bannerPlaceHolder.SetActive(false);
						disabledState.GetComponent<SpriteRenderer>().sprite = machineImage;
						enabledState.GetComponent<SpriteRenderer>().sprite = machineImage;
					}
					
					wasBannerPlaced = true;
				}
				else 
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(LobbyBannersHandler.getBannerPathForMachine(machineName), 
						this, 
						(Texture2D texture, System.Object sender) => {
							// The cache callback is ignored unless this tile made the request.
							if (this == sender) {
								// The whole texture becomes the sprite, with a centered pivot and
								// 1 pixel per world unit.
								Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f, 0, SpriteMeshType.FullRect);
								this.machineImage = sprite;
								if (updatedMachineImage != null) {
									this.updatedMachineImage(machineData.GetMachineTag(), sprite);
								}
								if(disabledState != null && disabledState.GetComponent<SpriteRenderer>()) 
								{
									Go.killAllTweensWithTarget(this.bannerLoading.transform);
									bannerLoading.SetActive(false);
									bannerPlaceHolder.SetActive(false);
									disabledState.GetComponent<SpriteRenderer>().sprite = sprite;
									enabledState.GetComponent<SpriteRenderer>().sprite = sprite;
								}
								
								wasBannerPlaced = true;
							}
						}, null);
				}
			}
		}
		
		void setLoadingBar()
		{
			String placeholderSprite = "";
			if (this.blockSize == SlotBonanzaMachineBlockSize.BlockSizeOne) {
				// For example, type X gives "frame_X" for one block and "frame_tall_X" for tall
				// blocks.
				placeholderSprite = "frame_" +  SlotBonanzaLobbyConstants.getMachineTypeFromName(machineName);
			} else {
				placeholderSprite =  "frame_tall_" +  SlotBonanzaLobbyConstants.getMachineTypeFromName(machineName);
			}
			this.bannerPlaceHolder.GetComponent<tk2dSprite>().SetSprite(placeholderSprite);
			if (machineName.Equals(COMMINGSOON)) {
				// Placeholder tiles get a grey frame (150/255 on each channel).
				this.bannerPlaceHolder.GetComponent<tk2dSprite>().color = new Color(150f / 255f, 150f / 255f, 150f / 255f);
			}
			runLoadingBarAnimation();
		}
		
		void runLoadingBarAnimation()
		{
			GoTweenConfig config = new GoTweenConfig();
			// A 360-degree z-rotation every 1.5 s, repeated without end (-1 iterations), until
			// RefreshSprite kills the tweens on bannerLoading.
			RotationTweenProperty rotationProp = new RotationTweenProperty( new Vector3( 0, 0, 360 ), true, true);
			config.loopType = GoLoopType.RestartFromBeginning;
			config.setIterations( -1 );
			config.addTweenProperty( rotationProp );
			GoTween tween = new GoTween( this.bannerLoading.transform, 1.5f, config, (t) => {} );
			Go.addTween( tween );
		}
		
		
		void placeVipBadge()
		{
			// The badge y is set to the placeholder's half-height for one-block tiles, or its full
			// height for tall ones.
			if (this.blockSize == SlotBonanzaMachineBlockSize.BlockSizeOne)
			{
				this.m_VipBadge.transform.position = new Vector3(this.m_VipBadge.transform.position.x, bannerPlaceHolder.GetComponent<tk2dSprite>().GetBounds().extents.y, this.m_VipBadge.transform.position.z);
			}
			else
			{
				this.m_VipBadge.transform.position = new Vector3(this.m_VipBadge.transform.position.x, bannerPlaceHolder.GetComponent<tk2dSprite>().GetBounds().extents.y * 2, this.m_VipBadge.transform.position.z);
			}	
		}

		void onBannerPathFound()
		{
			if (wasBannerPlaced == false)
			{
				this.RefreshSprite();
			}
		}
	}
	
}
