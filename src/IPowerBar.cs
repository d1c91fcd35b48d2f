/*
 * Lowers or raises a power bar by a float amount.
 */
using UnityEngine;

public interface IPowerBar
{
	void LowerBar(float amount);
	void RaiseBar(float amount);
}
