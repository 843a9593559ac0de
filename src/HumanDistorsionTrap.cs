/*
 * Turns off this trap's building shadow by returning BuildingShadowManager.NONE.
 */
using UnityEngine;

public class HumanDistorsionTrap : HumanDistorsionTrapControllerBase
{
    protected override Vector2 shadow_style
    {
        get
        {
            return BuildingShadowManager.NONE;
        }
    }
}
