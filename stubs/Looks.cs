// Stand-in for the game engine's looks, sound, storage and network (UnityEngine). There is no
// renderer: state is kept here and the host shows it. The engine itself can't be had here.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	// Missing art: a blank placeholder with a name.
	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { name = shader.name; }

		public void SetTexture(string property, Texture texture) { textures[property] = texture; }
		public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
		public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : new Vector2(0, 0); }
		public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
		public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : new Vector2(1, 1); }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = new Color(1, 1, 1);
	}

	public class GUIText : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("Sound: " + clip.name); }
	}

	// Kept in a plain text file in the working folder, read at first use and written on each change.
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (System.IO.File.Exists(FileName))
						foreach (string line in System.IO.File.ReadAllLines(FileName))
							values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
				}
				return values;
			}
		}

		public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values)
				lines.Add(pair.Key + "=" + pair.Value);
			System.IO.File.WriteAllLines(FileName, lines);
		}
	}

	// A real HTTP GET, finished before the constructor returns, so a coroutine that yields it goes
	// on at the next frame with the answer.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		public string text { get; }

		public WWW(string url)
		{
			try
			{
				text = client.GetStringAsync(url).GetAwaiter().GetResult();
			}
			catch (Exception)
			{
				text = "";
			}
		}
	}
}
