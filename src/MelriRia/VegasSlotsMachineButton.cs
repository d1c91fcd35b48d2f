/*
 * One machine tile in the lobby. A press calls onMachinePress with the machine name. The call is
 * skipped for the coming-soon placeholder and while a stage download runs; a locked stage shakes
 * the lock layer instead. updateLockState, the download methods and adjustBannerAlpha set the
 * tile's look. For jackpot machines, Awake clones the machine's settings prefab as a child, and
 * the lobby reads its config through getMachineSettings, advances progJackpotTickCounter and calls
 * onGoldenJackpotChanged.
 */
using System;
using Facebook.Unity;
using UnityEngine;

namespace MelriRia
{
	public class VegasSlotsMachineButton : MonoBehaviour, ISwipeableAnimationObject
	{
		// This button is used for showing the Coming Soon won't accept press anyway
		private const string COMING_SOON = "comingsoon";

		public tk2dUIItem button;

		public string machineName;
		public Action<string> onMachinePress;
		public Action<string, Lobby.eFavoriteMachineAction> onMachineFavoritePress;
		public GameObject stageDownloadLayerPrefab;
		private VegasSlotsStageDownloadLayer stageDownloadLayer;
		public VegasSlotsMachineLockLayer machineLockLayer;
		public GameObject machineLockLayerGameObject;

		// Progressive Jackpots
		public bool hasProgressiveJackpots;
		/// <summary>
		/// Seconds gathered by the lobby's FixedUpdate toward this tile's next jackpot tick.
		/// </summary>
		public float progJackpotTickCounter;
		public GameObject highRollerIndic;
		public bool isStageDownloadLayerIsPrefab = true;

		private float timeTrashold = 0.7f;

		[SerializeField]
		private GameObject _downloadIndication;
		private VegasSlotsDownloadIndication downloadIndicationScript;
		/// <summary>
		/// The setter caches the VegasSlotsDownloadIndication component that the lock and download
		/// methods use. Awake assigns the serialized object again to fill that cache.
		/// </summary>
		public GameObject downloadIndication
		{
			get
			{
				return _downloadIndication;
			}
			set
			{
				downloadIndicationScript = value.GetComponent<VegasSlotsDownloadIndication>();
				_downloadIndication = value;
			}
		}

		public SpriteRenderer fadeLayer;
		private string lockedString;
		private bool stageLocked;

		public bool IsFavoriteMachine
		{
			get;
			set;
		}


		public string RequestTag
		{
			get;
			set;
		}

		private AssetBundleConfiguration stageConfiguration;

		public bool isDownloading
		{
			get; 
			private set;
		}

		void Awake()
		{
			isDownloading = false;
			button.OnClick += OnMachinePress;
			button.enabled = true;

			// ProgressiveJackpotMachines.
			if (ProgressiveJackpotGameObject != null) {
				ProgressiveJackpotGameObject.SetActive(hasProgressiveJackpots);
				if (hasProgressiveJackpots)
				{
					m_ProgressiveJackpotText = ProgressiveJackpotGameObject.GetComponentInChildren<ITextComponent>();
					var machineSettingsGO = Instantiate(ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab", machineName));
					buttonMachineSettings = machineSettingsGO.GetComponent<MachineSettings>();
					buttonMachineSettings.gameObject.transform.parent = transform;
				}
			}

			// A non-prefab layer is a scene object used as it is. A prefab is cloned under this
			// tile at its local origin and starts inactive.
			if (!isStageDownloadLayerIsPrefab) {
				stageDownloadLayer = stageDownloadLayerPrefab.GetComponent<VegasSlotsStageDownloadLayer> ();

			} else {
				// Set the stage download layers.
				var stageDownloadLayerGO = Instantiate (stageDownloadLayerPrefab);
				stageDownloadLayerGO.transform.parent = transform;
				stageDownloadLayerGO.transform.localPosition = Vector3.zero;
				stageDownloadLayer = stageDownloadLayerGO.GetComponent<VegasSlotsStageDownloadLayer> ();
				stageDownloadLayerGO.SetActive (false);
			}

			if(_downloadIndication != null)
			{
				downloadIndication = _downloadIndication;
			}

		}

		void OnMachinePress()
		{
			if(machineName == COMING_SOON)
			{
				return;
			}
			if(!isDownloading)
			{
				if(!stageLocked)
				{
					onMachinePress(machineName);
				}
				else
				{
					machineLockLayer.Show();
				}
			}
		}

		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}

		public void updateLockState(bool isLocked)
		{
			stageLocked = isLocked;
			button.enabled = true;
			GetComponent<Collider>().enabled = true;

			// what to do when the machine is locked
			if(isLocked)
			{
				if(downloadIndicationScript != null)
				{
					downloadIndicationScript.gameObject.SetActive(false);
				}
				GetComponent<tk2dUISoundItem>().enabled = false;
				GetComponent<tk2dUITweenItem>().enabled = false;
				machineLockLayer.SetLockLayer(lockedString);
				if(fadeLayer != null)
				{
					if(fadeLayer.color.a < 0.30f)
					{
						fadeLayer.color = new Color(1,1,1, 0.30f);
					}
				}
			}

			machineLockLayer.gameObject.SetActive(isLocked);
		}

		public void setButtonStatus(bool enabled)
		{
			// Locked tiles ignore this, so their button stays enabled for the lock feedback.
			if(!stageLocked)
			{
				button.enabled = enabled;
			}
		}

		void ShowMachineLockedPopup()
		{
		}

		void OnMachineLockedPopupClose()
		{
			button.enabled = true;
		}

		public void setStageDownloadProgress(float progress)
		{
			stageDownloadLayer.SetProgress(progress);	
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();
			isDownloading = false;
			// A failed download shows again the indicator that onStageDownloadStarted hid.
			if(!downloadSucceeded)
			{
				if(downloadIndicationScript != null)
				{
					downloadIndicationScript.Show();
				}
			}
		}

		public void onStageDownloadStarted()
		{
			if(downloadIndicationScript != null)
			{
				downloadIndicationScript.Hide();
			}
			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}

		/// <summary>
		/// Only true starts the download visuals; false changes nothing.
		/// </summary>
		public void setStageDownloadStatus(bool isDownloading)
		{
			if(isDownloading)
				onStageDownloadStarted();
		}

		/// <summary>
		/// Grows from zero in three 0.15 s steps, to 1.05, then 0.95, then 1.0: 0.45 s in total.
		/// </summary>
		public void RunPopOutAnimation()
		{
			this.gameObject.transform.localScale = Vector3.zero;
			GoTweenChain chain = new GoTweenChain();

			GoTween popOut = this.gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f));
			GoTween popScale = this.gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1.0f));
			GoTween full = this.gameObject.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f));


			chain.append(popOut);
			chain.append(popScale);
			chain.append(full);

			chain.play();
		}

		/// <summary>
		/// Goes up to 1.05, then shrinks to zero: 0.3 s in total.
		/// </summary>
		public void RunPopInAnimation()
		{
			GoTweenChain chain = new GoTweenChain();

			GoTween popOut = this.gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f));
			GoTween popScale = this.gameObject.transform.scaleTo(0.15f, Vector3.zero);


			chain.append(popOut);
			chain.append(popScale);

			chain.play();
		}

		public bool canBeSkipped() {
			// The tile counts as skippable only while no download is running.
			return isDownloading == false;
		}

		void OnDestroy()
		{
			button.OnClick -= OnMachinePress;
		}

		private MachineSettings buttonMachineSettings;

		public GameObject ProgressiveJackpotGameObject;
		public ITextComponent m_ProgressiveJackpotText;

		public MachineSettings getMachineSettings() {
			if (buttonMachineSettings != null) {
				return buttonMachineSettings;
			}
			return null;
		}

		public void onGoldenJackpotChanged(long amount)
		{
			if (hasProgressiveJackpots && m_ProgressiveJackpotText != null ) {
				m_ProgressiveJackpotText.text = Tools.getNumericFormatString (amount);
			}
		}

		public void adjustBannerAlpha(float alphaValue)
		{
			// The fade alpha is 0.9 minus alphaValue, and a locked tile caps alphaValue at 0.60,
			// so its fade stays at 0.30 or more. Example: 0.8 gives a fade of 0.1 when unlocked
			// and 0.3 when locked.
			if(stageLocked && alphaValue > 0.60f)
			{
				alphaValue = 0.60f;
			}
			if(fadeLayer != null)
			{
				fadeLayer.color = new Color(1,1,1, 0.9f - alphaValue);
			}
		}
	}
}
