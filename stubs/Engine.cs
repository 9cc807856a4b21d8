// Stand-in for the game engine's player loop (UnityEngine): the host registers a builder for each
// scene, loads scenes, sets each frame's touch and back key and steps frames of 1/60 s. Time, Input
// and Application read its state. The engine itself can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool building;
		static bool inFrame;
		static string pendingScene;
		internal static float time;

		// The host's input for the next frame: a finger on the screen at MousePosition, the back key held.
		public static bool Finger;
		public static Vector3 MousePosition = new Vector3(Camera.Width / 2, Camera.Height / 2, 0);
		public static bool BackKey;
		internal static bool fingerBefore, backKeyBefore;

		public static bool QuitRequested { get; internal set; }
		public static string Scene { get; private set; }

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float at, rate;
		}

		public static void Register(string scene, Action builder) { builders[scene] = builder; }

		// Clears every object, clock and input, as a fresh start of the program does.
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			Physics.touching.Clear();
			time = 0;
			pendingScene = null;
			QuitRequested = false;
			Finger = fingerBefore = BackKey = backKeyBefore = false;
			MousePosition = new Vector3(Camera.Width / 2, Camera.Height / 2, 0);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Random.generator = new System.Random(1);
		}

		// Prefabs are templates outside the scene: never found, woken or updated.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame)
			{
				pendingScene = name;
				return;
			}
			foreach (GameObject go in objects)
				if (go.InScene && !go.Root.kept)
					go.MarkDestroyed();
			objects.RemoveAll(go => !go.InScene);
			building = true;
			builders[name]();
			building = false;
			Scene = name;
			Console.WriteLine("Scene: " + name);
			foreach (GameObject go in objects.ToArray())
				if (go.InScene && go.ActiveInHierarchy)
					WakeBehaviours(go);
			// Nothing of a scene is seen before its behaviours' Start; a scene that Start loads follows.
			inFrame = true;
			StartBehaviours();
			inFrame = false;
			LoadPendingScene();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++)
				Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			StartBehaviours();
			Physics.Step();
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Alive(b))
					b.SendMessage("Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.target.IsDead)
					invokes.Remove(i);
				else if (i.at <= time + 0.0001f)
				{
					if (i.rate < 0)
						invokes.Remove(i);
					else
						i.at += i.rate;
					i.target.SendMessage(i.method);
				}
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToArray())
				if (c.Key.IsDead || !c.Value.MoveNext())
					coroutines.Remove(c);
			// End of the frame: destroyed objects leave, then the scene changes if one was asked for.
			foreach (GameObject go in objects)
			{
				go.components.RemoveAll(c => c.destroyed);
				if (go.IsDead && go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			objects.RemoveAll(go => go.IsDead);
			time += FrameTime;
			fingerBefore = Finger;
			backKeyBefore = BackKey;
			inFrame = false;
			LoadPendingScene();
		}

		static void StartBehaviours()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in Behaviours())
					if (!b.started && Alive(b))
					{
						b.started = any = true;
						b.SendMessage("Start");
					}
			}
		}

		static void LoadPendingScene()
		{
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadLevel(scene);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.awoken)
						list.Add(b);
			return list;
		}

		internal static bool Alive(Component c) { return !c.IsDead && c.gameObject.InScene && c.gameObject.ActiveInHierarchy; }

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			b.SendMessage("Awake");
		}

		static void WakeBehaviours(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.awoken)
					Awake(b);
		}

		// Wakes the object and its active children, depth first.
		internal static void Awaken(GameObject go)
		{
			WakeBehaviours(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Awaken(child.gameObject);
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float rate)
		{
			invokes.Add(new Invocation { target = target, method = method, at = time + delay, rate = rate });
		}

		// Clones the whole hierarchy with every component: public fields are copied, and a reference
		// to a part of the copied hierarchy is pointed at the clone's part.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from)
					for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
							f.SetValue(pair.Value, Remap(f.GetValue(from), map));
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			if (!building && copy.ActiveInHierarchy)
				Awaken(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType());
					copy.Attach(n);
					map[c] = n;
				}
			copy.transform.parent = parent;
			foreach (Transform child in source.transform.children)
				if (!child.IsDead)
					CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object found))
				return found;
			if (value is Object[] array)
			{
				Object[] copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy[i] = (Object)Remap(array[i], map);
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.FrameTime; } }
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.Finger ? 1 : 0; } }
		// On a phone the mouse position stays at the last touch.
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && Engine.Finger; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !Engine.Finger && Engine.fingerBefore; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && Engine.BackKey && !Engine.backKeyBefore; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Escape && !Engine.BackKey && Engine.backKeyBefore; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		// A device setting: the host switches the phone's internet.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void Quit()
		{
			Console.WriteLine("Application: quit");
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url) { Console.WriteLine("Application: open " + url); }
	}

	public enum KeyCode { Escape }
	public enum RuntimePlatform { WindowsEditor, Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
