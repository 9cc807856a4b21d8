// Starts the game the way the phone's engine would: registers the scenes, loads the first one, then
// plays the host's part from standard input, one command a line (see Host.Run).
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Application.LoadLevel(args.Length > 0 ? args[0] : "Splash");
		string line;
		while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null && Host.Run(line))
		{
		}
	}
}
