/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class IChallengeData : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
