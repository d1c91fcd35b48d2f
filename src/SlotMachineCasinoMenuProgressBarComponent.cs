/*
 * Slides an indicator along a clipped progress bar and hides it when the bar is empty or full.
 */
using UnityEngine;

public class SlotMachineCasinoMenuProgressBarComponent : MonoBehaviour 
{
	public GameObject progressBarIndicator;
	public tk2dClippedSprite progressClippedSprite;

	private float distanceLength;
	private Vector3 originalPosition;

	// Use this for initialization
	void Awake () 
	{
		// Bounds extents are half-sizes, so doubling gives the full width. With width 0.5 and a
		// bar 200 units wide, the indicator sits 100 units right of where it started.
		distanceLength = progressClippedSprite.GetBounds().extents.x * 2;
		originalPosition = progressBarIndicator.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(progressClippedSprite.ClipRect.width == 1 || progressClippedSprite.ClipRect.width == 0)
		{
			progressBarIndicator.SetActive(false);
		}
		else
		{
			progressBarIndicator.SetActive(true);
			progressBarIndicator.transform.localPosition = originalPosition + new Vector3(distanceLength * progressClippedSprite.ClipRect.width, 0.0f, 0.0f);
		}
	}
}
