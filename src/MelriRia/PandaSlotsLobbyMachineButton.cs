/*
 * Acts as one machine tile in the lobby, routing taps and long presses from its tk2dUIItem to
 * callbacks that pass machineName. A short press calls onMachinePress, or shows the lock tooltip
 * when the stage is locked, and does nothing while a download is running. Holding for timeTrashold
 * seconds opens the favourites popup, and its answers update IsFavoriteMachine and call
 * onMachineFavoritePress. The owner calls init to supply the lock text before updateLockState,
 * reports downloads through onStageDownloadStarted, setStageDownloadProgress and
 * onStageDownloadCompleted, and triggers the pop animations.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia{
public class PandaSlotsLobbyMachineButton : MonoBehaviour, ISwipeableAnimationObject
	{
		public tk2dUIItem button;
		public string machineName;
		/// <summary>
		/// Invoked without a null check, so it must be assigned before an unlocked press can reach
		/// OnMachinePress.
		/// </summary>
		public System.Action<string> onMachinePress;
		/// <summary>
		/// Invoked without a null check whenever the favourites popup reports an add or a remove.
		/// </summary>
		public System.Action<string, Lobby.eFavoriteMachineAction> onMachineFavoritePress;

		/// <summary>
		/// Null-checked; when a download starts it bounces, shrinks and is then destroyed.
		/// </summary>
		public GameObject downloadIndication { get; set; }


		public PandaSlotsLobbyStageDownloadLayer stageDownloadLayer;

		public PandaSlotsLobbyMachineLockLayer machineLockLayer;

		public GameObject stageDownloadLayerGameobject;

		public GameObject machineLockLayerGameObject;
		public GameObject ProgressiveJackpotGameObject;
		public ITextComponent m_ProgressiveJackpotText;
		public bool hasProgressiveJackpots;

		public GameObject highRollerIndic;

		public bool IsFavoriteMachine { get; set; }
		public string RequestTag { get; set; }
		/// <summary>
		/// Set by init and passed to the lock layer whenever updateLockState locks the button; null
		/// until init is called.
		/// </summary>
		private string lockedString;
		
		[SerializeField]
		private tk2dSprite m_themeSprite;
		
		public bool isDownloading { get; private set; }

		private bool stageLocked = false;


		/// <summary>
		/// Seconds the button must stay held before the favourites popup opens.
		/// </summary>
		private float timeTrashold = 0.7f;


		private AssetBundleConfiguration stageConfiguration;

		public float progJackpotTickCounter = 0.0f;
		private MachineSettings buttonMachineSettings;
		
		private void Awake()
		{
			isDownloading = false;

			button.OnDown += OnButtonDown;
			button.OnClick += OnMachinePress;
			
			// Falls back to the first tk2dSprite among the children when none is serialized.
			m_themeSprite = m_themeSprite ?? GetComponentInChildren<tk2dSprite>();
			button.enabled = true;
			// Keeps the sprite's RGB values and forces its alpha to fully opaque.
			m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1.0f);

			// Jackpot text and MachineSettings exist only for progressive tiles. The settings
			// prefab is loaded by machineName and parented under this button. Otherwise
			// buttonMachineSettings stays null and getMachineSettings returns null.
			if(ProgressiveJackpotGameObject != null)
			{
				ProgressiveJackpotGameObject.SetActive(hasProgressiveJackpots);
				if(hasProgressiveJackpots){
					m_ProgressiveJackpotText = ProgressiveJackpotGameObject.GetComponentInChildren<ITextComponent>();
					buttonMachineSettings = Instantiate((GameObject)ResourceManager.sharedManager.LoadPrefab("machineSettingsPrefab",this.machineName)).GetComponent<MachineSettings>();
					buttonMachineSettings.gameObject.transform.parent = this.transform;
				}
			}
	
		}

		private void OnMachinePress()
		{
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

		private void OnButtonDown()
		{
			StartCoroutine(buttonDownCoroutine());
		}

		/// <summary>
		/// Each press starts its own coroutine. After 0.7 seconds it checks that the button is
		/// still held. The popup opens for unlocked tiles, and for locked tiles only when they are
		/// already favourites, so a locked machine can be removed from favourites but never added.
		/// </summary>
		private IEnumerator buttonDownCoroutine()
		{
			yield return new WaitForSeconds(timeTrashold);
			if(button.IsPressed)
			{
				if((stageLocked && IsFavoriteMachine) || !stageLocked)
				{
					openFavoritePopup();
				}
			}
		}

		/// <summary>
		/// The popup prefab is loaded with RequestTag. The two callbacks below update
		/// IsFavoriteMachine before notifying the owner.
		/// </summary>
		private void openFavoritePopup()
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("AddToFavorite", RequestTag);
			GameObject machineFavoritesPopup = GameObject.Instantiate(prefab) as GameObject;
			PandaSlotsLobbyFavoritesScreen favoriteScreen  = machineFavoritesPopup.GetComponent<PandaSlotsLobbyFavoritesScreen>();
			favoriteScreen.SetupScreen(machineName, IsFavoriteMachine, onMachineAddedToFavorites, onMachineRemovedFromFavorites);
		}

		private void onMachineAddedToFavorites()
		{
			IsFavoriteMachine = true;
			onMachineFavoritePress(machineName, Lobby.eFavoriteMachineAction.AddedMachineToFavorites);
		}
		
		private void onMachineRemovedFromFavorites()
		{
			IsFavoriteMachine = false;
			onMachineFavoritePress(machineName, Lobby.eFavoriteMachineAction.RemovedMachineFromFavorites);
		}

		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}
		
		/// <summary>
		/// The button and collider are re-enabled in both states, so locked tiles still take
		/// presses that show the tooltip. Locking dims the theme sprite to white at 0.6 alpha, and
		/// unlocking restores plain white. For a BALANCE lock, the theme sprite and high-roller
		/// indicator are also hidden while locked, and the first outline mesh under the lock layer
		/// is dimmed the same way.
		/// </summary>
		public void updateLockState(bool isLocked)
		{
			stageLocked = isLocked;
			
			/**
			 * It might happen that if the login and  pressing the machine happens
			 * really quickly that the asset bundle has not been downloaded and
			 * the button can be pressed though it should be locked
			 */
			button.enabled = true;
			GetComponent<Collider>().enabled = true;

			if (isLocked)
			{
				if(m_themeSprite != null)
				{
					m_themeSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
				}
				machineLockLayer.SetLockLayer(lockedString);
			}
			else
			{
				if(m_themeSprite != null)
				{
					m_themeSprite.color = Color.white;
				}
			}
			
			if(m_themeSprite != null && machineLockLayer.lockType == ePandaLockType.BALANCE)
			{
				m_themeSprite.gameObject.SetActive(!isLocked);
				if(highRollerIndic != null)
				{
					highRollerIndic.gameObject.SetActive(!isLocked);
				}
				
				PandaLobbyButtonMeshAdjuster outlineMesh = machineLockLayer.GetComponentsInChildren<PandaLobbyButtonMeshAdjuster>(true)[0];
				if(outlineMesh != null){
					if (isLocked)
						outlineMesh.color = new Color(1.0f,1.0f,1.0f,0.6f);
					else
						outlineMesh.color = Color.white;
				}
			}
			
			machineLockLayer.gameObject.SetActive(isLocked);
		}

		/// <summary>
		/// Ignored while locked, so locked tiles stay enabled and presses still reach the lock
		/// tooltip.
		/// </summary>
		public void setButtonStatus(bool enabled)
		{
			if(!stageLocked)
				button.enabled = enabled;
		}
		
		private void ShowMachineLockedPopup()
		{
		}
		
		private void OnMachineLockedPopupClose()
		{
			button.enabled = true;
		}

		public void setStageDownloadProgress(float progress)
		{
			stageDownloadLayer.SetProgress(progress);
		}
		
		/// <summary>
		/// Clears isDownloading and hides the progress layer whatever downloadSucceeded says.
		/// </summary>
		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			stageDownloadLayer.FinishDownloadSequence();

			isDownloading = false;
		}
		
		/// <summary>
		/// The indicator grows to 1.2 over 0.1 seconds, shrinks to zero over 0.4 seconds and is
		/// then destroyed. Presses are ignored from here until onStageDownloadCompleted.
		/// </summary>
		public void onStageDownloadStarted()
		{
			if(downloadIndication != null)
			{
				GoTweenChain chain = new GoTweenChain();
				GoTween tween1 = downloadIndication.transform.scaleTo(0.1f, new Vector3(1.2f, 1.2f, 1f));
				GoTween tween2 = downloadIndication.transform.scaleTo(0.4f, Vector3.zero);
				
				chain.append(tween1).append(tween2);
				chain.setOnCompleteHandler((tween) => {
					Destroy(downloadIndication);
				});
				chain.play();
			}
			
			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}
		
		/// <summary>
		/// Only true has an effect; passing false does not end a running download.
		/// </summary>
		public void setStageDownloadStatus(bool isDownloading)
		{
			if (isDownloading)
			{
				this.onStageDownloadStarted();
			}
		}
		
		/// <summary>
		/// Grows from zero to 1.05, then to 0.95, then settles at 1.0, at 0.15 seconds per step,
		/// 0.45 seconds in all.
		/// </summary>
		public void RunPopOutAnimation()
		{
			gameObject.transform.localScale = Vector3.zero;
			GoTweenChain tweenChain = new GoTweenChain();
			tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f)));
			tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1.0f)));
			tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.0f, 1.0f, 1.0f)));
			tweenChain.play();
		}
		
		/// <summary>
		/// Starts from the current scale, overshoots to 1.05 and then shrinks to zero over 0.3
		/// seconds; the object stays active.
		/// </summary>
		public void RunPopInAnimation()
		{
			GoTweenChain tweenChain = new GoTweenChain();
			tweenChain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f)));
			tweenChain.append(gameObject.transform.scaleTo(0.15f, Vector3.zero));
			tweenChain.play();
		}
		
		public void onGoldenJackpotChanged(long amount)
		{
			if(hasProgressiveJackpots && m_ProgressiveJackpotText != null)
				m_ProgressiveJackpotText.text = Tools.getNumericFormatString(amount);
		}

		/// <summary>
		/// Skipping is refused only while a download is in progress.
		/// </summary>
		public bool canBeSkipped()
		{	
			return !isDownloading;
		}

		private void OnDestroy()
		{
			button.OnDown -= OnButtonDown;
			button.OnClick -= OnMachinePress;
		}

		public MachineSettings getMachineSettings()
		{
			if(buttonMachineSettings !=  null)
				return buttonMachineSettings;
			
			return null;
		}
	}

}
