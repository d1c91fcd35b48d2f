/*
 * Two distance transform event kinds: Processing at 0 and Completed at 1.
 */
using UnityEngine;

namespace TMPro
{
	public enum Compute_DistanceTransform_EventTypes
	{
		Processing,
		Completed
	}
}
