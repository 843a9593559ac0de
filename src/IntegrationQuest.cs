/// <summary>
/// An empty subclass of IntegrationQuestBase, so all of its behaviour comes from that base class.
/// </summary>
public class IntegrationQuest : IntegrationQuestBase
{

}
