/*
 * Loads images by URL into Texture2D objects, first from the HTTP cache of the BestHTTP library
 * and otherwise from the network. Requests for a URL already being loaded are queued in
 * currentlyLoading behind the first one, and when it ends every queued caller receives the same
 * texture or a failure. Loads start an 8 by 8 texture that decoding resizes, so a texture still 8
 * by 8 afterwards marks the load as failed. One manager is used through the instance property, and
 * destroying it starts cache maintenance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using BestHTTP.Caching;

namespace MelriRia
{
    public class CachingManager : MonoBehaviour
    {
        /// <summary>
        /// URL to the callers waiting on it; an entry exists only while its first request is
        /// loading.
        /// </summary>
        private Dictionary<string, CachingManagerDownloadRequests> currentlyLoading = new Dictionary<string, CachingManagerDownloadRequests>();
        private static CachingManager globalCachingManager;
        private int countForWebGL = 0;

        /// <summary>
        /// Creates a manager on a new GameObject when none is registered yet.
        /// </summary>
        public static CachingManager instance
        {
            get
            {
                if (globalCachingManager == null)
                {
                    globalCachingManager = Create() as CachingManager;
                }
                return globalCachingManager;
            }
        }
        /// <summary>
        /// Returns the registered manager without creating one, so it can be null.
        /// </summary>
        public static CachingManager SharedCachingManager()
        {
            return globalCachingManager;
        }
        void Start()
        {
            // Awake and Start both register this component, so a manager placed in a scene also
            // becomes the global one.
            globalCachingManager = this;
        }

        void Awake()
        {
            globalCachingManager = this;
        }

        /// <summary>
        /// On destroy the HTTP cache is trimmed to entries newer than 14 days and at most 100 *
        /// 1024 * 1024 = 104,857,600 bytes.
        /// </summary>
        void OnDestroy()
        {
             double NumDaysToKeepInCache = 14;
            ulong MaxClientCacheSizeInBytes = 100*1024*1024;

            HTTPCacheService.BeginMaintainence(
                new HTTPCacheMaintananceParams(
                    TimeSpan.FromDays( NumDaysToKeepInCache ),
                    MaxClientCacheSizeInBytes ));
        }

        /// <summary>
        /// Holds one URL and its texture once loaded; texture stays null until then.
        /// </summary>
        public class TextureRequest
        {
            public TextureRequest(string url)
            {
                this.url = url;
                this.texture = null;
            }

            public void setTexture(Texture2D texture)
            {
                this.texture = texture;
            }

            public string url { get; private set; }

            public Texture2D texture
            {
                get; private set;
            }

        }

        /// <summary>
        /// Loads several images and calls onComplete once every slot has a texture; any failing
        /// image calls onFaliure with the original sender, once per failure, and an empty array
        /// calls neither.
        /// </summary>
        public void LoadImagesFromCacheOrWeb(string[] imagesUrl, object sender, Action<TextureRequest[], object> onComplete, Action<object> onFaliure)
        {
            TextureRequest[] requests = new TextureRequest[imagesUrl.Length];
            int i = 0;
            foreach (string url in imagesUrl)
            {
                requests[i] = new TextureRequest(url);
                // The slot index is passed as the sender so the callback knows which request it
                // answers.
                LoadImageFromCacheOrWeb(url, i,
                (Texture2D texture, object internalSender) =>
                {
                    int index = (int)internalSender;
                    requests[index].setTexture(texture);
                    bool wasAllComplete = true;
                    foreach (TextureRequest currRequest in requests)
                    {
                        // A slot can still be null here, because a cache hit completes
                        // synchronously inside this loop before later slots are created.
                        if (currRequest == null || currRequest.texture == null)
                        {
                            wasAllComplete = false;
                            break;
                        }
                    }

                    if (wasAllComplete)
                    {
                        onComplete(requests, sender);
                    }
                },
                (object internalSender) =>
                {
                    onFaliure(sender);
                });
                i++;
            }
        }

        /// <summary>
        /// Starts the loading coroutine; the result arrives only through the callbacks.
        /// </summary>
        public void LoadImageFromCacheOrWeb(string imageURL, object sender, Action<Texture2D, object> onComplete, Action<object> onFaliure = null)
        {
            StartCoroutine(LoadImageFromCacheOrWebRoutine(imageURL, sender, onComplete, onFaliure));
        }

        IEnumerator LoadImageFromCacheOrWebRoutine(string imageURL, object sender, Action<Texture2D, object> onComplete, Action<object> onFaliure)
        {
            // An empty URL fails at once, and a URL already loading only queues the caller, whose
            // callbacks run when the first load ends.
            lock (this)
            {
                if (String.IsNullOrEmpty(imageURL))
                {
                    LogManager.sharedManager.LogError("CachingManger:Got request to load a null image url");
                    onFaliure(sender);
                    yield break;
                }

                CachingManagerDownloadRequests requestsForURl = null;
                if (currentlyLoading.ContainsKey(imageURL))
                {
                    currentlyLoading.TryGetValue(imageURL, out requestsForURl);
                    requestsForURl.onCompletes.Add(onComplete);
                    requestsForURl.sender.Add(sender);
                    requestsForURl.onFailures.Add(onFaliure);

                    yield break;
                }
                else
                {
                    requestsForURl = new CachingManagerDownloadRequests();
                    requestsForURl.onCompletes.Add(onComplete);
                    requestsForURl.sender.Add(sender);
                    requestsForURl.onFailures.Add(onFaliure);
                    currentlyLoading.Add(imageURL, requestsForURl);
                }
            }
            // 8 by 8 placeholder; LoadImage replaces its size when decoding succeeds, which
            // isValidTexture relies on.
            Texture2D texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);

            // A cache hit reads the stored body and decodes it without yielding.
            if (HTTPCacheService.HasEntity(new Uri(imageURL)))
            {
                HTTPCacheFileInfo cacheEntity = HTTPCacheService.GetEntity(new Uri(imageURL));
                int bodyLength;
                using (Stream cacheStream = cacheEntity.GetBodyStream(out bodyLength))
                {
                    byte[] downloadedData = new byte[bodyLength];
                    cacheStream.Read(downloadedData, 0, bodyLength);
                    texture.LoadImage(downloadedData);
                }
            }
            else
            {
                HTTPManager.UseAlternateSSLDefaultValue = false;
                HTTPRequest downloadJob = new HTTPRequest(new System.Uri(imageURL));
                downloadJob.Send();
                // Waits for the HTTP request to end before reading its state.
                yield return StartCoroutine(downloadJob);

                if (downloadJob.State == BestHTTP.HTTPRequestStates.Finished)
                {
                    // An unsuccessful response leaves the placeholder unchanged, so it ends in the
                    // failure path.
                    if (downloadJob.Response.IsSuccess)
                    {
                        texture.LoadImage(downloadJob.Response.Data);
                    }
                }
                else
                {
                    string failureMessage = downloadJob.Exception != null ? downloadJob.Exception.Message : downloadJob.State.ToString();
                    LogManager.instance.LogError("could not get image:" + imageURL + ", message:" + failureMessage);
                }
            }

            // An image that really is 8 by 8 also takes the failure path.
            if (!isValidTexture(texture))
            {
                failAllPendingRequestsForURL(imageURL);
                yield break;
            }
            completeAllPendingRequestsForURL(texture, imageURL);
            texture = null;
            yield break;
        }

        /// <summary>
        /// Checks a file under the persistent data path named after the URL's hash code; the loader
        /// above reads the BestHTTP cache instead.
        /// </summary>
        public bool hasImageInCache(string imageURL)
        {
            int hashCode = imageURL.GetHashCode();
            string path = Application.persistentDataPath + "/asset" + hashCode;
            if (File.Exists(path))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Reads the whole file at the path and decodes it into a texture that LoadImage resizes
        /// from its 4 by 4 start.
        /// </summary>
        private Texture2D LoadImageFromCache(string path)
        {
            //Read the texture bytes from the file in the path
            using (FileStream fileStream = new FileStream(@path, FileMode.Open))
            {
                using (BinaryReader binaryReader = new BinaryReader(fileStream))
                {
                    FileInfo fileInfo = new FileInfo(@path);
                    byte[] bytes = binaryReader.ReadBytes((int)fileInfo.Length);

                    Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                    texture.LoadImage(bytes);
                    return texture;
                }
            }
        }

        /// <summary>
        /// Takes the waiting list and removes the URL first, so a callback that asks for the same
        /// URL starts a new load; callers without a failure callback are skipped.
        /// </summary>
        private void failAllPendingRequestsForURL(string imageURL)
        {
            lock (this)
            {
                CachingManagerDownloadRequests requests = null;
                currentlyLoading.TryGetValue(imageURL, out requests);
                currentlyLoading.Remove(imageURL);
                for (int i = 0; i < requests.onFailures.Count; i++)
                {
                    if (requests.onFailures[i] != null)
                    {
                        requests.onFailures[i](requests.sender[i]);
                        requests.sender[i] = null;
                        requests.onCompletes[i] = null;
                        requests.onFailures[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Hands one texture to every waiting caller in request order and clears each slot after
        /// its call.
        /// </summary>
        private void completeAllPendingRequestsForURL(Texture2D texture, string imageURL)
        {
            lock (this)
            {
                CachingManagerDownloadRequests requests = null;
                currentlyLoading.TryGetValue(imageURL, out requests);
                currentlyLoading.Remove(imageURL);
                for (int i = 0; i < requests.onCompletes.Count; i++)
                {
                    if (requests.onCompletes[i] != null)
                    {

                        requests.onCompletes[i](texture, requests.sender[i]);
                        requests.sender[i] = null;
                        requests.onCompletes[i] = null;
                        requests.onFailures[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Any size other than the 8 by 8 start counts as decoded.
        /// </summary>
        private bool isValidTexture(Texture2D texture)
        {
            return !(texture.width == 8 && texture.height == 8);
        }

        private static CachingManager Create()
        {
            GameObject temp = new GameObject("Caching Manager");
            return temp.AddComponent<CachingManager>();
        }
    }
}
