// The host's commands: frames, touches, the back key, the phone's internet, and a look at the screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	// Runs one command; false once the player quits.
	public static bool Run(string line)
	{
		// Splitting drops empty entries, so runs of spaces are ignored, and a blank or all-space
		// line runs nothing and keeps the loop going.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		switch (words[0])
		{
			case "frames":
				Engine.Frames(int.Parse(words[1]));
				break;
			case "tap":
				GameObject target = GameObject.Find(words[1]);
				if (target == null)
				{
					Console.WriteLine("no active object " + words[1]);
					break;
				}
				// A tap takes two frames: the first presses at the object's position projected
				// through the main camera, and the second lifts at that same point. Engine keeps
				// the previous frame's finger, so Input.GetMouseButtonUp is true in the second
				// frame.
				Touch(true, Camera.main.WorldToScreenPoint(target.transform.position));
				Touch(false, Engine.MousePosition);
				break;
			case "down":
			case "move":
				// Both numbers parse with the invariant culture, so "12.5" means twelve and a half
				// on any locale. Each of these commands presses or drags at X, Y and steps one
				// frame.
				Touch(true, new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0));
				break;
			case "up":
				Touch(false, Engine.MousePosition);
				break;
			// The key is held for one frame and released in the next, so GetKeyDown fires in the
			// first frame and GetKeyUp in the second.
			case "back":
				Engine.BackKey = true;
				Engine.Frame();
				Engine.BackKey = false;
				Engine.Frame();
				break;
			case "net":
				// Any word but "off" turns the connection on.
				Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "show":
				Console.Write(Show());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: frames N, tap NAME, down X Y, move X Y, up, back, net on|off, show, quit");
				break;
		}
		// A command that makes the game call Application.Quit also ends the loop here.
		return !Engine.QuitRequested;
	}

	static void Touch(bool finger, Vector3 position)
	{
		Engine.Finger = finger;
		Engine.MousePosition = position;
		Engine.Frame();
	}

	// Every active object of the scene, indented under its parent.
	public static string Show()
	{
		string text = "";
		foreach (GameObject go in Engine.objects.ToArray())
			if (go.transform.parent == null && go.InScene && go.activeSelf)
				text += Show(go, "");
		return text;
	}

	static string Show(GameObject go, string indent)
	{
		Vector3 p = go.transform.position;
		string line = indent + go.name + " " + p.x.ToString("0.00", CultureInfo.InvariantCulture) + " " + p.z.ToString("0.00", CultureInfo.InvariantCulture);
		if (go.GetComponent<TextMesh>() is TextMesh t)
			line += " \"" + t.text + "\"";
		if (go.GetComponent<GUIText>() is GUIText g)
			line += " \"" + g.text + "\"";
		if (go.GetComponent<Renderer>() is Renderer r)
		{
			if (r.material != null)
			{
				Color c = r.material.color;
				// The colour is printed only when some channel is below 1, as 0–255 values: (1,
				// 0.5, 0) prints 255,128,0.
				line += " [" + r.material.name + (r.material.GetTexture("_MainTex") is Texture tex ? " " + tex.name : "")
					+ (c.r < 1 || c.g < 1 || c.b < 1 ? " " + Math.Round(c.r * 255) + "," + Math.Round(c.g * 255) + "," + Math.Round(c.b * 255) : "") + "]";
			}
			if (!r.enabled)
				line += " hidden";
		}
		string text = line + "\n";
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf && !child.gameObject.destroyed)
				text += Show(child.gameObject, indent + "  ");
		return text;
	}
}
