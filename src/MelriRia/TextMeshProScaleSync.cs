/*
 * Copies the source text's font size to every listed text each frame.
 */
using UnityEngine;
namespace MelriRia
{
	public class TextMeshProScaleSync : MonoBehaviour
	{		
		public TMPro.TextMeshPro textMeshToSync;

		public TMPro.TextMeshPro[] textMeshes;
		
		// Update is called once per frame
		void Update ()
		{
			foreach (TMPro.TextMeshPro t in textMeshes)
			{
				t.fontSize = textMeshToSync.fontSize;
			}
		}
	}
}
