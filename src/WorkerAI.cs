// Worker: a builder that never fights; WorkerBase and WorkerManager walk it to its site.
public class WorkerAI : AIBase
{
	public WorkerAI(WorkerBase worker) : base(worker)
	{
	}

	public override bool is_valid_target_for_attack(ObjectBase target)
	{
		return false;
	}
}
