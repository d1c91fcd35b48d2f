/*
 * Fixed-option bonus kinds, with NONE used for when no such bonus applies.
 */
namespace MelriRia
{
    public enum FixedOptionBonusType
    {
        Roullette,FortuneFrenzy,NONE
    }
}
