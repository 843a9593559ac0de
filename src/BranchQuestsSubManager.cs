using UnityEngine;

/// <summary>
/// Starts every side quest that is ready, except those whose goal is already met at start, which
/// are skipped instead.
/// </summary>
public class BranchQuestsSubManager : QuestSubManagerBase
{
    public override QuestManager.QuestType QuestsType { get { return QuestManager.QuestType.Quest; } }
    public BranchQuestsSubManager() { }
    public override void try_start_quests()
    {
        foreach (QuestBase q in _quests)
        {
            if (q.can_start)
            {
                // A quest already finishable when it becomes startable is skipped rather than
                // started, so it never runs as active.
                if (q.can_finish_at_start)
                {
                    Debug.Log("COMPLITED AT START! SKIPPING" + q.base_class.name);
                    q.skip();
                }
                else
                {
                    q.start(true);
                    q.refresh(true);
                }
            }
        }
    }
}
