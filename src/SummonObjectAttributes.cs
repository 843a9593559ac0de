/// <summary>
/// Attributes for summoned objects that add a bonus from a stored skill level after every reset and
/// every load from the baseclass: damage gains (10 + 3*(level+1)) per skill level and armor gains 1
/// per skill level, so level 2 with skill 3 adds 57 damage and 3 armor. set_skill_level only takes
/// effect at the next reset or load.
/// </summary>
public class SummonObjectAttributes : ObjectAttributes
{
    private int _skill_level = 0;

    public void set_skill_level(int skill_level)
    {
        _skill_level = skill_level;
    }

    public override void reset()
    {
        base.reset();
        apply_skill_bonus();
    }

    protected override void set_values_from_baseclass(int level)
    {
        base.set_values_from_baseclass(level);
        apply_skill_bonus();
    }

    private void apply_skill_bonus()
    {
        damage.base_value += (10 + 3 * (level + 1)) * _skill_level;
        armor.base_value += 1 * _skill_level;
    }
    
}
