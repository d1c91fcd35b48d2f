/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class IChapterContainer : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
