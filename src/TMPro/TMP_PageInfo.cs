/*
 * Per-page record of the first and last character indices plus ascender, baseline and descender
 * values.
 */
using UnityEngine;

namespace TMPro
{
	public struct TMP_PageInfo
	{
		public int firstCharacterIndex;

		public int lastCharacterIndex;

		public float ascender;

		public float baseLine;

		public float descender;
	}
}
