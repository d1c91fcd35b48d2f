/*
 * Tracks one asset bundle download: it gathers the distinct holder keys attached to the bundle and
 * relays progress and completion to subscribers of its two events, each tagged with the bundle
 * name. reportFailure and reportSuccess build a completion record and pass it through
 * setCompletionStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class AssetBundleDownloadProcess
    {
        public string assetBundleName;
        List<string> HolderKeys = new List<string>();

        public AssetBundleDownloadProcess(string bundleName)
        {
            this.assetBundleName = bundleName;
        }

        public event Action<string, float> reportProgress;
        public event Action<string, AssetBundleManager.DownloadCompletionInfo> OnDownloadComplete;

        /// <summary>
        /// Duplicates are ignored, so each holder appears once.
        /// </summary>
        public void AddHolderKey(string HolderKey)
        {
            if (!HolderKeys.Contains(HolderKey))
            {
                HolderKeys.Add(HolderKey);
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller change this process's key
        /// set.
        /// </summary>
        public List<string> getHolderKeys()
        {
            return HolderKeys;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void setProgress(float progress)
        {
            if (this.reportProgress != null)
            {
                this.reportProgress(this.assetBundleName, progress);
            }
        }
        public void reportFailure(bool isLocalDownload)
        {
            AssetBundleManager.DownloadCompletionInfo info = new AssetBundleManager.DownloadCompletionInfo();
            info.bundleName = this.assetBundleName;
            info.localDownload = isLocalDownload;
            info.result = AssetBundleManager.DownloadCompletionResult.DownloadFailed;
            this.setCompletionStatus(info);
        }
        public void reportSuccess(bool isLocalDownload)
        {
            AssetBundleManager.DownloadCompletionInfo info = new AssetBundleManager.DownloadCompletionInfo();
            info.bundleName = this.assetBundleName;
            info.localDownload = isLocalDownload;
            info.result = AssetBundleManager.DownloadCompletionResult.DownloadSucceeded;
            this.setCompletionStatus(info);
        }

        /// <summary>
        /// Handlers receive this process's bundle name as the first argument, whatever
        /// info.bundleName holds.
        /// </summary>
        public void setCompletionStatus(AssetBundleManager.DownloadCompletionInfo info)
        {
            if (this.OnDownloadComplete != null)
            {
                this.OnDownloadComplete(this.assetBundleName, info);
            }
        }
    }
}
