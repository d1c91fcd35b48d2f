/*
 * Text element kinds: Character at 0 and Sprite at 1.
 */
using UnityEngine;

namespace TMPro
{
	public enum TMP_TextElementType
	{
		Character,
		Sprite
	}
}
