/*
 * Texture mapping options Character, Line, Paragraph and MatchAspect, valued 0 to 3.
 */
using UnityEngine;

namespace TMPro
{
	public enum TextureMappingOptions
	{
		Character,
		Line,
		Paragraph,
		MatchAspect
	}
}
