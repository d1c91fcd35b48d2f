/*
 * Two layout directions, with VERTICAL as zero and therefore the default.
 */
using UnityEngine;

public enum Orientation
{
	VERTICAL,
	HORIZONTAL
}
