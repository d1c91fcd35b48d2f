/*
 * Marks a tag span by its start index and length, with a hash code.
 */
using UnityEngine;

namespace TMPro
{
	public struct TagAttribute
	{
		public int startIndex;

		public int length;

		public int hashCode;
	}
}
