/*
 * Records the damage taken by a hero for one user id; HeroID reads the class id from the hero's
 * base class.
 */
using UnityEngine;

public class HeroDamageData
{
    HeroBase hero;
    float damage_taken = 0;
    string user_id;

    public HeroDamageData(HeroBase hero, string user_id)
    {
        this.hero = hero;
        this.user_id = user_id;
    }

    public float DamageTake
    {
        get { return damage_taken; }
        // Stored value is kept within 0..1, so 1.5 becomes 1.
        set { damage_taken = Mathf.Clamp01(value); }
    }

    public string UserID
    {
        get { return user_id; }
    }

    public int HeroID
    {
        get { return hero.base_class.class_id; }
    }
}
