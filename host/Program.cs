// The program's start: plays the engine's part (scenes, frame loop, input, text screen) and starts the server stand-in.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
