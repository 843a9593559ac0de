/// <summary>
/// Base event holding the type string that EventDispatcher keys on. The parameterless constructor
/// leaves type null, and dispatchEvent cannot look up a null key.
/// </summary>
public class SimpleEvent
{
	public SimpleEvent()
	{
	}

	public SimpleEvent(string type)
	{
		this.type = type;
	}

	public virtual SimpleEvent clone()
	{
		return new SimpleEvent(this.type);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1}", "SimpleEvent", this.type);
	}

	public string type;
}
