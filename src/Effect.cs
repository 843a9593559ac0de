/*
 * Enum naming two effects: a muzzle flash and an explosion.
 */
using UnityEngine;

public enum Effect
{
    EFFECT_MUZZLE_FLASH_1,
    EFFECT_EXPLOSIVE_1,
};
