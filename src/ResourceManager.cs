/*
 * Loads prefabs, sounds and text assets by name for a request tag, looking first in a loaded asset
 * bundle for the tag, then in a Resources folder named after it, then in the bundles and folders
 * the stage configuration requires for it, and last at the Resources root. It also maps the device
 * language name to a language code and, each frame, switches LocalizationManager to that code when
 * it is supported and not yet loaded, raising onLanguageChange. One instance is exposed through
 * sharedManager, set in Awake.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using MelriRia;

public class ResourceManager : MonoBehaviour
{
    public string debugLocal;

    private IEnumerator internetConnectionTestCoroutine;

    /// <summary>
    /// Holds English language names, matched against the system name rather than against codes; a
    /// listed language falls back to English.
    /// </summary>
    public List<string> unsupportedLanguages = new List<string>();

    /// <summary>
    /// Maps English language names, as reported by the system, to the codes passed to
    /// LocalizationManager.
    /// </summary>
    Dictionary<string, string> languageDictionary = new Dictionary<string, string>()
    {
        {"English", "en"},
        {"Spanish", "es"},
        {"German", "de"},
        {"French", "fr"},
        {"Italian", "it"},
        {"Russian", "ru"},
        {"Turkish", "tr"},
        {"Portuguese", "pt-BR"},
        {"Chinese", "zh-CHS"},
        {"Japanese", "ja"},
    };

    private static ResourceManager instance;

    /// <summary>
    /// Null until a ResourceManager has run Awake; a later Awake replaces the instance.
    /// </summary>
    public static ResourceManager sharedManager
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Raised after each language switch made in Update, with EventArgs.Empty.
    /// </summary>
    public EventHandler onLanguageChange;

    //awake
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs every frame, so a device language change is picked up without a restart; the comparison
    /// with LoadedLanguage keeps it from switching again to the code already loaded.
    /// </summary>
    void Update()
    {
        string currentDeviceLanguage = getLanguageCode(MelriRia.LocalizationManager.sharedManager.GetSystemLanguageEnglishName());

        if (MelriRia.LocalizationManager.sharedManager.IsLanguageSupported(currentDeviceLanguage)
            && MelriRia.LocalizationManager.sharedManager.LoadedLanguage != currentDeviceLanguage)
        {
            MelriRia.LocalizationManager.sharedManager.ChangeLanguage(currentDeviceLanguage);
            Debug.Log("changed language to:" + currentDeviceLanguage);
            if (this.onLanguageChange != null)
            {
                this.onLanguageChange(this, EventArgs.Empty);
            }
        }
    }

    private string getLanguageCode(string languageName)
    {
        string code = "en";
        // Unknown or excluded names give "en": "Japanese" maps to "ja", while "Korean", or
        // "Japanese" listed in unsupportedLanguages, maps to "en".
        if (languageDictionary.ContainsKey(languageName) && !unsupportedLanguages.Contains(languageName)) //unsupported languages
        {
            code = languageDictionary[languageName];
        }
        return code;
    }

    public string getDeviceLanguageCode()
    {
        return getLanguageCode(MelriRia.LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
    }

    public GameObject LoadPrefab(string name)
    {
        return LoadPrefab(name, string.Empty);
    }

    /// <summary>
    /// Loads a prefab asynchronously if the prefab cannot be found, a log error will be produced and the returned prefab will be null
    /// </summary>
    /// <param name="name">Prefab name</param>
    /// <param name="requestTag">The request tag (If the request tag is empty, it will ignore assetbundles)</param>
    /// <param name="onPrefabLoad">Called with the prefab requested</param>
    public void LoadPrefabAsync(string name, string requestTag, Action<GameObject> onPrefabLoad)
    {
        StartCoroutine(AsyncPrefabLoadRoutine(requestTag, name, onPrefabLoad));
    }

    /// <summary>
    /// Follows the same search order as LoadPrefab but waits on each asynchronous request;
    /// onPrefabLoad is called exactly once, with null when every place fails.
    /// </summary>
    IEnumerator AsyncPrefabLoadRoutine(string requestTag, string name, Action<GameObject> onPrefabLoad)
    {
        GameObject prefab;

        if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
        {
            AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
            var loadRequestFromBundle = loadedBundle.LoadAssetAsync(name, typeof(GameObject));
            yield return loadRequestFromBundle;

            prefab = (GameObject)loadRequestFromBundle.asset;
            if (prefab != null)
            {
                onPrefabLoad.Invoke(prefab);
                yield break;
            }
        }

        // For name "Coin" and tag "stage2", the path tried here is "stage2/Coin".
        string prefabName = requestTag + "/" + name;
        var loadRequestFromRequestFolder = Resources.LoadAsync<GameObject>(prefabName);
        yield return loadRequestFromRequestFolder;

        prefab = (GameObject)loadRequestFromRequestFolder.asset;
        if (prefab != null)
        {
            onPrefabLoad.Invoke(prefab);
            yield break;
        }

        // Falls back to the bundles the configuration requires for this tag, skipping the tag
        // itself, which was already tried.
        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if (requirements != null)
        {
            foreach (string req_bundle_str in requirements.getRequiredAssetBundles())
            {
                if (req_bundle_str != requestTag)
                {
                    if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                    {
                        AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
                        var loadRequestFromBundle = loadedBundle.LoadAssetAsync(name, typeof(GameObject));
                        yield return loadRequestFromBundle;

                        prefab = (GameObject)loadRequestFromBundle.asset;
                        if (prefab != null)
                        {
                            onPrefabLoad.Invoke(prefab);
                            yield break;
                        }
                    }

                    // Runs even when that bundle is loaded but lacks the prefab, so each required
                    // tag gets both a bundle try and a Resources try.
                    var loadRequestFromRequiredResources = Resources.LoadAsync<GameObject>(req_bundle_str + "/" + name);
                    yield return loadRequestFromRequiredResources;

                    prefab = (GameObject)loadRequestFromRequiredResources.asset;
                    if (prefab != null)
                    {
                        onPrefabLoad.Invoke(prefab);
                        yield break;
                    }
                }
            }
        }

        // Last resort: the bare name at the Resources root; a null result here is still passed to
        // the callback.
        var loadRequest = Resources.LoadAsync<GameObject>(name);
        yield return loadRequest;

        prefab = (GameObject)loadRequest.asset;
        if (prefab == null)
        {
            LogManager.sharedManager.LogError("could not find prefab: " + name + " using request Tag:" + requestTag);
        }

        onPrefabLoad.Invoke(prefab);
    }

    /// <summary>
    /// Loads a prefab, if the prefab cannot be found, a log error will be produced and the returned prefab will be null
    /// </summary>
    /// <param name="name">Prefab name</param>
    /// <param name="requestTag">The request tag (If the request tag is empty, it will ignore assetbundles)</param>
    /// <returns>The prefab requested</returns>
    public GameObject LoadPrefab(string name, string requestTag)
    {
        GameObject prefab;

        // The null check keeps a null tag out of the bundle lookup.
        if (requestTag != null && AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
        {
            AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
            prefab = (GameObject)loadedBundle.LoadAsset(name, typeof(GameObject));
            if (prefab != null)
            {
                return prefab;
            }
        }

        // Tag "stage2" and name "Coin" give "stage2/Coin"; a null tag gives "/Coin", because
        // concatenating null adds nothing.
        string prefabName = requestTag + "/" + name;
        prefab = Resources.Load<GameObject>(prefabName);
        if (prefab != null)
        {
            return prefab;
        }

        // Each tag the stage configuration requires, other than requestTag, is tried as a bundle
        // and then as a Resources folder, in the listed order, returning at the first hit.
        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if (requirements != null)
        {
            foreach (string req_bundle_str in requirements.getRequiredAssetBundles())
            {
                if (req_bundle_str != requestTag)
                {
                    if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                    {
                        AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
                        prefab = (GameObject)loadedBundle.LoadAsset(name, typeof(GameObject));
                        if (prefab != null)
                        {
                            return prefab;
                        }
                    }

                    prefab = Resources.Load<GameObject>(req_bundle_str + "/" + name);
                    if (prefab != null)
                    {
                        return prefab;
                    }
                }
            }
        }

        // Searched last, so tagged and required versions win over a root copy with the same name.
        prefab = Resources.Load<GameObject>(name);
        if (prefab == null)
        {
            LogManager.sharedManager.LogError("could not find prefab: " + name + " using request Tag:" + requestTag);
        }

        return prefab;
    }

    /// <summary>
    /// Loads a sound clip, if the sound cannot be found, a log error will be produced and the returned prefab will be null
    /// </summary>
    /// <param name="name">Audio clip name</param>
    /// <param name="requestTag">The request tag (If the request tag is empty, it will ignore assetbundles)</param>
    /// <returns>The audio clip requested</returns>
    public AudioClip LoadSound(string name, string requestTag)
    {
        AudioClip sound;

        if (AssetBundleManager.instance.loadedAssetBundles.ContainsKey(requestTag))
        {
            AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[requestTag].bundle;
            sound = (AudioClip)loadedBundle.LoadAsset(name, typeof(AudioClip));
            if (sound != null)
            {
                return sound;
            }
        }

        string prefabName = requestTag + "/" + name;
        sound = Resources.Load<AudioClip>(prefabName);

        if (sound != null)
        {
            return sound;
        }

        StageRequirements requirements = GameConfig.data.getStageRequirements(requestTag);
        if (requirements != null)
        {
            foreach (string req_bundle_str in requirements.requiredAssetBundles)
            {
                // Both conditions gate only the bundle try; the Resources try below runs for every
                // listed tag, requestTag included.
                if (req_bundle_str != requestTag && AssetBundleManager.instance.loadedAssetBundles.ContainsKey(req_bundle_str))
                {
                    AssetBundle loadedBundle = AssetBundleManager.instance.loadedAssetBundles[req_bundle_str].bundle;
                    sound = (AudioClip)loadedBundle.LoadAsset(name, typeof(AudioClip));
                    if (sound != null)
                    {
                        return sound;
                    }
                }

                sound = Resources.Load<AudioClip>(req_bundle_str + "/" + name);
                if (sound != null)
                {
                    return sound;
                }
            }
        }

        // A missing clip is logged with its name only, not the tag, and null is returned.
        sound = Resources.Load<AudioClip>(name);
        if (sound == null)
        {
            LogManager.sharedManager.LogError("could not find audio clip: " + name);
        }

        return sound;
    }

    /// <summary>
    /// Loads a text asset, if the text cannot be found, a log error will be produced and the returned text asset will be null
    /// </summary>
    /// <param name="name">Text asset name</param>
    /// <param name="requestTag">The request tag</param>
    /// <returns>The text asset requested</returns>
    public TextAsset LoadTextAsset(string name, string requestTag)
    {
        // Text assets come only from the tag's Resources folder, with no bundle or root fallback.
        TextAsset textAsset;

        string assetPath = requestTag + "/" + name;
        textAsset = Resources.Load<TextAsset>(assetPath);

        // A missing asset is logged with its full path and null is returned to the caller.
        if (textAsset == null)
        {
            LogManager.sharedManager.LogError("could not find xml: " + assetPath);
        }

        return textAsset;
    }
}
