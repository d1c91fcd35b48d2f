/*
 * Keeps this object pinned near the end of a progress bar's clipped sprite, moving it each time
 * the bar reports a progress change, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBarAnchor : MonoBehaviour
{
	public Vector2 offset;

	public ProgressBar progressBar;

	private void Awake()
	{

		if (progressBar)
		{
			progressBar.onProgressChange += onProgressBarChanged;
		}
	}

	public void onProgressBarChanged()
	{
		if (progressBar != null)
		{
			// For example, a clip width of 0.5 and bounds max.x of 1 shift x by 0.5 * 1 * 2 = 1
			// from the bar; z keeps this object's own value.
			Vector3 origin = progressBar.transform.position + new Vector3(
			                                                     progressBar.clippedSprite.ClipRect.width * progressBar.clippedSprite.GetBounds().max.x * 2f,
			                                                     progressBar.clippedSprite.ClipRect.height * progressBar.clippedSprite.GetBounds().max.y * 2f,
			                                                     0.0f);
			this.transform.position = new Vector3(
				origin.x + offset.x,
				origin.y + offset.y,
				this.transform.position.z);
		}
	}

	private void Update()
	{
	}
}
