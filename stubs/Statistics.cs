// Stand-in for the analytics plug-in, which can't be had here: each event is printed.
using System;

public static class Statistics
{
	public static void LogEvent(string text) { Console.WriteLine("Statistics: " + text); }
}
