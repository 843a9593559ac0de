/// <summary>
/// Data parsing constants: a key "a|_key" is the value of "_key" for A/B group "a".
/// </summary>
public static class ClassDebugDataDeserializationStrategy
{
	public const char ARRAY_DELIMITER_CHAR = '|';
}
