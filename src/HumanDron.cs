/// <summary>
/// Declares a distinct type that adds nothing to DronBase.
/// </summary>
public class HumanDron : DronBase
{
}
