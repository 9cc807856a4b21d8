// Helpers: each test starts the program afresh (no saved state, signed out) and drives it with the
// host's commands, as a player would; what the stand-ins print is captured.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Scenes.Register();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		GPGS.Reset();
		Scenes.AdServerUrl = "http://127.0.0.1:" + FreePort() + "/admin/getData.php?id=2";
		Console.SetOut(output);
	}

	public void Dispose() { Console.SetOut(console); }

	protected string Printed { get { return output.ToString(); } }

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Host.Run(command);
	}

	protected static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject go = GameObject.Find(names[0]);
		// Only active objects, as a player sees them.
		for (int i = 1; i < names.Length && go != null; i++)
		{
			Transform child = go.transform.Find(names[i]);
			go = child != null && child.gameObject.activeSelf ? child.gameObject : null;
		}
		return go;
	}

	protected static T Find<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

	protected static string Text(string path) { return Find<TextMesh>(path).text; }

	protected static Preferences Prefs { get { return Find<Preferences>("Preferences"); } }

	// Opens the menu and closes the login popup that the first menu shows.
	protected static void Menu()
	{
		Application.LoadLevel("Menu");
		Run("frames 2", "tap loginPopupClose");
	}

	protected static void Game(string mode, int level)
	{
		Menu();
		Run("tap " + mode, "tap level_" + level, "frames 2");
	}

	protected static Ball Ball { get { return Find<GameHandeler>("GameHandeler").getBalls()[^1]; } }

	// Holds the finger at world x (the pad follows it) for one frame.
	protected static void Hold(float x)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, 0, -6));
		Run("move " + screen.x + " " + screen.y);
	}

	// Drops power-up n (1 to 12) onto the pad and waits until it is caught.
	protected static void Catch(int n)
	{
		Transform prefab = Ball.mPowers[n - 1];
		Vector3 pad = Find("Player").transform.position;
		Transform p = (Transform)UnityEngine.Object.Instantiate(prefab, new Vector3(pad.x, 0, pad.z + 0.6f), prefab.rotation);
		p.parent = Find("Powerups").transform;
		for (int i = 0; i < 30 && p != null; i++)
			Run("frames 1");
		Assert.True(p == null);
	}

	protected static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	protected static string Root
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "BreakTheBlocks.slnx")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}

	// Starts the admin-server stand-in and points the game at it.
	protected static Process AdServer()
	{
		int port = FreePort();
		Process server = Process.Start(new ProcessStartInfo("python3", Path.Combine(Root, "stubs", "adserver.py") + " " + port));
		for (int i = 0; i < 100; i++)
			try
			{
				new TcpClient("127.0.0.1", port).Dispose();
				break;
			}
			catch (SocketException)
			{
				Thread.Sleep(50);
			}
		Scenes.AdServerUrl = "http://127.0.0.1:" + port + "/admin/getData.php?id=2";
		return server;
	}
}

// The billing stand-in answers unpaid; only a test may answer paid.
public class PaidStore : Store
{
	public override bool HasPurchasedItem(string item) { return true; }

	// Builds the menu with a player who bought the full version.
	public static void Menu()
	{
		Engine.Register("Menu", () =>
		{
			Scenes.Menu();
			GameObject store = GameObject.Find("Store");
			UnityEngine.Object.Destroy(store.GetComponent<Store>());
			store.AddComponent<PaidStore>();
		});
		Application.LoadLevel("Menu");
		Engine.Register("Menu", Scenes.Menu);
	}
}
