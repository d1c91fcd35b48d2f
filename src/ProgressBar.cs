/*
 * Shows a tk2d clipped sprite as a progress bar, also in edit mode, and raises onProgressChange
 * after each clip update.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSprite;
	
	private float _progress = 0;
	
	public float progress
	{
		get{
			return _progress;
		}
		set{
			
			// The value is not clamped; for example, 0.25 horizontal gives Rect(0, 0, 0.25, 1),
			// keeping the first quarter of the width.
			_progress = value;
			
			Rect rect;
			
			if(orientation == Orientation.HORIZONTAL)
			{
				rect = new Rect(0f, 0f, _progress, 1f);
			}
			else
			{
				rect = new Rect(0f, 0f, 1f, _progress);
			}
			
			clippedSprite.ClipRect = rect;
			
			if(onProgressChange != null)
			{
				onProgressChange();
			}
		}
	}
	
	public Orientation orientation;
	
	public event Action onProgressChange;
}
