/*
 * Two bonus kinds, with SKILL as zero and therefore the default value.
 */
using UnityEngine;

public enum BonusType {
	SKILL,
	PREDEFINED,
}
