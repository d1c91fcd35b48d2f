/*
 * Bonus result payloads expose a type tag, and the enum defines a single frenzy kind.
 */
using UnityEngine;

public enum eBonusResultDataType
{
	FRENZY_BONUS_RESULT_DATA
}

public interface IBonusResultData
{
	eBonusResultDataType Type{ get; }
}
