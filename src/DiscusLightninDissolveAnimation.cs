using System.Linq;
using UnityEngine;

// The script animates the lightning effect of the discus
public class DiscusLightninDissolveAnimation : MonoBehaviour {

	private static readonly string _FadeOut = "_FadeOut";

	// A material component.
	private Material material;
	// The time component.
	private float startTime;

	private void Awake(){
		material = gameObject.GetComponent<SpriteRenderer> ().material;
	}

	private void Start(){
		startTime = Time.time;
	}

	private void Update(){
		// Fade value rises from 0 to 1 over 0.15 seconds, then falls to 0 by 0.3 seconds and stays
		// there.
		material.SetFloat (_FadeOut, Mathf.Max (1f - Mathf.Abs (Time.time - startTime - 0.15f) / 0.15f, 0f));
	}
}
