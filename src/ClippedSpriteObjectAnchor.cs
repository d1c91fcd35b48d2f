using UnityEngine;

/// <summary>
/// Keeps the anchor object at the right edge of the visible clipped region, moving it only when the
/// clip amount changes.
/// </summary>
[RequireComponent(typeof(tk2dClippedSprite))]
public class ClippedSpriteObjectAnchor : MonoBehaviour
{
	[SerializeField]
	private GameObject m_AnchorObject;
	private tk2dClippedSprite m_ClippedSprite;

	float m_LastClip = -1.0f;

	void Awake()
	{
		m_ClippedSprite = GetComponent<tk2dClippedSprite>();
	}

	void Start()
	{
		AdjustAnchor();
	}

	void Update()
	{
		AdjustAnchor();
	}

	private void AdjustAnchor ()
	{
		if (m_LastClip != m_ClippedSprite.clipTopRight.x)
		{
			// Get the current percentage of clipping from a clipped sprite.
			float percentage = m_ClippedSprite.clipTopRight.x;

			// Adjust the game object.
			var position = m_AnchorObject.transform.localPosition;
			// Maps clip fraction to a local x from the left edge: with width 4, a clip of 0.25
			// gives 0.25*4 - 2 = -1.
			position.x = percentage * m_ClippedSprite.GetBounds().size.x - m_ClippedSprite.GetBounds().extents.x;
			m_AnchorObject.transform.localPosition = position;

			// Record the last clip amount so we don't keep updating it.
			m_LastClip = m_ClippedSprite.clipTopRight.x;
		}
	}
}
