/*
 * Four stage data kinds, from CHALLENGE_DATA at 0 through USER_GIFT at 3.
 */
using UnityEngine;

namespace MelriRia
{
	public enum eStageDataType
	{
		CHALLENGE_DATA,
		CHALLENGE_RESPONSE,
		RACE_DATA,
		USER_GIFT
	}
}
