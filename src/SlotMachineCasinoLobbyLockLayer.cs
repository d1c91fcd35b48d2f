/*
 * Stores the level and text for a locked machine tile. When its lock button is clicked, it spawns
 * the locked-screen popup and passes it the stored level.
 */
using UnityEngine;
using System.Collections;
using MelriRia;

public class SlotMachineCasinoLobbyLockLayer : MonoBehaviour 
{
	public tk2dUIItem lockButton;
	public GameObject lockedScreenPopUp;

	int _levelNum;
	string _text;

	void Awake()
	{
		lockButton.OnClick += onLockClick;
	}

	void onLockClick()
	{
		// Each click makes a new popup. The level is the value last given to SetLevel, or 0 if
		// SetLevel was never called.
		GameObject popupObject = Instantiate(lockedScreenPopUp) as GameObject;
		SlotMachineLockedLayerPopUpScript slotPopup = popupObject.GetComponent<SlotMachineLockedLayerPopUpScript>();

		slotPopup.setLevelText(_levelNum);
	}

	public void Show()
	{
		StartCoroutine(ShowPopupCoroutine());
	}
	
	IEnumerator ShowPopupCoroutine()
	{
		yield return null;
	}

	public void SetText(string text)
	{
		_text = text;
	}

	public void SetLevel(int level)
	{
		_levelNum = level;
	}

	void OnDestroy()
	{
		lockButton.OnClick -= onLockClick;
	}
}
