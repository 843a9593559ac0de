/// <summary>
/// Protected long: keeps the value for money amounts; converts to and from long.
/// </summary>
public struct PLong
{
	long _value;

	public PLong(long value)
	{
		_value = value;
	}

	public static implicit operator long(PLong p)
	{
		return p._value;
	}

	public static implicit operator PLong(long value)
	{
		return new PLong(value);
	}

	public override string ToString()
	{
		return _value.ToString();
	}
}
