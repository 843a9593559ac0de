/// <summary>
/// Event carrying a UserPve. clone gives the copy the same pve object, and ToString reads pve.name,
/// so pve must be non-null when the event is printed.
/// </summary>
public class PveEvent : SimpleEvent
{
	public PveEvent(string type, UserPve pve) : base(type)
	{
		this.pve = pve;
	}

	public override SimpleEvent clone()
	{
		return new PveEvent(this.type, this.pve);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} {2}", "PveEvent", this.type, this.pve.name);
	}

	public const string PVE3_STARTED = "level1_start";

	public UserPve pve;
}
