/*
 * A lobby machine tile. A click calls `onMachinePress` with `machineName` when the stage is
 * unlocked and not downloading; when locked it shows the lock layer with `RequirementsForStage`.
 * `updateLockState` dims the theme sprite, and for balance locks hides it, using the text given
 * earlier to `init`. Download state moves through `onStageDownloadStarted`,
 * `setStageDownloadProgress` and `onStageDownloadCompleted`, with `isDownloading` blocking clicks
 * in between.
 */
using UnityEngine;

namespace MelriRia
{
	public class CleopatraSlotsLobbyMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public string machineName;
		public System.Action<string> onMachinePress;
		public CleopatraSlotsLobbyStageDownloadLayer stageDownloadLayer;
		public CleopatraSlotsLobbyMachineLockLayer machineLockLayer;
		public GameObject stageDownloadLayerGameobject;
		public GameObject highRollerIndic;

		/// <summary>
		/// Set through `init` and shown on the lock layer when the machine becomes locked.
		/// </summary>
		string lockedString;
		[SerializeField] tk2dSprite m_themeSprite;
		bool stageLocked;

		/// <summary>
		/// Created by the lobby GUI; shrunk away and destroyed when a download starts.
		/// </summary>
		public GameObject downloadIndication {get;set;}
		public StageRequirements RequirementsForStage {get;set;}
		public bool isDownloading {get; private set;}

		#region monobehaviour

		void Awake()
		{
			this.isDownloading = false;
			this.button.OnClick += this.OnMachinePress;
            // Falls back to the first `tk2dSprite` in the children when none was assigned.
            m_themeSprite = m_themeSprite ?? GetComponentInChildren<tk2dSprite>();
            this.setButtonStatus(true);
			// Forces full opacity at startup, whatever alpha the sprite had in the scene.
			m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1.0f);

			if (this.machineLockLayer != null)
			{
				this.machineLockLayer.init(m_themeSprite);
			}
		}

		void OnMachinePress()
		{
			// Clicks are dropped entirely while a download runs.
			if (!this.isDownloading)
			{
				if (!this.stageLocked)
				{
					// Called without a null check; the lobby GUI assigns it in its `Start`.
					this.onMachinePress(this.machineName);
				}
				else
				{
					this.machineLockLayer.Show(this.RequirementsForStage);
				}
			}
		}

		#endregion

		#region public functions

		public void init(string lockedString)
		{
			this.lockedString = lockedString;
		}

		public void updateLockState(bool isLocked)
		{
			this.stageLocked = isLocked;
            if (isLocked)
			{
				if (m_themeSprite != null)
				{
					// A locked machine is drawn at 0.8 alpha; unlocking restores opaque white.
					m_themeSprite.color = new Color(1, 1, 1, 0.8f);
				}

				machineLockLayer.SetLockLayer(lockedString);
			}
			else
			{
				if (m_themeSprite != null)
				{
					m_themeSprite.color = Color.white;
				}
			}

			// For balance locks the theme sprite and high-roller indicator are hidden outright
			// rather than dimmed, and the lock layer's mesh adjuster gets the same 0.8 alpha.
			if (m_themeSprite != null && machineLockLayer.lockType == ePandaLockType.BALANCE)
			{
				m_themeSprite.gameObject.SetActive(!isLocked);

				if (highRollerIndic != null)
				{
					highRollerIndic.gameObject.SetActive(!isLocked);
				}
				PandaLobbyButtonMeshAdjuster mesh = machineLockLayer.GetComponentsInChildren<PandaLobbyButtonMeshAdjuster>(true)[0];
				if (mesh != null)
				{
					if (isLocked)
					{
						mesh.color = new Color(1,1,1,0.8f);
					}
					else
					{
						mesh.color = Color.white;
					}
				}
			}

			// The lock layer is active exactly while the machine is locked.
			this.machineLockLayer.gameObject.SetActive(isLocked);

		}

		public void setButtonStatus(bool enabled)
		{
			this.button.enabled = enabled;
		}

		void OnMachineLockedPopupClose()
		{
			this.button.enabled = true;
		}

		public void setStageDownloadProgress(float progress)
		{
			this.stageDownloadLayer.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
		{
			// Called for both success and failure; either way presses are allowed again.
			this.stageDownloadLayer.FinishDownloadSequence();
			this.isDownloading = false;
		}

		public void onStageDownloadStarted()
		{
			if (this.downloadIndication != null)
			{
				GoTweenChain indicationTween = new GoTweenChain();
				// Pops the indicator up to 1.2× in 0.1 s, then shrinks it to zero over 0.4 s
				// before destroying it.
				GoTween popInTween = this.downloadIndication.transform.scaleTo(0.1f, new Vector3(1.2f, 1.2f, 1f));
				GoTween popOutTween = this.downloadIndication.transform.scaleTo(0.4f, Vector3.zero);
				indicationTween.append(popInTween).append(popOutTween);
				indicationTween.setOnCompleteHandler((tween) => 
				{
					Destroy(this.downloadIndication);
				});
				indicationTween.play();
			}
			this.stageDownloadLayer.StartDownloadSequence();
			// Set after starting the layer's sequence; from here until completion `OnMachinePress`
			// ignores clicks.
			this.isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading)
		{
			// Only a true value acts; false is ignored, since completion goes through
			// `onStageDownloadCompleted`.
			if (isDownloading == true)
			{
				this.onStageDownloadStarted();
			}
		}

		public void RunPopOutAnimation()
		{
			// Grows the tile from zero through 1.05 and 0.95 to 1, each step 0.15 s, for 0.45 s in
			// all.
			this.gameObject.transform.localScale = Vector3.zero;
			GoTweenChain popOutTweenChain = new GoTweenChain();
			popOutTweenChain.append(this.gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1f)));
			popOutTweenChain.append(this.gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1f)));
			popOutTweenChain.append(this.gameObject.transform.scaleTo(0.15f, new Vector3(1.00f, 1.00f, 1f)));
			popOutTweenChain.play();
		}

		public void RunPopInAnimation()
		{
			// Swells to 1.05 and then shrinks to zero, 0.15 s each.
			GoTweenChain popInTweenChain = new GoTweenChain();
			popInTweenChain.append(this.gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1f)));
			popInTweenChain.append(this.gameObject.transform.scaleTo(0.15f, Vector3.zero));
			popInTweenChain.play();
		}

		public bool isMachineLocked()
		{
			return this.stageLocked;
		}

		#endregion

		void OnDestroy()
		{
			this.button.OnClick -= OnMachinePress;
		}
	}
}
