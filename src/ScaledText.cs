using System;
using UnityEngine;

public class ScaledText : MonoBehaviour, IScaledText
{
    public tk2dTextMesh textToScale;

	public Bounds originalBounds;

	// Has to be initialized to not match the text.text below
	string OriginalText = string.Empty;
	Vector3 OriginalScale = Vector3.one;

	void Awake ()
	{
		// Captured before any scaling so every later shrink starts from the authored scale, not a
		// previously reduced one.
		this.OriginalScale = textToScale.scale;
		this.OriginalText = string.Empty;

		// Re-centres the fit box on this object; only the size set in the inspector is kept.
		this.originalBounds = new Bounds(this.transform.position, originalBounds.size);
	}

	void OnDrawGizmosSelected()
	{
		// no need to encapsulate since original boundssize should be zero
		this.originalBounds = new Bounds(this.transform.position, this.originalBounds.size);

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(originalBounds.center,originalBounds.size);
	}

	public void ScaleText()
	{
		// Scaling runs only when the text changes, so the per-frame Update costs one string
		// compare otherwise.
		if (OriginalText != textToScale.text)
		{
			// Reset first so the measured bounds reflect the unscaled text.
			textToScale.scale = OriginalScale;

			Bounds textBounds = new Bounds(this.transform.position, textToScale.GetEstimatedMeshBoundsForString(textToScale.text).size);
			OriginalText = textToScale.text;

			if(!BoundsIsEncapsulated(originalBounds, textBounds))
			{
				// Only width is compared. Example: box width 4, text width 5 gives ratio 0.8, so
				// scale becomes 80% of the original.
				float ratio = (originalBounds.size.x / textBounds.size.x);

				// If this text is too big only scale it down don't scale it up if it is too small
				if(ratio <= 1.0f)
				{
					// Z scale is set to zero by this two-argument constructor.
					textToScale.scale = new Vector3(OriginalScale.x * ratio, OriginalScale.y * ratio);
				}
			}
		}
	}

	void Update()
	{
		ScaleText();
	}

	private bool BoundsIsEncapsulated(Bounds Encapsulator, Bounds Encapsulating)
	{
		// Both corners inside the box means the whole text fits and no scaling is needed.
		return Encapsulator.Contains(Encapsulating.min) && Encapsulator.Contains(Encapsulating.max);
	}
}
