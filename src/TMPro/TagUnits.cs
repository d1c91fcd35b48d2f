/*
 * Tag units Pixels, FontUnits and Percentage, valued 0 to 2.
 */
using UnityEngine;

namespace TMPro
{
	public enum TagUnits
	{
		Pixels,
		FontUnits,
		Percentage
	}
}
