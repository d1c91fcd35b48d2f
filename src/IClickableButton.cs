/*
 * Anything that reacts to a press through its single Clicked method.
 */
using UnityEngine;

public interface IClickableButton
{
	void Clicked();
}
