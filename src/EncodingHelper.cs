/// <summary>
/// Re-reads text decoded with the wrong encoding: its bytes in `from` are decoded with `to`.
/// </summary>
public class EncodingHelper
{
	public static string convert(System.Text.Encoding from, System.Text.Encoding to, string text)
	{
		return to.GetString(from.GetBytes(text));
	}
}
