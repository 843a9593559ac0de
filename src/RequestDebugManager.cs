using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the latest steps of the request queue; on a server error they go to the server together
/// with the tail of the full log.
/// </summary>
public class RequestDebugManager
{
	const int SIZE = 50;

	static List<string> _lines = new List<string>();

	public static void add_client_line(string line)
	{
		_lines.Add(line);
		if (_lines.Count > SIZE) _lines.RemoveAt(0);
	}

	public static void send_report()
	{
		List<string> log = RtsDebug.full_log;
		string report = string.Join("\n", _lines) + "\n--- log ---\n" + string.Join("\n", log.GetRange(System.Math.Max(0, log.Count - SIZE), System.Math.Min(SIZE, log.Count)));
		Config.request_queue.agony_request("log_client_error", new Hashtable { { "error", report } });
		_lines.Clear();
	}
}
