/*
 * Describes one hit: damage amount, damage and hit type, attacker and an optional projectile.
 */
using UnityEngine;

public class HitInfo
{
    public float damage;
    public DamageType damage_type;
    public HitType hit_type;
    
    public ObjectBase attacker;
    public ProjectileBase projectile; 

    /// <summary>
    /// Private constructor forces creation through create, which sets every field.
    /// </summary>
    HitInfo()
    { 
    }

    public HitInfo clone()
    {
        // Builds a new HitInfo with the same values, so changing the copy's damage leaves the
        // original unchanged.
        return create(attacker, damage, damage_type, hit_type, projectile);
    }

    static public HitInfo create(ObjectBase attacker, float damage,
                                  DamageType damage_type = DamageType.NORMAL,
                                  HitType hit_type = HitType.DIRECT,
                                  ProjectileBase projectile = null)
    {
        HitInfo hit = new HitInfo();

        hit.attacker = attacker;
        hit.damage = damage;
        hit.damage_type = damage_type;
        hit.hit_type = hit_type;
        hit.projectile = projectile;

        return hit;
    }
}
