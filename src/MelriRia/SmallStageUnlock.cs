/*
 * Base component for a stage-unlock view that asks a StageOpener for a stage and enters it at most
 * once until Reset is called. Construct wires the subclass's abstract download hooks and openStage
 * into the StageOpener, so it must run before startOpenStageRequest or ChangeStage. When the
 * opener calls openStage, the stage change goes to the onWillChangeStage callback if one was
 * given, and otherwise straight to ChangeStage.
 */
using System;
using SmartLocalization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MelriRia
{
    public abstract class SmallStageUnlock : MonoBehaviour, IStageUnlock
    {
        public const string PREFAB_NAME = "SmallStageUnlock";
        private Action<string, IStageUnlock> onWillChangeStage;
        private StageOpener stageOpener;

        /// <summary>
        /// Set by ChangeStage and cleared only by Reset. While it is true, openStage ignores every
        /// request, so repeated download completions cannot enter a stage twice.
        /// </summary>
        private bool m_AlreadyEnteredStage = false;

        protected Player player;

        GameObject m_MachineUnlockPopup;

        public abstract void ShowMachineUnlock(string[] machines);

        protected abstract bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo);

        protected abstract void onStageDownloadStarted(string stageName);

        protected abstract void onDownloadProgressChange(string stageName, float progress);

        protected abstract void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo);

        public abstract void disableButtons();

        public abstract void enableButtons();


        public virtual void Construct(Player player, Action<string, IStageUnlock> _onWillChangeStage)
        {
            this.player = player;
            this.onWillChangeStage = _onWillChangeStage;
            this.stageOpener = new StageOpener(onDownloadCompleted, onStageDownloadStarted,
                onDownloadProgressChange, openStage, shouldOpenStageAfterDownload);
        }

        protected void openStage(string stageName)
        {
            if (m_AlreadyEnteredStage)
            {
                return;
            }

            if (this.onWillChangeStage != null)
            {
                this.onWillChangeStage(stageName, this);
            }
            else
            {
                this.ChangeStage(stageName);
            }
        }

        protected void startOpenStageRequest(string stageName)
        {
            this.stageOpener.startOpenStageRequest(stageName, this.player);
        }

        /// <summary>
        /// The opener exists only once Construct has run, so a component destroyed before that has
        /// nothing to unsubscribe.
        /// </summary>
        private void OnDestroy()
        {
            if (this.stageOpener != null)
            {
                this.stageOpener.Unsubscribe();
            }
        }

        public virtual void ChangeStage(string stageName)
        {
            AdManager.instance.startTransition();
            SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
            this.stageOpener.openStage(stageName);
            // Set after the opener call, so the flag blocks only later openStage calls, not the
            // stage change already in progress.
            m_AlreadyEnteredStage = true;
        }

        public virtual void Reset()
        {
            m_AlreadyEnteredStage = false;
        }
    }
}
