/// <summary>
/// Uses the base event dialog item behaviour unchanged, adding no members.
/// </summary>
public class TempInstabilityEventItem : EventDialogBaseUI
{
}
