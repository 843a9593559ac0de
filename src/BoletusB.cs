/// <summary>
/// Gives this nature object the default cone shadow, sized to 0.35 of its cell footprint and
/// multiplied by base_class.scale.
/// </summary>
public class BoletusB : NatureObjectBase
{
    protected override UnityEngine.Vector2 shadow_style
    {
        get { return BuildingShadowManager.DEFAULT_CONE; }
    }

    public override UnityEngine.Vector3 shadow_size
    {
        get { return new UnityEngine.Vector3(width * Config.CELL_SIZE * 0.35f * this.base_class.scale, 0.0f, height * Config.CELL_SIZE * 0.35f * base_class.scale); }
    }
}
