/*
 * Holds an attribute's name hash plus its value's start index, decimal index, length and hash.
 */
using UnityEngine;

namespace TMPro
{
	public struct XML_TagAttribute
	{
		public int nameHashCode;

		public int valueStartIndex;

		public int valueDecimalIndex;

		public int valueLength;

		public int valueHashCode;
	}
}
