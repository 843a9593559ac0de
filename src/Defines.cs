using UnityEngine;
/// <summary>
/// Byte-backed values start at 0 in order, so reordering changes any stored value.
/// </summary>
public enum DamageType : byte
{
    NORMAL,
    SPELL,
    ANTI_ARMOR_MINE,
    ANTI_ARMOR_TURRET,
    INSTA_LASER,
};

public enum HitType : byte
{
    DIRECT,
    AOE,  // just make effect on units
    REFLECT,
};
