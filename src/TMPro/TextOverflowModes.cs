/*
 * Six text overflow modes, from Overflow at 0 through Page at 5.
 */
using UnityEngine;

namespace TMPro
{
	public enum TextOverflowModes
	{
		Overflow,
		Ellipsis,
		Masking,
		Truncate,
		ScrollRect,
		Page
	}
}
