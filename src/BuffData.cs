/*
 * Pairs a Baseclass with an ISkillEffect; tick passes this pair to the effect and remove_effect
 * has BuffManager drop it.
 */
using UnityEngine;

public class BuffData
{
    public Baseclass scroll_class;
    public ISkillEffect effect;

    public BuffData(Baseclass scroll_class, ISkillEffect effect)
    {
        this.scroll_class = scroll_class;
        this.effect = effect;
    }

    public void tick()
    {
        effect.tick(this);
    }

    public void remove_effect()
    {
        BuffManager.Instance.remove_buff(this);
    }
}
