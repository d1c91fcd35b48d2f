/*
 * Bonus level kinds; LEVEL_UP is currently the only member declared.
 */
using UnityEngine;

namespace MelriRia
{
    public enum BonusLevelsEnum{
        LEVEL_UP
    }
}
