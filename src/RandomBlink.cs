/*
 * Shows blinkShades for 0.2 s after each random wait of 0.5 to 3 s, in an endless loop.
 * BlinkForSeconds stops that loop, shows the shades for the given time and then starts the loop
 * again, keeping the handle so the next call can stop the new loop.
 */
using UnityEngine;
using System.Collections;

public class RandomBlink : MonoBehaviour
{
	public GameObject blinkShades;
	Coroutine mainBlinkCoroutine;
	
	void Start ()
	{
		mainBlinkCoroutine = StartCoroutine( BlinkRoutine() );
	}

	IEnumerator BlinkRoutine(){
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f,3f));

			blinkShades.SetActive(true);

			yield return new WaitForSeconds(0.2f);

			blinkShades.SetActive(false);
		}		
	}

	public void BlinkForSeconds( float seconds ){
		StartCoroutine( blinkForSecondsRoutine( seconds ) );
	}

	IEnumerator blinkForSecondsRoutine(float seconds)
	{
		StopCoroutine( mainBlinkCoroutine );

		blinkShades.SetActive(true);
		yield return new WaitForSeconds(seconds);
		blinkShades.SetActive(false);

		mainBlinkCoroutine = StartCoroutine( BlinkRoutine() );

	}
}
