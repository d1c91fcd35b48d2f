/*
 * Shows the Lucky Call screen for a Lucky Call win and reports the win amount when the screen
 * closes. DisplaySideExperience opens the screen at once if its asset bundle is loaded; otherwise
 * it first downloads the bundle. The bundle is unloaded when the screen closes, so each display
 * loads it again. All other displayer hooks are empty or return fixed defaults.
 */
using UnityEngine;
using System;
using SmartLocalization;

namespace MelriRia
{
    public class LuckyCallDisplay : ISideExperienceDisplayer
    {
		private Player m_Player;
		private string m_RequestTag;
        private bool m_IsReadyToDisplay;
        public LuckyCallDisplay(Player player, string requestTag)
        {
            m_Player = player;
            m_RequestTag = requestTag;
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {

        }

        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {

        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
			// Without the bundle the screen cannot be created, so the download's success callback
			// is what opens it.
			if (AssetBundleManager.instance.isAssetBundleLoaded(LuckyCallExperience.BUNDLE_NAME))
			{
				openScreen(win, onWinEnd);
			}
			else
			{
				// If the download fails, the screen is skipped and onWinEnd is still called.
				AssetBundleManager.instance.DownloadAssetBundle(LuckyCallExperience.BUNDLE_NAME,
					_progress =>
					{
					},
					() =>
					{
						openScreen(win, onWinEnd);
					},
					() =>
					{
						onWinEnd(win.getWinAmount());
					}
				);
			}
        }

		private void openScreen(IWin win, Action<long> onWinEnd)
		{
			// The player is handed to the screen together with the amount and the bundle name it
			// loads from.
			Screen screen = LuckyCallScreen.Create(win.getWinAmount(), LuckyCallExperience.BUNDLE_NAME, m_Player);
			// onWinEnd is called only from this close handler, so the win is reported after the
			// player dismisses the screen.
			screen.onClose += (_screen) =>
			{
				// Unloading on close releases the bundle between displays, so a later win goes
				// through the download path again.
				AssetBundleManager.instance.UnloadAssetBundle(LuckyCallExperience.BUNDLE_NAME, "DEFAULT");
				onWinEnd(win.getWinAmount());
			};
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // && short-circuits, so the cast to ISideExperienceWin happens only for
            // side-experience wins; LuckyCallWin is the type that reports this pair.
            return win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE && (win as ISideExperienceWin).getSideWinType() == SIDE_WIN_TYPE.LUCKY_CALL;
        }

        public bool shouldPromptProgressLossOnExit()
        {
            return false;
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit() { }

		public void onBetUpPressed() { }
        public void onBetDownPressed() { }
        public void onMaxBetPressed() { }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public bool shouldDisableQuickSpin
        {
            get
            {
                return false;
            }
        }

        public bool shouldDisableStopSpin
        {
            get
            {
                return false;
            }
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {
        }
    }
}
