/*
 * Spin speed choice, with DEFAULT as zero and QUICK as one.
 */
using UnityEngine;

public enum SPIN_SPEED_SETTINGS
{
	DEFAULT,
	QUICK
}
