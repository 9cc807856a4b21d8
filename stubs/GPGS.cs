// Stand-in for the game services plug-in (sign-in, achievements, leaderboards), which can't be had
// here: a player signs in at once, and what a signed-in player earns is kept and printed.
using System;
using System.Collections.Generic;

public static class GPGS
{
	static bool loggedIn;
	static readonly List<string> achievements = new List<string>();
	static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public static bool IsLoggedIn() { return loggedIn; }

	public static void Login()
	{
		loggedIn = true;
		Console.WriteLine("GPGS: signed in");
	}

	public static void Logout()
	{
		loggedIn = false;
		Console.WriteLine("GPGS: signed out");
	}

	public static void AddAchievement(string id)
	{
		if (!loggedIn || achievements.Contains(id))
			return;
		achievements.Add(id);
		Console.WriteLine("GPGS: achievement unlocked " + id);
	}

	// Each board keeps the best score.
	public static void AddLeaderboardScore(string board, long score)
	{
		if (!loggedIn)
			return;
		Console.WriteLine("GPGS: score " + score + " sent to " + board);
		if (!scores.ContainsKey(board) || scores[board] < score)
			scores[board] = score;
	}

	public static void ShowAchievements() { Console.WriteLine("GPGS: achievements: " + string.Join(", ", achievements)); }

	public static void ShowLeaderboards()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, long> pair in scores)
			lines.Add(pair.Key + " " + pair.Value);
		Console.WriteLine("GPGS: leaderboards: " + string.Join(", ", lines));
	}

	// A new player on this phone, as the host's fresh start has it.
	public static void Reset()
	{
		loggedIn = false;
		achievements.Clear();
		scores.Clear();
	}
}
