/*
 * Shows download progress on a machine tile. StartDownloadSequence activates the layer at 0.
 * SetProgress writes the value into the material's "_FadeOut" float and shows it as a whole
 * percentage. FinishDownloadSequence deactivates the layer.
 */
using UnityEngine;

namespace MelriRia {
	public class PandaSlotsLobbyStageDownloadLayer : MonoBehaviour
	{
		[SerializeField]
		private GameObject progressObject;
		[SerializeField]
		private Renderer progressBarRenderer;
		private Material progressMaterial;
		
		private ITextComponent downloadText;

		private bool isDownloading;

		private const string FADEOUT_STRING = "_FadeOut";
		
		public void StartDownloadSequence()
		{
			gameObject.SetActive(true);
			progressObject.SetActive(true);
			isDownloading = true;

			SetProgress(0);
		}

		public void FinishDownloadSequence()
		{
			runExitAnimation();
		}
		
		public void SetProgress(float progress)
		{
			// Accepts updates during a download, and positive values at any time. The material and
			// text are looked up on first use.
			if(isDownloading || progress > 0)
			{
				if(progressMaterial == null)
				{
					progressMaterial = progressBarRenderer.material;
				}
				
				if (downloadText == null)
				{
					downloadText = (ITextComponent)GetComponentsInChildren(typeof(ITextComponent), true)[0];
				}

				progressMaterial.SetFloat(FADEOUT_STRING, progress);
				
				// The percentage is truncated, not rounded. For example, 0.456 gives (int)45.6 =
				// 45, shown as "45" followed by a larger "%".
				downloadText.text = (int)(progress*100f) + "<size=200>%</size>";
			}
		}
		
		private	void runExitAnimation()
		{
			isDownloading = false;
			gameObject.SetActive(false);
		}
	}
}
