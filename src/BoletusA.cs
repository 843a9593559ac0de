/// <summary>
/// Gives this nature object the default round shadow, sized to 0.6 of its cell footprint and
/// multiplied by base_class.scale.
/// </summary>
public class BoletusA : NatureObjectBase
{
    protected override UnityEngine.Vector2 shadow_style
    {
        get { return BuildingShadowManager.DEFAULT_ROUND; }
    }

    public override UnityEngine.Vector3 shadow_size
    {
        get { return new UnityEngine.Vector3(width * Config.CELL_SIZE * 0.6f * this.base_class.scale, 0.0f, height * Config.CELL_SIZE * 0.6f * base_class.scale); }
    }
}
