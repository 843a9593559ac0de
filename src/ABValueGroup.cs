using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The variants of one data key, one per A/B group.
/// </summary>
public class ABValueGroup
{
	List<ABValueLine> _lines = new List<ABValueLine>();

	public void add(ABValueLine line)
	{
		_lines.Add(line);
	}

	/// <summary>
	/// The value for the group, or the first line's when the group has none.
	/// </summary>
	public object value(string group)
	{
		foreach (ABValueLine line in _lines)
		{
			if (line.group == group) return line.value;
		}
		return _lines.Count > 0 ? _lines[0].value : null;
	}

	public ArrayList all_groups()
	{
		ArrayList values = new ArrayList();
		foreach (ABValueLine line in _lines) values.Add(line.value);
		return values;
	}
}
