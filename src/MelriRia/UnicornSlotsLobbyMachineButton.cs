/*
 * Controls one machine tile in the lobby. A click forwards machineName to onMachinePress, which
 * the lobby assigns. When the tile is locked, its sprite alpha drops to 0.7 and a lock layer shows
 * the caption and level given earlier to init. While the tile is locked, setButtonStatus has no
 * effect. A started download disables the button and shows the download layer until completion
 * enables it again. A tile named "comingsoon" starts disabled.
 */
using System;
using UnityEngine;
using MelriRia.GUI;

namespace MelriRia
{
	public class UnicornSlotsLobbyMachineButton : MonoBehaviour {

		const string COMINGSOON = "comingsoon";
	
		public	tk2dUIItem button;
		public string machineName;
		public System.Action<string> onMachinePress;
		public UnicornSlotsLobbyStageDownload stageDownloadLayer;
		public UnicornSlotsLobbyLockLayer machineLockLayer;

		public GameObject stageDownloadLayerGameobject;
		public GameObject machineLockLayerGameObject;

		private string lockedString;
		private int level;
		private tk2dSprite m_themeSprite;

		private bool stageLocked;
		private AssetBundleConfiguration stageConfiguration;
		private bool isDownloading;

		void Awake () {
			button.OnClick += onButtonPress;
			m_themeSprite = GetComponentInChildren<tk2dSprite>();

			if(!machineName.Equals(COMINGSOON)) {
				button.enabled = true;
			}
			else {
				button.enabled = false;
			}

			// Resets the sprite alpha to fully opaque, keeping its colour.
			m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1);
		}
		
		private void onButtonPress() {
			// onMachinePress must be set before the first click.
			onMachinePress(machineName);
		}

		void Update () {
		}

		void Start() {
		}

		/// <summary>
		/// Stores the caption and level that updateLockState shows when the tile becomes locked, so
		/// init should come before locking.
		/// </summary>
		public void init(string lockedString, int level) {
			this.lockedString = lockedString;
			this.level = level;
		}

		public void updateLockState(bool isLocked) {
			stageLocked = isLocked;

			if(isLocked) {
				button.enabled = false;

				if(m_themeSprite != null) {
					m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 0.7f);
				}

				machineLockLayer.SetText(lockedString);
				machineLockLayer.SetLevel(level);


			}
			else {
				button.enabled = true;
				if(m_themeSprite != null) {
					m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1);
				}
			}

			machineLockLayer.gameObject.SetActive(isLocked);
		}

		public void setButtonStatus(bool enabled) {
			if(!stageLocked) {
				button.enabled = enabled;
			}
		}

		private void ShowMachineLockedPopup() {
		}

		private void OnMachineLockedPopupClose() {
			button.enabled = true;
		}

		public void setStageDownloadProgress(float progress) {
			stageDownloadLayer.SetProgress(progress);
		}

		public void onStageDownloadCompleted(bool downloadSucceeded, string resultString) {
			button.enabled = true;
			stageDownloadLayer.FinishDownloadSequence();
			isDownloading = false;
		}

		public void onStageDownloadStarted() {
			button.enabled = false;
			stageDownloadLayer.StartDownloadSequence();
			isDownloading = true;
		}

		public void setStageDownloadStatus(bool isDownloading) {
			// Only starts the download display. A false value leaves the tile unchanged.
			if(isDownloading) {
				onStageDownloadStarted();
			}
		}

		/// <summary>
		/// Grows from zero to 1.05, shrinks to 0.95, then settles at 1.0, with 0.15 s per step and
		/// 0.45 s in all.
		/// </summary>
		public void RunPopOutAnimation() {
			gameObject.transform.localScale = Vector3.zero;
			
			GoTweenChain chain  = new GoTweenChain();
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f), false));	
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(0.95f, 0.95f, 1.0f), false));
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.00f, 1.00f, 1.0f), false));
			chain.play();
		}

		/// <summary>
		/// Grows to 1.05, then shrinks to zero over 0.3 s.
		/// </summary>
		public void RunPopInAnimation() {
			GoTweenChain chain = new GoTweenChain();
			chain.append(gameObject.transform.scaleTo(0.15f, new Vector3(1.05f, 1.05f, 1.0f), false));
			chain.append(gameObject.transform.scaleTo(0.15f, Vector3.zero, false));
			chain.play();
		}

		public bool canBeSkipped() {
			// True from onStageDownloadStarted until onStageDownloadCompleted.
			return isDownloading;
		}
		
		void OnDestroy() {
			button.OnClick -= onButtonPress;
		}
		
		public GameObject createBigThemePrefab() {
			return null;
		}
	}
}
