/*
 * Promotes one machine, chosen at random from the promotion data, and lets the player open it with
 * a Play button, showing download progress when its stage has to be fetched first. Construct must
 * run before Start, because it sets the data that every analytics report reads and creates the
 * StageOpener whose callbacks drive the screen. Each callback ignores events for any stage other
 * than the chosen one. When the stage is ready, openStage either hands the decision to an
 * onWillChangeStage listener, which may then call ChangeStage or ChangeStageCanceled, or changes
 * stage at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public sealed class MachinePromoScreen : MonoBehaviour, IPromotionScreen
	{
		private string m_MachineToOpen = "N/A";
		/// <summary>
		/// Cleared by Close and OnDestroy so that a remote download finishing afterwards does not
		/// open the stage.
		/// </summary>
		private bool m_ShouldEnterStageAfterDownload = true;
		private string m_InstanceId = "N/A";

		private Screen m_Screen;
		private StageOpener m_StageOpener;

		[SerializeField] private SpriteRenderer m_PromoImageRenderer;
		private bool m_EnteredStage = false;

		public Action<string, MachinePromoScreen> onWillChangeStage;

		private Player m_Player;
		private MachinePromoData m_Data;

		[SerializeField] private tk2dUIItem m_PlayBtn;
		[SerializeField] private GameObject m_DownloadProgressContainer;
		[SerializeField] private GameObject m_DownloadTextObject;
		private ITextComponent m_DownloadText;

		private void Awake()
		{
			m_DownloadProgressContainer.SetActive(false);
			m_PlayBtn.gameObject.SetActive(true);

			m_PlayBtn.OnClick += onPlayClick;

			m_Screen = GetComponent<Screen>();
			m_DownloadText = m_DownloadTextObject.GetComponent<ITextComponent>();
			// A fresh ID for each screen instance ties all of its analytics events together.
			m_InstanceId = Guid.NewGuid().ToString();
		}

		private void Start()
		{
			reportEvent(Reporter.MACHINE_PROMO_ACTION_SHOWN);
		}

		private void reportEvent(string action)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters(action, new Dictionary<string, string>()
				{
					{"saleid", m_Data.SaleId},
					{"placement", m_Data.Placement},
					{"type", m_Data.promotionType},
					{"stage_entered", m_MachineToOpen},
					{"instance_id", m_InstanceId}});
		}

		private void onPlayClick()
		{
			reportEvent(Reporter.MACHINE_PROMO_ACTION_CLICKED);
			m_StageOpener.startOpenStageRequest(m_MachineToOpen, m_Player);
		}

		private bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
		{
			if (m_MachineToOpen != downloadInfo.stageName)
				return false;

			// A local download opens the stage whatever the flag says, even after Close.
			if (downloadInfo.localDownload)
				return true;

			return m_ShouldEnterStageAfterDownload;
		}

		public void ChangeStage(string stageName)
		{
			if (stageName != m_MachineToOpen)
				return;

			reportEvent(Reporter.MACHINE_PROMO_ACTION_OPEN_STAGE);

			AdManager.instance.startTransition();
			SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
			m_StageOpener.openStage(stageName);
			m_EnteredStage = true;
			Destroy(gameObject);
		}

		private void openStage(string stageName)
		{
			if (stageName != m_MachineToOpen)
				return;

			// m_EnteredStage stops a second open once ChangeStage has run.
			if (!m_EnteredStage)
			{
				if (onWillChangeStage != null)
					onWillChangeStage(stageName, this);
				else
					ChangeStage(stageName);
			}
		}

		private void onStageDownloadStarted(string stageName)
		{
			if (stageName != m_MachineToOpen)
				return;

			m_DownloadProgressContainer.SetActive(true);
			m_PlayBtn.gameObject.SetActive(false);
			m_DownloadText.text = "0%";
		}

		private void onDownloadProgressChange(string stageName, float progress)
		{
			if (stageName != m_MachineToOpen)
				return;

			// The fraction is truncated, e.g. a progress of 0.456 shows as 45%.
			m_DownloadText.text = ((int)(progress * 100)).ToString() + "%";
		}

		private void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
		{
			if (stageName != m_MachineToOpen)
				return;
		}

		public void ChangeStageCanceled()
		{
			// Brings back the Play button that onStageDownloadStarted hid.
			m_PlayBtn.gameObject.SetActive(true);
		}

		private void OnDestroy()
		{
			m_StageOpener.Unsubscribe();

			m_ShouldEnterStageAfterDownload = false;
		}

		public void Construct(Texture2D backgroundImage, IPromotionData pd, Player player)
		{
			m_Player = player;
			m_StageOpener = new StageOpener(onDownloadCompleted, onStageDownloadStarted, onDownloadProgressChange, openStage, shouldOpenStageAfterDownload);
			m_Data = pd as MachinePromoData;

			// Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
			// can be picked.
			m_MachineToOpen = m_Data.Machines[UnityEngine.Random.Range(0, m_Data.Machines.Length)];
			m_PromoImageRenderer.sprite = Sprite.Create(backgroundImage, new Rect(0, 0, backgroundImage.width, backgroundImage.height), new Vector2(0.5f, 0.5f));
		}

		public void Close()
		{
			m_ShouldEnterStageAfterDownload = false;
			m_Screen.Close();
		}

	}
}
