/*
 * Text render flags Render, DontRender and GetPreferredSizes, valued 0 to 2.
 */
using UnityEngine;

namespace TMPro
{
	public enum TextRenderFlags
	{
		Render,
		DontRender,
		GetPreferredSizes
	}
}
