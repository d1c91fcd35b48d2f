/*
 * Shows a stage download's progress as a material float on a bar renderer and as a percentage
 * text. StartDownloadSequence activates the layer and resets progress to zero. SetProgress applies
 * values only while downloading or when they are positive. FinishDownloadSequence hides the layer.
 */
using UnityEngine;

namespace MelriRia
{
public class CleopatraSlotsLobbyStageDownloadLayer : MonoBehaviour {
	private const string FADEOUT_STRING = "_FadeOut";
	[SerializeField] private GameObject progressObject;
	[SerializeField] private Renderer progressBarRenderer;

	private Material progressMaterial;
	private ITextComponent downloadText;

	private bool isDownloading = false;

	public void StartDownloadSequence() {
		gameObject.SetActive(true);
		progressObject.SetActive(true);
		isDownloading = true;
		SetProgress(0.0f);
	}

	public void FinishDownloadSequence() {
		runExitAnimation();
	}

	public void SetProgress(float progress) {
		if (isDownloading || progress > 0.0f)
		{
			if (progressMaterial == null)
			{
				progressMaterial = progressBarRenderer.material;
			}

			if (downloadText == null)
			{
				// Lazily takes the first ITextComponent among the children, including inactive
				// ones.
				downloadText = (ITextComponent)GetComponentsInChildren(typeof(ITextComponent), true)[0];
			}

			progressMaterial.SetFloat(FADEOUT_STRING, progress);
			// The value is truncated, not rounded. For example, 0.456 gives 45, followed by an
			// enlarged percent sign from the size tag.
			downloadText.text = ((int)(progress * 100.0f)).ToString() + "<size=200>%</size>";
		}
	}

	private void runExitAnimation() {
		isDownloading = false;
		gameObject.SetActive(false);
	}
}
}
