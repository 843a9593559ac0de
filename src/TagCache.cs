/// <summary>
/// Gives ObjectCache each object's base_class tag as its key, so objects that share a tag share a
/// key.
/// </summary>
public class TagCache : ObjectCache
{
    public TagCache()
    {
    }

    // Methods

    protected override string get_key(ObjectBase obj)
    {
        return obj.base_class.tag;
    }
}
