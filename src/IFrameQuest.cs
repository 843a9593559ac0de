/// <summary>
/// An empty subclass of IFrameQuestBase, so all of its behaviour comes from that base class.
/// </summary>
public class IFrameQuest : IFrameQuestBase
{
  
}
