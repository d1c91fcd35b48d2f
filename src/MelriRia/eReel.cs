/*
 * Five reels, First to Fifth, valued 0 to 4, with All as 5.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eReel
	{
		First,
		Second,
		Third,
		Fourth,
		Fifth,
		All
	}
}
