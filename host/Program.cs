// The program's start: plays the engine's part (scenes, frame loop, input, text screen) and starts the server stand-in.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		using (var server = Host.start(Host.find_data_folder(), Path.Combine(Path.GetTempPath(), "game-prefs")))
		{
			Host.run_until(() => Host.home_base_loaded || Host.dialog_shown, 120);
			// the load screen opens and the HUD's counters run up in the first second
			Host.run_for(1f);
			Console.Write(TextScreen.render());
			// the frames go on while input is awaited; end of input ends the run
			var lines = new BlockingCollection<string>();
			new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
			while (!EngineHost.QuitRequested && !lines.IsCompleted)
			{
				string line;
				if (!lines.TryTake(out line)) { Host.frame(); continue; }
				var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				var arg = words.Length > 1 ? words[1] : "";
				switch (words[0])
				{
					// the engine's quit: OnApplicationQuit, and the prefs saved
					case "quit": Application.Quit(); Host.frame(); EngineHost.Reset(); return 0;
					case "show": Console.Write(TextScreen.render()); break;
					case "wait": Host.run_for(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
					case "click":
						if (!Host.click(arg)) Console.WriteLine("no such object: " + arg);
						Host.run_for(0.5f);
						break;
					case "press":
						var path_seconds = arg.Split(' ');
						if (!Host.press(path_seconds[0], path_seconds.Length > 1 ? float.Parse(path_seconds[1], System.Globalization.CultureInfo.InvariantCulture) : 0.3f)) Console.WriteLine("no such object: " + path_seconds[0]);
						break;
					case "key":
						Host.key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
						break;
					case "tap":
						var xy = arg.Split(' ');
						Host.tap_cell(int.Parse(xy[0]), int.Parse(xy[1]));
						break;
					case "drag":
						var c = Array.ConvertAll(arg.Split(' '), int.Parse);
						Host.drag_cell(c[0], c[1], c[2], c[3]);
						break;
					case "swipe":
						var path_dx = arg.Split(' ');
						if (!Host.swipe(path_dx[0], float.Parse(path_dx[1], System.Globalization.CultureInfo.InvariantCulture))) Console.WriteLine("no such object: " + path_dx[0]);
						break;
					case "type":
						var path_text = arg.Split(' ', 2);
						if (!Host.type(path_text[0], path_text.Length > 1 ? path_text[1] : "")) Console.WriteLine("no such input: " + path_text[0]);
						break;
					default: Console.WriteLine("commands: click PATH | press PATH SECONDS | key NAME | tap X Y | drag X1 Y1 X2 Y2 | swipe PATH DX | type PATH TEXT | wait SECONDS | show | quit"); break;
				}
			}
			EngineHost.Reset();
		}
		return 0;
	}
}
