/*
 * Shows and hides one loading screen prefab at a time and spawns stage loaders, as a lazily
 * created singleton. startLoading or startCoinStoreLoading instantiate a LoadingScreen and set
 * isLoading, and further start calls are ignored until stopLoading destroys it. The screen's
 * onTimeout event goes to onTimeoutReached, which runs the caller's timeout callback once and then
 * stops loading. LoadStage builds a fresh stage loader and forwards its animation-complete event
 * to the public onLoadingAnimationComplete field.
 */
using System;
using MelriRia;
using UnityEngine;

public class LoadingManager{

    public static LoadingManager instance;
	/// <summary>
	/// Guards the single screen: it is true from a successful start until stopLoading, so the
	/// screen fields are only touched while it holds.
	/// </summary>
	private bool isLoading = false;

	private LoadingScreen loadingScreen = null;
	private GameObject loadingScreenObject = null;
	
	/// <summary>
	/// Passed to ResourceManager when loading screen prefabs are loaded; call setResourceRequestTag
	/// before starting, otherwise the empty string is used.
	/// </summary>
	private string resourceRequestTag = string.Empty;
	public Action onLoadingAnimationComplete = null;

	private IStageLoader currentStageLoader = null;

	public LoadingManager ()
	{
	}

	public static LoadingManager sharedManager()
	{
		if(instance == null)
		{
			instance = new LoadingManager();
		}
		return instance;
	}


	public void setResourceRequestTag(string resourceRequestTag)
	{
		this.resourceRequestTag = resourceRequestTag;
	}

    Action onTimeOutResponse = null;

    public void startLoading(float timeout, string loadingText, Action onTimeOutResponse = null)
    {
		if(!isLoading)
        {

			GameObject loadingScreenPrefab = ResourceManager.sharedManager.LoadPrefab("LoadingScreen", resourceRequestTag);
			loadingScreenObject = GameObject.Instantiate(loadingScreenPrefab) as GameObject;
			loadingScreen = loadingScreenObject.GetComponent<LoadingScreen>();
			loadingScreen.timeout = timeout;
			loadingScreen.LoadingText = loadingText;
			// Subscribed here and removed again in stopLoading, so a destroyed screen no longer
			// reaches this manager.
			loadingScreen.onTimeout += onTimeoutReached;
			this.onTimeOutResponse = onTimeOutResponse;
			
			isLoading = true;
		}
	}

    public void startCoinStoreLoading(float timeout, string loadingText, Action onTimeOutResponse = null)
    {
        if(!isLoading)
        {
            GameObject loadingScreenPrefab = ResourceManager.sharedManager.LoadPrefab("CoinStoreLoadingScreen", resourceRequestTag);
            // If the coin store prefab is not found, this falls back to the generic LoadingScreen
            // through startLoading.
            if (loadingScreenPrefab != null)
            {
                loadingScreenObject = GameObject.Instantiate(loadingScreenPrefab) as GameObject;
                loadingScreen = loadingScreenObject.GetComponent<LoadingScreen>();
                loadingScreen.timeout = timeout;
                loadingScreen.LoadingText = loadingText;
                loadingScreen.onTimeout += onTimeoutReached;
                this.onTimeOutResponse = onTimeOutResponse;

                isLoading = true;
            }
            else
            {
                startLoading(timeout, loadingText, onTimeOutResponse);
            }
        }
    }

    public void SetLoadingScreneText(string newString)
    {
        if (isLoading)
        {
            loadingScreen.LoadingText = newString;
        }
    }

	private IStageLoader CreateStageLoader(string ResourceRequestTag)
	{
		GameObject stageLoaderPrefab = ResourceManager.sharedManager.LoadPrefab("StageLoader", ResourceRequestTag);
		GameObject stageLoaderObject = GameObject.Instantiate(stageLoaderPrefab) as GameObject;
		IStageLoader stageLoader = stageLoaderObject.GetComponent(typeof(IStageLoader)) as IStageLoader;
		return stageLoader;
	}



    public void LoadStage(string requestTag, string stageName, StageOpenTriggerType triggerType)
    {
        IStageLoader stageLoader = CreateStageLoader(requestTag);

        //register on step complete
        stageLoader.onLoadingAnimationComplete += runOnLoadingAnimationComplete;
        // The handler is attached before LoadStage runs, so a completion raised during that call
        // is still forwarded.
        stageLoader.LoadStage(stageName, triggerType);

        currentStageLoader = stageLoader;
    }

	/// <summary>
	/// Reads the public field when the event fires, so callers may assign or replace
	/// onLoadingAnimationComplete after calling LoadStage.
	/// </summary>
	private void runOnLoadingAnimationComplete()
	{
		if (onLoadingAnimationComplete != null) {
			onLoadingAnimationComplete ();
		}
	}

    public void stopLoading()
    {
		if(isLoading == true)
        {
			loadingScreen.onTimeout -= onTimeoutReached;
			GameObject.Destroy(loadingScreenObject);
			isLoading = false;
		}
	}

	private void onTimeoutReached()
    {
        if (onTimeOutResponse != null)
        {
            onTimeOutResponse();
            // Cleared after the first call, so one start gets at most one timeout response.
            onTimeOutResponse = null;
        }

		stopLoading();
	}
}
