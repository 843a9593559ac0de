/// <summary>
/// Protected int: keeps the value for the user counters; converts to and from int.
/// </summary>
public struct PInt
{
	int _value;

	public PInt(int value)
	{
		_value = value;
	}

	public static implicit operator int(PInt p)
	{
		return p._value;
	}

	public static implicit operator PInt(int value)
	{
		return new PInt(value);
	}

	public override string ToString()
	{
		return _value.ToString();
	}
}
