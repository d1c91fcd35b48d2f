/*
 * Holds the Zeus sprite and three lightning sprites: Start hides the lightnings, and
 * StrikeWithLightnings flashes them one after another, each visible for 0.1 s with the given gap
 * between them.
 */
using UnityEngine;
using System.Collections;

public class Zeus : MonoBehaviour {

	public tk2dSprite lightning1;
	public tk2dSprite lightning2;
	public tk2dSprite lightning3;
	public tk2dSprite zeusSprite;
	// Use this for initialization
	void Start () {

		lightning1.GetComponent<Renderer> ().enabled = false;
		lightning2.GetComponent<Renderer> ().enabled = false;
		lightning3.GetComponent<Renderer> ().enabled = false;
		zeusSprite.GetComponent<Renderer> ().enabled = true;

	
	}

	public void StrikeWithLightnings (float withPeriodBetween) {
	
		StartCoroutine ("strikeWithLightnings", withPeriodBetween);
	}

	/// <summary>
	/// Example: the 0.1 s gap that MythologyBonus passes makes 0.5 s from the first flash to the
	/// last hide.
	/// </summary>
	private IEnumerator strikeWithLightnings (float withPeriodBetween) {

		lightning1.GetComponent<Renderer> ().enabled = true;
		yield return new WaitForSeconds (0.1f);
		lightning1.GetComponent<Renderer> ().enabled = false;
		yield return new WaitForSeconds (withPeriodBetween);

		lightning2.GetComponent<Renderer> ().enabled = true;
		yield return new WaitForSeconds (0.1f);
		lightning2.GetComponent<Renderer> ().enabled = false;
		yield return new WaitForSeconds (withPeriodBetween);

		lightning3.GetComponent<Renderer> ().enabled = true;
		yield return new WaitForSeconds (0.1f);
		lightning3.GetComponent<Renderer> ().enabled = false;
	}

}
