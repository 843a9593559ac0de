/// <summary>
/// Adds no behaviour of its own; every member comes from BaseTool.
/// </summary>
public class PointerTool : BaseTool
{
}
