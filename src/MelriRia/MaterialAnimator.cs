using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Animates one float property of this renderer's material from a start to an end value over
	/// a duration when Play is called.
	/// </summary>
	public class MaterialAnimator : MonoBehaviour
	{
		public string propertyName = "_Progress";
		public float fromValue = 0f;
		public float toValue = 1f;
		public float duration = 1f;

		public void Play()
		{
			StartCoroutine(animate(GetComponent<Renderer>().material));
		}

		private IEnumerator animate(Material material)
		{
			for (float time = 0f; time < duration; time += Time.deltaTime)
			{
				material.SetFloat(propertyName, Mathf.Lerp(fromValue, toValue, time / duration));
				yield return null;
			}
			material.SetFloat(propertyName, toValue);
		}
	}
}
