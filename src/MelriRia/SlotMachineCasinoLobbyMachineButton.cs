/*
 * One machine tile in the lobby. It reports clicks through onMachinePress with its machineName,
 * shows a lock overlay with stored text and level when locked, and drives its download overlay.
 * The stageLocked flag makes setButtonStatus leave a locked tile alone, so general enable and
 * disable calls from the lobby don't unlock it. init must run before updateLockState(true) so the
 * lock layer gets the right text and level.
 */
using UnityEngine;
using System;

namespace MelriRia {
public class SlotMachineCasinoLobbyMachineButton : MonoBehaviour
{
	const string COMINGSOON = "comingsoon";

	public tk2dUIItem button;
	public string machineName;
	public Action<string> onMachinePress;
	public SlotMachineCasinoLobbyStageDownload stageDownloadLayer;
	public SlotMachineCasinoLobbyLockLayer machineLockLayer;
	public GameObject stageDownloadLayerGameobject;
	public GameObject machineLockLayerGameObject;

	string lockedString;
	int level;
	tk2dSprite m_themeSprite;
	bool stageLocked;
	AssetBundleConfiguration stageConfiguration;
	bool isDownloading;

	/// <summary>
	/// The tile named comingsoon starts with its button disabled and all others start enabled. The
	/// theme sprite found in this object or its children is set to full opacity.
	/// </summary>
	void Awake()
	{
		button.OnClick += onButtonPress;
		m_themeSprite = GetComponentInChildren<tk2dSprite>();
		if (machineName.Equals(COMINGSOON) == false)
		{
			button.enabled = true;
		}
		else
		{
			button.enabled = false;
		}
		m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1);
	}

	void onButtonPress()
	{
		onMachinePress(machineName);
	}
	
	void Update()
	{
	}

	void Start()
	{
	}

	public void init(string lockedString, int level)
	{
		this.lockedString = lockedString;
		this.level = level;
	}

	/// <summary>
	/// Locking disables the button and dims the theme sprite to alpha 0.7 with its RGB kept.
	/// Unlocking enables it and restores alpha 1. The lock layer object's active state always
	/// follows isLocked.
	/// </summary>
	public void updateLockState(bool isLocked)
	{
		stageLocked = isLocked;

		if(isLocked)
		{
			button.enabled = false;
			if(m_themeSprite != null)
			{
				m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 0.7f);
			}
			machineLockLayer.SetText(lockedString);
			machineLockLayer.SetLevel(level);
		}
		else
		{
			button.enabled = true;
			if (m_themeSprite != null)
			{
				m_themeSprite.color = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, 1);
			}
		}

		machineLockLayer.gameObject.SetActive(isLocked);
	}

	public void setButtonStatus(bool enabled)
	{
		if(stageLocked == false)
		{
			button.enabled = enabled;
		}
	}

	void ShowMachineLockedPopup()
	{

	}

	void OnMachineLockedPopupClose()
	{
		button.enabled = true;
	}

	public void setStageDownloadProgress(float progress)
	{
		stageDownloadLayer.SetProgress(progress);
	}

	/// <summary>
	/// Re-enables the button whatever the outcome, and ignores both arguments. It then plays the
	/// overlay's exit animation and clears the downloading flag.
	/// </summary>
	public void onStageDownloadCompleted(bool downloadSucceeded, string resultString)
	{
		button.enabled = true;
		stageDownloadLayer.FinishDownloadSequence();
		isDownloading = false;
	}

	public void onStageDownloadStarted()
	{
		button.enabled = false;
		stageDownloadLayer.StartDownloadSequence();
		isDownloading = true;
	}

	/// <summary>
	/// Only true has an effect. It starts the same sequence as onStageDownloadStarted, disabling
	/// the button.
	/// </summary>
	public void setStageDownloadStatus(bool isDownloading)
	{
		if(isDownloading)
		{
			onStageDownloadStarted();
		}
	}

	/// <summary>
	/// Grows the tile from zero scale to 1.05, then 0.95, then 1, in three 0.15 steps (0.45 in
	/// total).
	/// </summary>
	public void RunPopOutAnimation()
	{                                                       
		gameObject.transform.localScale = Vector3.zero;

		GoTweenChain chain = new GoTweenChain();

		chain.append(Go.to(gameObject.transform, 0.15f, new GoTweenConfig().scale(new Vector3(1.05f, 1.05f, 1))));   
		chain.append(Go.to(gameObject.transform, 0.15f, new GoTweenConfig().scale(new Vector3(0.95f, 0.95f, 1))));
		chain.append(Go.to(gameObject.transform, 0.15f, new GoTweenConfig().scale(new Vector3(1f, 1f, 1))));
		chain.play();
	}
	
	/// <summary>
	/// Swells to 1.05 and then shrinks to zero, in two 0.15 steps (0.3 in total).
	/// </summary>
	public void RunPopInAnimation()
	{
		GoTweenChain chain = new GoTweenChain();

		chain.append(Go.to(gameObject.transform, 0.15f, new GoTweenConfig().scale(new Vector3(1.05f, 1.05f, 1))));
		chain.append(Go.to(gameObject.transform, 0.15f, new GoTweenConfig().scale(Vector3.zero)));
		chain.play();
	}

	/// <summary>
	/// True while a download is running, between onStageDownloadStarted and
	/// onStageDownloadCompleted.
	/// </summary>
	public bool canBeSkipped()
	{
		return isDownloading;
	}

	void OnDestroy()
	{
		button.OnClick -= onButtonPress;
	}

	public GameObject createBigThemePrefab()
	{
		return null;
	}
}
}
