/*
 * Shows unlocked machines one at a time from a queue of names, each in a RetroStageUnlockDisplay
 * instantiated from a prefab under this object. Download start, progress and completion events
 * from the base class are forwarded to the active display only when they name its machine. The
 * display's download, play and close callbacks lead back to the base class's download and open
 * methods and to onDisplayClose. onDisplayClose shows the next queued name or destroys this object
 * once the queue is empty. Downloads never open the stage by themselves; the player presses play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class RetroSmallStageUnlock : SmallStageUnlock
    {
        [SerializeField]
        RetroStageUnlockDisplay m_RetroStageUnlockDisplayPrefab;
        RetroStageUnlockDisplay m_ActiveDisplay;
        /// <summary>
        /// Machine names waiting for display, kept in the order they were passed.
        /// </summary>
        Queue<string> m_PendingMachineUnlocks = new Queue<string>();

        /**
         * @inheritdoc
         */
        public override void ShowMachineUnlock(string[] machines)
        {
            foreach (string machine in machines)
                m_PendingMachineUnlocks.Enqueue(machine);

            // A new display starts only when none is open; otherwise the added names wait until
            // the current display closes.
            if (m_ActiveDisplay == null) {
                showNextUnlock();
            }
        }

        /**
         * @inheritdoc
         */
        public override void Construct(Player player, Action<string, IStageUnlock> onWillChangeStage)
        {
            base.Construct(player, onWillChangeStage);
        }

        /**
         *  Display the next pending machine unlock.
         */
        void showNextUnlock()
        {
            if (m_PendingMachineUnlocks.Count > 0) {
                var machine = m_PendingMachineUnlocks.Dequeue();
                // Init is called in the same frame as Instantiate, before the display's Start runs
                // and uses the machine name for its sprite.
                m_ActiveDisplay = Instantiate(m_RetroStageUnlockDisplayPrefab) as RetroStageUnlockDisplay;
                m_ActiveDisplay.transform.parent = this.transform;
                m_ActiveDisplay.Init(
                    machine,
                    () => {
                        // Each callback captures this machine's name, so it acts on its own
                        // machine even after later names are queued.
                        startOpenStageRequest(machine);
                    },
                    () => {
                        openStage(machine);
                    },
                    () => {
                        onDisplayClose();
                    }
                );
            }
        }

        /**
         * This method will be called after the `m_ActiveDisplay` has fully closed, and we can either:
         * 
         * a) display the next machine in queue
         * b) destroy this `RetroSmallStageUnlock` and continue with the normal flow
         */
        void onDisplayClose()
        {
            if (m_PendingMachineUnlocks.Count > 0) {
                showNextUnlock();
            } else {
                // With the queue empty, this whole object is destroyed, ending the unlock flow.
                GameObject.Destroy(gameObject);
            }
        }

        /**
         * @inheritdoc
         */
        protected override bool shouldOpenStageAfterDownload(AssetBundleManager.DownloadCompletionInfo downloadInfo)
        {
            // Returning false leaves opening the stage to the display's play button.
            return false;
        }

        /**
         * @inheritdoc
         */
        protected override void onStageDownloadStarted(string stageName)
        {
            // Events for any other stage are ignored, so a different machine's download does not
            // change this display.
            if (m_ActiveDisplay.machine == stageName) {
                m_ActiveDisplay.onStageDownloadStarted();
            }
        }

        /**
         * @inheritdoc
         */
        protected override void onDownloadProgressChange(string stageName, float progress)
        {
            if (m_ActiveDisplay.machine == stageName) {
                m_ActiveDisplay.onDownloadProgressChange(progress);
            }
        }

        /**
         * @inheritdoc
         */
        protected override void onDownloadCompleted(string stageName, bool downloadSucceeded, string downloadInfo)
        {
            // A failed download changes nothing here, so the display stays on its progress view
            // without a play button.
            if (downloadSucceeded && m_ActiveDisplay.machine == stageName) {
                m_ActiveDisplay.onDownloadCompleted();
            }
        }

        /**
         * @inheritdoc
         */
        public override void disableButtons()
        {
            // Forwarded to the active display, which closes itself instead of greying out play
            // once it has been open for five seconds.
            m_ActiveDisplay.disableButtons();
        }

        /**
         * @inheritdoc
         */
        public override void enableButtons()
        {
            m_ActiveDisplay.enableButtons();
        }
    }
}
