/*
 * Two fire-line draw events: the scatter build-up and the special win.
 */
using UnityEngine;

public enum FireLineDrawEvent
{
	FIRE_LINE_DRAW_SCATTER_BUILDUP,
	FIRE_LINE_DRAW_SPECIAL_WIN
}
