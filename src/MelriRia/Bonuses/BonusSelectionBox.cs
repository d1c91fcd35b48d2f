/*
 * Drives one selectable bonus box. A spin swaps the icon to a random different bonus every
 * intervalBetweenImages seconds until the stop button is pressed, then shows the result chosen by
 * the caller, plays a sound, waits one second and calls back. Sprite names are built from the box
 * type and the bonus name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
public enum BONUS_BOX_TYPE{ REGULAR_BOX, QUICK_BOX }
public class BonusSelectionBox : MonoBehaviour
{
	public BONUS_BOX_TYPE boxType;

	public tk2dUIItem boxButton;
	public tk2dUIItem stopButton;
	public tk2dSprite gameIconSprite;
	public tk2dSprite boxSprite;

	public float intervalBetweenImages = 0.1f;
	/// <summary>
	/// Only the stop button sets this flag, and nothing here clears it.
	/// </summary>
	bool wasStopped = false;

	void Awake ()
	{
		gameIconSprite.gameObject.SetActive (false);
		stopButton.gameObject.SetActive (true);

		boxSprite.SetSprite(getBoxStringForBoxType (false));

		stopButton.gameObject.SetActive (false);
		stopButton.OnClick += delegate() {
			wasStopped = true;
			stopButton.enabled = false;
		};
	}

	public void startRandomSpin (List<string> bonusesNames, string resultBonusName, AudioClip switchIconSound, AudioClip BonusSelectedSound, System.Action OnComplete)
	{
		boxSprite.SetSprite (getBoxStringForBoxType (true));
		stopButton.gameObject.SetActive (true);

		StartCoroutine (randomSpinRoutine (bonusesNames, resultBonusName, switchIconSound, BonusSelectedSound, OnComplete));
	}

	IEnumerator randomSpinRoutine (List<string> bonusesNames, string resultBonusName, AudioClip switchIconSound, AudioClip BonusSelectedSound, System.Action OnComplete)
	{
		stopButton.gameObject.SetActive (true);

		string spriteName = getIconStringForBonus (bonusesNames [Random.Range (0, bonusesNames.Count)]);
		gameIconSprite.SetSprite (spriteName);
		gameIconSprite.gameObject.SetActive (true);
		yield return new WaitForSeconds (intervalBetweenImages);

		// With only one distinct name there is nothing to cycle, so it goes straight to the result.
		while (wasStopped == false && bonusesNames.Exists (n => n != bonusesNames [0]))
		{
			SoundManager.sharedManager ().playEffect (switchIconSound);

			string newSpriteName = "";
			// The loop redraws until the icon differs from the current one; the while condition
			// ensures there are at least two distinct names, so this loop can end.
			do
			{
				newSpriteName = getIconStringForBonus (bonusesNames [Random.Range (0, bonusesNames.Count)]);
			}
			while (newSpriteName.Equals(spriteName));

			spriteName = newSpriteName;
			gameIconSprite.SetSprite (spriteName);
			yield return new WaitForSeconds (intervalBetweenImages);
		}

		// The icon is set to the caller's result whatever icon was shown when the spin stopped.
		gameIconSprite.SetSprite (getIconStringForBonus (resultBonusName));
		SoundManager.sharedManager ().playEffect (BonusSelectedSound);

		yield return new WaitForSeconds (1.0f);

		if (OnComplete != null)
			OnComplete ();
	}

	string getIconStringForBonus(string bonusName)
	{
		return string.Format ("{0}_BonusIcon", bonusName);
	}

	string getBoxStringForBoxType (bool isOpen)
	{
		string boxState = (isOpen ? "Opened" : "Closed");
		// For example, QUICK_BOX when open gives "QUICK_BOX_box-Opened".
		return string.Format ("{0}_box-{1}", boxType.ToString (), boxState);
	}
}
}
