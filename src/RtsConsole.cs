using System.Collections.Generic;

/// <summary>
/// Lines of the in-game console (ConsoleDialog shows the last ones); may carry NGUI colour codes.
/// </summary>
public class RtsConsole
{
	public static List<string> log = new List<string>();

	public static void add_line(string line)
	{
		log.Add(line);
	}
}
