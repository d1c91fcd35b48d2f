using UnityEngine;
using TMPro;

/// <summary>
/// Leaves sizing to TextMesh Pro auto-sizing inside a container matching the box, rather than
/// scaling like ScaledText.
/// </summary>
public class TMPScaledText : MonoBehaviour, IScaledText
{
	public TextMeshPro textToScale;
	public Bounds originalBounds;
	private float originalFontSize;

	private TextContainer _textContainer;
	// Has to be initialized to not match the text.text below
	string OriginalText = string.Empty;
	
	void Awake()
	{
		this.originalFontSize = textToScale.fontSize;
		OriginalText = string.Empty;
		
		// Re-centres the fit box on this object; only the inspector size is kept.
		this.originalBounds = new Bounds(this.transform.position, originalBounds.size);

		_textContainer = textToScale.GetComponent<TextContainer>();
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
		// Without a TextContainer on the text, ScaleText does nothing.
		if (_textContainer != null)
		{
			textToScale.enableAutoSizing = true;
			_textContainer.width = originalBounds.size.x;
			_textContainer.height = originalBounds.size.y;
		}
	}
}
