/*
 * Three masking kinds, off, hard and soft, valued 0 to 2.
 */
using UnityEngine;

namespace TMPro
{
	public enum MaskingTypes
	{
		MaskOff,
		MaskHard,
		MaskSoft
	}
}
