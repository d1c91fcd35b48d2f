/*
 * Forwards OnAnimationEnded calls to the onAnimationEnded callback when set.
 */
using System;
using UnityEngine;

public class ThunderCatsAnimationFunctions : MonoBehaviour
{
	public Action onAnimationEnded;

	public void OnAnimationEnded ()
	{
		if (onAnimationEnded != null)
			onAnimationEnded ();
	}
}
