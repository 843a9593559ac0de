/// <summary>
/// One A/B-test variant of a data value: the group letter and the parsed value.
/// </summary>
public class ABValueLine
{
	public string group;
	public object value;

	public ABValueLine(string group, object value)
	{
		this.group = group;
		this.value = value;
	}
}
