/*
 * A weapon whose strength can be added or removed, taking no arguments.
 */
using UnityEngine;

public interface IShipWeapon
{
	void AddStrength();
	void RemoveStrength();
}
