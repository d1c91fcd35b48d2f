/*
 * On start, fades the TextMeshPro on this object to alphaToFadeTo over durationOfFade seconds
 * using a Go tween.
 */
using UnityEngine;

namespace MelriRia
{
	public class FadeTextMeshAnimation : MonoBehaviour 
	{

		public float alphaToFadeTo;
		public float durationOfFade;
		
		private TMPro.TextMeshPro tm;
		
		void Awake()
		{
			tm = GetComponent<TMPro.TextMeshPro>();
		}

		// Use this for initialization
		void Start () 
		{
			GoTween fadeToOrignal = tm.Fade(durationOfFade, alphaToFadeTo);
			Go.addTween(fadeToOrignal);
		}
		
	}
}
