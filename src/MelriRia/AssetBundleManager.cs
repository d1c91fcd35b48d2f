/*
 * Loads asset bundles named by the game configuration, keeps them in memory and tracks who still
 * needs each one. A bundle whose configured version is newer than the cached copy or the stored
 * preference gets its address from the server and is downloaded. Otherwise it is loaded from the
 * local cache. Each load is one AssetBundleDownloadProcess in currentlyLoadingProcess, so later
 * requests for the same bundle join it. Loaded bundles sit in loadedAssetBundles with a set of
 * holder keys and are unloaded when the last key is released. Stages are loaded one bundle after
 * another, with combined progress and completion raised through the two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
    public class AssetBundleManager : MonoBehaviour
    {
        private static AssetBundleManager _instance = null;
        /// <summary>
        /// Holder key used whenever a caller gives none; it is the same string as the default
        /// parameter of UnloadAssetBundle and UnloadAssetBundleDelay, so both sides refer to one
        /// holder.
        /// </summary>
        private readonly string DEFAULT_HOLDER_KEY = "DEFAULT";

        /// <summary>
        /// Only used to build the server request that asks for a bundle's download address;
        /// SetPlayer must be called before any remote download.
        /// </summary>
        private IPlayer player;

        /// <summary>
        /// Set in OnDestroy so the instance getter does not build a fresh manager once this one has
        /// been destroyed.
        /// </summary>
        public static bool wasDestroyed = false;

        //*dictionary of bundle name and information on the download process
        private Dictionary<string, AssetBundleDownloadProcess> currentlyLoadingProcess = new Dictionary<string, AssetBundleDownloadProcess>();

        /// <summary>
        /// Bundle name to loaded bundle and its holder keys; an entry exists only after a
        /// successful load and is removed when its holder count reaches zero in UnloadAssetBundle.
        /// </summary>
        public Dictionary<string, AssetBundleHolder> loadedAssetBundles = new Dictionary<string, AssetBundleHolder>();
        /// <summary>
        /// Progress is a 0 to 1 value for a whole stage, keyed by stage name, not by bundle.
        /// </summary>
        public event System.Action<string, float> onDownloadProgressChange;
        /// <summary>
        /// Raised once per stage download, either on the first failing bundle or after the last
        /// bundle succeeds.
        /// </summary>
        public event System.Action<string, DownloadCompletionInfo> onDownloadCompleted;

        /// <summary>
        /// Queue of bundles still to preload; the head is the one in progress and OnComplete pops
        /// it.
        /// </summary>
        private List<AssetBundleConfiguration> bundlesToPreload;

        /// <summary>
        /// Builds the manager lazily on a new GameObject the first time it is asked for, unless a
        /// manager was already destroyed.
        /// </summary>
        public static AssetBundleManager instance
        {
            get
            {
                if (_instance == null && !wasDestroyed)
                {
                    _instance = Create();
                }
                return _instance;
            }

        }

        private static AssetBundleManager Create()
        {
            GameObject assetBundleGo = new GameObject("AssetBundleManager");
            AssetBundleManager nao = assetBundleGo.AddComponent<AssetBundleManager>();
            return nao;
        }


        void OnDestroy()
        {
            AssetBundleManager.wasDestroyed = true;
        }


        public void SetPlayer(IPlayer player)
        {
            this.player = player;
        }

        /// <summary>
        /// True when every bundle the stage requires counts as loaded by isAssetBundleLoaded; an
        /// empty list gives true.
        /// </summary>
        public bool isStagesAssetBundleLoaded(StageRequirements requirements)
        {
            return isAssetBundlesLoaded(requirements.getRequiredAssetBundles());
        }


        bool isAssetBundlesLoaded(List<string> assetBundles)
        {
            foreach (string requiredBundle in assetBundles)
            {
                if (!isAssetBundleLoaded(requiredBundle))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches each streaming bundle so it ends up in the local cache, then drops the in-memory
        /// copy as soon as it completes by releasing the default holder key; failures are ignored.
        /// </summary>
        public void DownloadRequiredStreamingBundles(StageRequirements requirements)
        {
            foreach (string reqBundle in requirements.requiredStreamingAssetBundles)
            {
                // Copy of the loop variable so each completion lambda unloads its own bundle, not
                // whichever name the loop ends on.
                string _reqBundle = reqBundle;
                DownloadAssetBundle(reqBundle,
                    _prog => { },
                    ()=>{ UnloadAssetBundle(_reqBundle); },
                    () => { });
                    
            }
        }

        #region PRELOAD_SECTION

        void Start()
        {
            // Preloading starts here, once, when the component starts.
            StartCoroutine(StartPreload());
        }

        IEnumerator StartPreload()
        {
            // The one second wait delays preloading after start-up, before the configuration list
            // is read.
            yield return new WaitForSeconds(1);
            // Only configurations flagged preload are queued, in configuration order.
            bundlesToPreload = GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS.FindAll(match => match.preload == true);
            if (0 < bundlesToPreload.Count)
            {
                AssetBundleConfiguration configuration = bundlesToPreload[0];
                PreloadBundle(configuration.name);
            }
        }

        /// <summary>
        /// Preloads under its own PRELOAD holder key and releases that key on completion, success
        /// or failure, so the bundle stays cached on disk but is unloaded from memory unless
        /// another holder keeps it; bundles that need no download are skipped.
        /// </summary>
        void PreloadBundle(string perloadBundleName)
        {
            string PRELOAD_KEY = "PRELOAD";
            if (needToDownloadAssetBundle(perloadBundleName))
            {
                this.DownloadAssetBundle(perloadBundleName,
                    PRELOAD_KEY,
                    (bunldeName, progress) => {
                    },
                    ( bundleName, info) =>
                    {
                        // Removing only the PRELOAD key keeps a bundle that a stage also requested
                        // during preloading, since the stage's key remains.
                        UnloadAssetBundle(bundleName, PRELOAD_KEY);
                        OnComplete();
                    });
            }
            else
            {
                OnComplete();
            }
        }

        /// <summary>
        /// Pops the bundle just handled and starts the next, so preloads run strictly one at a time
        /// until the queue is empty.
        /// </summary>
        void OnComplete()
        {
            if(0 < bundlesToPreload.Count)
                bundlesToPreload.RemoveAt(0);

            if (0 < bundlesToPreload.Count)
            {
                AssetBundleConfiguration configuration = bundlesToPreload[0];
                PreloadBundle(configuration.name);
            }
        }

        #endregion



        /// <summary>
        /// A version of zero or less means the bundle is not downloadable and always counts as
        /// loaded; a positive version counts as loaded only with an entry in loadedAssetBundles.
        /// </summary>
        public bool isAssetBundleLoaded(string bundleName)
        {
            AssetBundleConfiguration bundleConfiguration = getAssetBundleConfigurations(bundleName);
            if (0 < bundleConfiguration.getVersion() && !loadedAssetBundles.ContainsKey(bundleName)) return false;
            return true;
        }

        /// <summary>
        /// Linear search by exact name through the configured list; the first match wins, and an
        /// unknown name is logged and yields null.
        /// </summary>
        public AssetBundleConfiguration getAssetBundleConfigurations(string bundleName)
        {
            foreach (AssetBundleConfiguration conf in GameConfig.data.ASSET_BUNDLE_CONFIGURATIONS)
            {
                if (conf.name == bundleName)
                {
                    return conf;
                }
            }
            LogManager.sharedManager.LogError("could not find asset bundle configuration for requestd bundle:" + bundleName);
            return null;//*we should never get here
        }

        public bool needToDownloadStage(StageRequirements requirement)
        {
            foreach (string assetBundleName in requirement.getRequiredAssetBundles())
            {
                if (needToDownloadAssetBundle(assetBundleName)) return true;
            }
            return false;
        }

        /// <summary>
        /// Decides between a remote download and a local cache load for one bundle.
        /// </summary>
        public bool needToDownloadAssetBundle(string assetBundleName)
        {

            AssetBundleConfiguration bundleConfiguration = getAssetBundleConfigurations(assetBundleName);
            // Version zero bundles are never downloaded.
            if (0 == bundleConfiguration.getVersion()) return false;
            int bundleInPrefVersion = 0;
            
            // With no stored preference the stored version counts as 0, so any positive configured
            // version forces a download.
            if (PlayerPreferencesWriter.HasKey(assetBundleName + "Version"))
            {
                bundleInPrefVersion = PlayerPreferencesWriter.GetInt(assetBundleName + "Version");
            }
            // Both the Unity cache entry and the stored preference must match the configured
            // version; for example configured 3, cached 3 but preference 2 still returns true and
            // forces a download.
            bool needToDownload = !Caching.IsVersionCached(assetBundleName + ".unity3d", bundleConfiguration.getVersion()) || bundleInPrefVersion != bundleConfiguration.getVersion();
            return needToDownload;
        }

        /// <summary>
        /// The initial local flag is true only when no required bundle needs a remote download.
        /// </summary>
        public void DownloadAssetBundlesForStage(StageRequirements requirements)
        {
            startDownloadForBundleInStage(requirements, 0, !needToDownloadStage(requirements), null);
        }

        public void DownloadAssetBundlesForStage(StageRequirements requirements, Action<string, DownloadCompletionInfo> OnComplete)
        {
            startDownloadForBundleInStage(requirements, 0, !needToDownloadStage(requirements), OnComplete);
        }

       

        /// <summary>
        /// Counts, before anything starts, which required bundles need a remote download so
        /// progress can be spread over them, then starts the chain at the given index.
        /// </summary>
        private void startDownloadForBundleInStage(StageRequirements requirements, int bundleIndex, bool isLocalDownload, Action<string, DownloadCompletionInfo> OnComplete)
        {
            MultipleDownloadsData downloadsData = new MultipleDownloadsData();
            foreach (string assetBundleName in requirements.getRequiredAssetBundles())
            {
                if (needToDownloadAssetBundle(assetBundleName))
                {
                    downloadsData.addBundle(assetBundleName);
                }
            }
            startDownloadForBundleInStage(requirements, downloadsData, bundleIndex, isLocalDownload, OnComplete);
        }

        /// <summary>
        /// Loads required bundles one at a time: each completion callback starts the next index, a
        /// failure stops the chain and reports the stage as failed, and running past the last index
        /// reports success. Bundles already loaded complete synchronously, so the chain may recurse
        /// on one call stack.
        /// </summary>
        private void startDownloadForBundleInStage(StageRequirements requirements, MultipleDownloadsData downloadData, int bundleIndex, bool isLocalDownload, Action<string, DownloadCompletionInfo> OnComplete)
        {

            if (bundleIndex < requirements.getRequiredAssetBundles().Count)
            {

                string assetBundleName = requirements.getRequiredAssetBundles()[bundleIndex];
                this.DownloadAssetBundle(assetBundleName,
                    DEFAULT_HOLDER_KEY,
                    (bundleName, progress) =>
                {
                    // Remote downloads share the progress bar equally; with none or one the
                    // divisor stays 1.
                    int totalDownloads = 1;
                    if (1 < downloadData.numberOfRemoteDownloads)
                    {
                        totalDownloads = downloadData.numberOfRemoteDownloads;
                    }
                    // For example with 3 remote downloads, 1 already finished and the current
                    // bundle at 0.5, progress is 1/3 + 0.5/3 = 0.5.
                    float totalProgress = ((float)(downloadData.numberOfLoadedRemotes) / (float)totalDownloads) + (progress / totalDownloads);

                    if (onDownloadProgressChange != null)
                    {
                        onDownloadProgressChange(requirements.stageName, totalProgress);
                    }

                },
                (bundleName, info) =>
                {
                    // On failure the remaining bundles are not attempted.
                    if (info.result == DownloadCompletionResult.DownloadFailed)
                    {
                        info.stageName = requirements.stageName;

                        if (onDownloadCompleted != null)
                        {
                            onDownloadCompleted(requirements.stageName, info);
                        }

                        if (OnComplete != null)
                        {
                            OnComplete(requirements.stageName, info);
                        }
                    }
                    else
                    {
                        // The next index follows bundleIndex, the position of the bundle that
                        // completed.
                        int nextBundleIndex = bundleIndex + 1;
                        downloadData.removeBundle(bundleName);
                        // The local flag stays true only while every completed bundle reported a
                        // local load.
                        startDownloadForBundleInStage(requirements, downloadData, nextBundleIndex, isLocalDownload && info.localDownload, OnComplete);
                    }
                }
                );
            }
            else
            {
                // Reached only after every required bundle succeeded, or at once when the stage
                // requires none.
                DownloadCompletionInfo info = new DownloadCompletionInfo();
                info.stageName = requirements.stageName;
                info.result = DownloadCompletionResult.DownloadSucceeded;
                info.localDownload = isLocalDownload;

                if (onDownloadCompleted != null)
                {
                    onDownloadCompleted(requirements.stageName, info);
                }

                if (OnComplete != null)
                {
                    OnComplete(requirements.stageName, info);
                }
            }
        }

        /// <summary>
        /// Adds a holder to a bundle that is already loaded; a bundle not yet loaded is left alone,
        /// and repeating the same key has no further effect.
        /// </summary>
        public void HoldLoadedBundle(string bundle_name, string holder_key)
        {
            if (loadedAssetBundles.ContainsKey(bundle_name))
            {
                loadedAssetBundles[bundle_name].AddHolderKey(holder_key);
            }
        }

        /// <summary>
        /// Unlike UnloadAssetBundle this never unloads, even when the last key goes; a bundle left
        /// with no holders stays in memory until UnloadAssetBundle is called for it with any key.
        /// </summary>
        public void ReleaseLoadedBundle(string bundle_name, string holder_key)
        {
            if (loadedAssetBundles.ContainsKey(bundle_name))
            {
                loadedAssetBundles[bundle_name].RemoveHolderKey(holder_key);
            }
        }

        public void DownloadAssetBundle(string bundleName, System.Action<float> onProgress, System.Action onDownloadComplete, System.Action onDownloadFailed)
        {
            DownloadAssetBundle(bundleName, DEFAULT_HOLDER_KEY, onProgress, onDownloadComplete, onDownloadFailed);
        }

        /// <summary>
        /// Adapts the per-bundle callbacks to plain ones, dropping the bundle name from progress
        /// and choosing the failed or completed callback from the result.
        /// </summary>
        public void DownloadAssetBundle(string bundleName, string HolderKey, System.Action<float> onProgress, System.Action onDownloadComplete, System.Action onDownloadFailed)
        {
            DownloadAssetBundle(bundleName,
                HolderKey,
                (downloadedBundleName, progress) =>
                {
                    if (onProgress != null)
                        onProgress(progress);
                },
                (downloadedBundleName, completionInfo) =>
                {
                    // Only the completion for the requested bundle triggers the caller's
                    // callbacks.
                    if (downloadedBundleName == bundleName)
                    {
                        if (completionInfo.result == DownloadCompletionResult.DownloadFailed)
                        {
                            onDownloadFailed();
                        }
                        else
                        {
                            onDownloadComplete();
                        }
                    }
                }
                );

        }

        /// <summary>
        /// Three paths: join a load already running, answer at once from memory, or register a new
        /// process and load from the server address or the local cache.
        /// </summary>
        private void DownloadAssetBundle(string bundleName, string HolderKey, System.Action<string, float> reportProgress, System.Action<string, DownloadCompletionInfo> OnComplete)
        {
            // A joining request adds its holder key and callbacks to the running process and
            // receives the same progress and completion.
            if (isAssetBundleCurrentlyLoading(bundleName))//*handle multiple requests for the same asset bundle
            {
                LogManager.sharedManager.Log("Bundle  Already downloading");
                AssetBundleDownloadProcess process = currentlyLoadingProcess[bundleName];
                process.AddHolderKey(HolderKey);
                process.reportProgress += reportProgress;
                process.OnDownloadComplete += OnComplete;
                return;
            }

            else if (isAssetBundleLoaded(bundleName))//*asset bundle has alread been loaded and cached
            {
                // Already loaded: progress 1 and a local success are reported synchronously,
                // before this method returns.
                LogManager.sharedManager.Log("Bundle  Already Available");
                reportProgress(bundleName, 1f);
                DownloadCompletionInfo info = new DownloadCompletionInfo();
                info.result = DownloadCompletionResult.DownloadSucceeded;
                info.bundleName = bundleName;
                info.localDownload = true;
                OnComplete(bundleName, info);
                return;
            }

            AssetBundleConfiguration assetBundleConfiguration = getAssetBundleConfigurations(bundleName);
            bool needToDownload = needToDownloadAssetBundle(bundleName);

            AssetBundleDownloadProcess downloadProcess = new AssetBundleDownloadProcess(bundleName);
            downloadProcess.reportProgress += reportProgress;
            downloadProcess.OnDownloadComplete += OnComplete;
            // Registering before any asynchronous work lets a request arriving while the server is
            // asked for the address join this process instead of starting a second one.
            currentlyLoadingProcess.Add(bundleName, downloadProcess);
            
            if (needToDownload)
            {
                if (assetBundleConfiguration.name == bundleName)
                {
                    // With a version of zero no server request is sent.
                    if (assetBundleConfiguration.getVersion() != 0)
                    {
                        //*get the url for the bundle that should be downloaded
                        Dictionary<string, string> extraParameters = new Dictionary<string, string>();
                        extraParameters.Add("stage", bundleName);
                        ServerRequest downloadUrlRequest = Reporter.getStandardServerRequestWithParameters(player, extraParameters);
                        downloadUrlRequest.addField("stage_version", assetBundleConfiguration.getVersion());
                        // Asks the server for the download address of this bundle and version; the
                        // response must be JSON with a url field.
                        downloadUrlRequest.sendRequest("getupdates.php", (ServerResponse www) =>
                        {
                            JSONObject json = new JSONObject(www.text);
                            if (json)
                            {
                                string downloadUrl = json.GetField("url").str;
                                LogManager.sharedManager.Log("downloadURL=" + downloadUrl);
                                // Clears every older cached version before loading the new one.
                                RemovePreviousAsstBundleVersions(bundleName + ".unity3d", assetBundleConfiguration.getVersion());
                                IEnumerator loadRoutine = (loadAssetBundle(downloadUrl, bundleName, HolderKey, assetBundleConfiguration.getVersion(), false));
                                StartCoroutine(loadRoutine);
                            }
                            else
                            {
                                // A non JSON reply and a request failure both fail every joined
                                // caller and free the bundle name for a later retry.
                                currentlyLoadingProcess[bundleName].reportFailure(false);
                                currentlyLoadingProcess.Remove(bundleName);
                            }
                        }, (www) =>//*on failure
                        {
                            currentlyLoadingProcess[bundleName].reportFailure(false);
                            currentlyLoadingProcess.Remove(bundleName);
                        });
                    }
                }
            }
            else
            {
                // The cached copy is loaded by bundle name plus the .unity3d suffix and the
                // configured version, and reported as a local load.
                IEnumerator loadRoutine = (loadAssetBundle(bundleName + ".unity3d", bundleName, HolderKey, assetBundleConfiguration.getVersion(), true));
                StartCoroutine(loadRoutine);
            }
        }

        /// <summary>
        /// Unloads, through the default holder key, each bundle of the old stage that the new stage
        /// does not also require, so shared bundles stay loaded.
        /// </summary>
        public void unloadOldStageAndKeepNewStage(StageRequirements oldStageRequirements, StageRequirements newStageRequirement)
        {
            if (oldStageRequirements == null || newStageRequirement == null)
            {
                LogManager.sharedManager.LogWarnning("stage requirements were not found for unloading");
            }
            else
            {
                foreach (string assetBundleName in oldStageRequirements.getRequiredAssetBundles())
                {
                    bool bundleExistInNewStage = newStageRequirement.getRequiredAssetBundles().Contains(assetBundleName);
                    if (!bundleExistInNewStage)
                    {
                        UnloadAssetBundle(assetBundleName);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the delay and an unload callback for the given bundle and key to
        /// Tools.waitRoutine, run as a coroutine on this manager.
        /// </summary>
        public void UnloadAssetBundleDelay(float delay, string bundleName, string HolderKey = "DEFAULT")
        {
            StartCoroutine(Tools.waitRoutine(delay, () => { UnloadAssetBundle(bundleName, HolderKey); }));
        }


        /// <summary>
        /// Releases one holder key; the bundle is unloaded only when no holder key is left, and an
        /// unknown bundle name is a no-op.
        /// </summary>
        public void UnloadAssetBundle(string bundleName, string HolderKey = "DEFAULT")
        {
        
            LogManager.sharedManager.Log("Unload Bundle:" + bundleName);
            if (loadedAssetBundles.ContainsKey(bundleName))
            {
                AssetBundleHolder bundleHolder = loadedAssetBundles[bundleName];
                bundleHolder.RemoveHolderKey(HolderKey);
                if (bundleHolder.HolderCount == 0)
                {
                    // Unload(true) also destroys objects already loaded from the bundle.
                    bundleHolder.bundle.Unload(true);
                    loadedAssetBundles.Remove(bundleName);
                }
            }
        }

        /// <summary>
        /// Coroutine that drives one WWW load from cache or network, reports progress each frame,
        /// and on the end either stores the bundle and reports success or reports failure and
        /// removes the cached version.
        /// </summary>
        private IEnumerator loadAssetBundle(string url, string bundleName, string holderKey, int version, bool localDownload)
        {


            // Unity's cache must be ready before LoadFromCacheOrDownload is called.
            while (!Caching.ready)
                yield return null;
            DownloadCompletionInfo downloadInfo = new DownloadCompletionInfo();
            downloadInfo.bundleName = bundleName;
            downloadInfo.localDownload = localDownload;
            AssetBundleDownloadProcess downloadingProcess = currentlyLoadingProcess[bundleName];
            float currProgress = 0f;

            float referenceDownloadProgress = 0f;
            float referenceTestPointTime = Time.time;

            float lastProgressLogTime = Time.time;
            bool reportDownloadFailure = false;

            // The WWW is disposed when the coroutine leaves this block, including after a stall
            // failure.
            using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
            {

                while (!www.isDone)
                {
                    if (reportDownloadFailure == false)
                    {

                        currProgress = www.progress;
                        downloadingProcess.setProgress(currProgress);
                        //* following logic special case where the request is stopped and porogress stays the same
                        if (Time.time - lastProgressLogTime > 1.0f)
                        {
                            lastProgressLogTime = Time.time;
                            LogManager.sharedManager.Log(string.Format("Download progress for Asset Bundle {0}: {1} ", bundleName, currProgress));
                        }
                        // Stall check every 30 seconds: progress 0.42 at the reference point and
                        // still 0.42 thirty seconds later fails the load; 0.42 then 0.60 moves the
                        // reference to now and 0.60.
                        float elapsed = Time.time - referenceTestPointTime;
                        if (elapsed >= 30.0f)
                        {
                            float delta = currProgress - referenceDownloadProgress;
                            if (Mathf.Approximately(Mathf.Abs(delta), 0.0f))
                            {
                                reportDownloadFailure = true;
                                LogManager.sharedManager.LogError("WWW download stuck will terminate");
                            }
                            else
                            {
                                referenceTestPointTime = Time.time;
                                referenceDownloadProgress = currProgress;
                            }
                        }

                        // After a stall failure the loop keeps yielding until the WWW finishes but
                        // does no more work, and the result is ignored.
                        if (reportDownloadFailure == true)
                        {
                            currentlyLoadingProcess.Remove(bundleName);
                            downloadingProcess.reportFailure(localDownload);
                            RemoveAssetBundleFromCache(url, version);
                        }
                    }
                    yield return null;
                }
                if (reportDownloadFailure == false)
                {
                    if (www.error != null)
                    {
                        Debug.LogError("WWW download had an error:" + www.error + " at url:" + www.url);
                        currentlyLoadingProcess.Remove(bundleName);

                        downloadingProcess.reportFailure(localDownload);
                        RemoveAssetBundleFromCache(url, version);
                    }
                    else
                    {
                        AssetBundle bundle = www.assetBundle;
                        AssetBundleDownloadProcess downloadProcess = currentlyLoadingProcess[bundleName];
                        // Holder keys from every request that joined this process are copied in,
                        // so each joined caller must release its own key.
                        AssetBundleHolder bundleHolder = new AssetBundleHolder(bundle, holderKey);
                        foreach (string progressHolderKey in downloadingProcess.getHolderKeys())
                        {
                            bundleHolder.AddHolderKey(progressHolderKey);
                        }
                        // Stored before success is reported so completion callbacks, such as the
                        // preload release, already find the bundle loaded.
                        loadedAssetBundles.Add(bundleName, bundleHolder);
                        // Records the version for needToDownloadAssetBundle, so the next check
                        // with the same configured version finds no download needed.
                        PlayerPreferencesWriter.SetInt(bundleName + "Version", version);
                        PlayerPreferencesWriter.Save();
                        LogManager.instance.Log(string.Format("bundle {0} download completed", bundleName));

                        downloadingProcess.reportSuccess(localDownload);
                    }
                    // The process is removed only after the success callbacks ran, so requests
                    // made inside them still join it.
                    currentlyLoadingProcess.Remove(bundleName);
                }
            }
        }

        /// <summary>
        /// Clears versions 0 through version minus one; for version 3 that is 0, 1 and 2.
        /// </summary>
        private void RemovePreviousAsstBundleVersions(string url, int version)
        {
            for (int i = 0; i < version; i++)
            {
                RemoveAssetBundleFromCache(url, i);
            }
        }

        private void RemoveAssetBundleFromCache(string url, int version)
        {
            const uint nonZeroCrcToPreventRedownload = 305402420;

            if (Caching.IsVersionCached(url, version))
            {
                WWW.LoadFromCacheOrDownload(url, version, nonZeroCrcToPreventRedownload);
            }
        }

        /// <summary>
        /// True when any required bundle of the stage has a process running.
        /// </summary>
        public bool isStageCurrentlyLoading(StageRequirements requirements)
        {
            List<string> assetBundleNames = requirements.getRequiredAssetBundles();
            foreach (string aBundle in assetBundleNames)
            {

                if (isAssetBundleCurrentlyLoading(aBundle))
                {
                    return true;
                }
            }
            return false;
        }

        private bool isAssetBundleCurrentlyLoading(string bundleName)
        {
            return currentlyLoadingProcess.ContainsKey(bundleName);
        }

        /// <summary>
        /// Tracks how many of a stage's remote downloads have finished, for progress reporting.
        /// </summary>
        public class MultipleDownloadsData
        {
            public int numberOfRemoteDownloads { get; private set; }
            List<string> remoteBundles;

            public MultipleDownloadsData()
            {
                remoteBundles = new List<string>();
            }

            /// <summary>
            /// Removing a name that was never added, such as a locally loaded bundle, changes
            /// nothing.
            /// </summary>
            public void removeBundle(string name)
            {
                remoteBundles.Remove(name);
            }

            /// <summary>
            /// Duplicate names are counted once; the total only grows.
            /// </summary>
            public void addBundle(string name)
            {
                if (!remoteBundles.Contains(name))
                {
                    remoteBundles.Add(name);
                    numberOfRemoteDownloads++;
                }
            }


            /// <summary>
            /// For example after adding A, B and C the total is 3, and after removing A this
            /// returns 1.
            /// </summary>
            public int numberOfLoadedRemotes
            {
                get
                {
                    return numberOfRemoteDownloads - remoteBundles.Count;
                }
            }


        }

        /// <summary>
        /// Reference count for one loaded bundle, made of distinct holder keys.
        /// </summary>
        public class AssetBundleHolder
        {
            List<string> HolderKeys = new List<string>();

            public AssetBundleHolder(AssetBundle assetBundle, string holderKey)
            {
                AddHolderKey(holderKey);
                this.bundle = assetBundle;
            }

            public AssetBundle bundle { get; private set; }

            public int HolderCount
            {
                get
                {
                    return HolderKeys.Count;
                }
            }

            /// <summary>
            /// A key already present is ignored, so one key needs only one release.
            /// </summary>
            public void AddHolderKey(string holderKey)
            {
                if (!HolderKeys.Contains(holderKey))
                    HolderKeys.Add(holderKey);
            }

            public void RemoveHolderKey(string holderKey)
            {
                HolderKeys.Remove(holderKey);
            }
        }




        public enum DownloadCompletionResult { DownloadSucceeded, DownloadFailed }

        /// <summary>
        /// A struct, so callers that set stageName change their own copy only.
        /// </summary>
        public struct DownloadCompletionInfo
        {
            public string bundleName;
            public string stageName;
            public bool localDownload;
            public DownloadCompletionResult result;

        }



    }

}
