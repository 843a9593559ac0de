using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Times named steps (the data parsers) and logs how long each took.
/// </summary>
public class PerfomanceHelper
{
	static Dictionary<string, Stopwatch> _measures = new Dictionary<string, Stopwatch>();

	public static void start_measure(string name)
	{
		_measures[name] = Stopwatch.StartNew();
	}

	/// <summary>
	/// warning: log it as a warning rather than a tagged debug line.
	/// </summary>
	public static void end_measure_and_print(string name, bool warning)
	{
		Stopwatch watch = _measures[name];
		_measures.Remove(name);
		string text = name + ": " + watch.ElapsedMilliseconds + " ms";
		if (warning) UnityEngine.Debug.LogWarning(text);
		else RtsDebug.Log("PERF", text);
	}
}
