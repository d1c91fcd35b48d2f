/*
 * Abstract MonoBehaviour display contract: Init takes a machine name plus download, play and close
 * callbacks, and callers then report download start, progress, failure and completion and toggle
 * its buttons.
 */
using System;
using UnityEngine;

namespace MelriRia {
  public abstract class AbstractQueuedSmallStageUnlockDisplay: MonoBehaviour {
    public abstract void Init(string machine, Action stageDownload, Action stagePlay, Action onClose);
    public abstract void onStageDownloadStarted();
    public abstract void onDownloadFailed();
    public abstract string machine { get; }
    public abstract void onDownloadProgressChange(float progress);
    public abstract void enableButtons();
    public abstract void disableButtons();
    public abstract void onDownloadCompleted();
  }
}
