/*
 * Plays the sprite animator's clip four times in a fixed rhythm, waiting long, long, short, then a
 * random 2 to 3.5 long delays, and repeats forever. With the defaults the waits are 1 s, 1 s, 0.2
 * s, then 2 to 3.5 s.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TMPro;


public class toadCrockAnimation : MonoBehaviour {
	
	private tk2dSpriteAnimator animator;
	public float longDelay = 1f;
	public float shortDelay = 0.2f;

	// Use this for initialization
	void Start () {
		animator = GetComponent<tk2dSpriteAnimator>();
		StartCoroutine(animationRoutine());
	}

	private IEnumerator animationRoutine(){
		animator.Play();
		yield return new WaitForSeconds(longDelay);
		animator.Play();
		yield return new WaitForSeconds(longDelay);
		animator.Play();
		yield return new WaitForSeconds(shortDelay);
		animator.Play();
		yield return new WaitForSeconds(longDelay * UnityEngine.Random.Range(2f,3.5f));
		// A new coroutine starts just before this one ends, so only one loop runs at a time.
		restartRoutine();
	}

	private void restartRoutine(){
		StartCoroutine(animationRoutine());
	}

}
