/*
 * Four director display behaviours, with NORMAL as zero and therefore the default value.
 */
using UnityEngine;

public enum DirectorDisplayBehaviour
{
	NORMAL,
	WAIT_FOR_LINE_DISPLAY,
	WAIT_FOR_LINE_DISPLAY_DELAY_LOSE,
	AUTO_SPIN_DISPLAY,
}
