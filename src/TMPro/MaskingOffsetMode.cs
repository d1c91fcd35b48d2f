/*
 * Masking offset units: Percentage at 0 and Pixel at 1.
 */
using UnityEngine;

namespace TMPro
{
	public enum MaskingOffsetMode
	{
		Percentage,
		Pixel
	}
}
