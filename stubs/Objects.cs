// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
// behaviours and transforms. The engine itself can't be had here; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		// A destroyed object compares equal to null, as the engine's objects do.
		internal virtual bool IsDead { get { return destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.IsDead, bNull = (object)b == null || b.IsDead;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDead; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		/// <summary>
		/// This stub marks the object at once, so it compares equal to null straight after the
		/// call, while Unity defers destruction until after the current update loop and the object
		/// still compares unequal to null until then.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				go.MarkDestroyed();
			else if ((object)obj != null)
				obj.destroyed = true;
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool kept;
		bool mActive = true;

		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return mActive; } }

		internal GameObject Root { get { return transform.parent == null ? this : transform.parent.gameObject.Root; } }
		internal bool InScene { get { return !IsDead && !Root.prefab; } }
		internal bool ActiveInHierarchy { get { return mActive && (transform.parent == null || transform.parent.gameObject.ActiveInHierarchy); } }

		public void SetActive(bool value)
		{
			bool was = ActiveInHierarchy;
			mActive = value;
			// An object woken for the first time by being switched on gets its Awake now.
			if (!was && ActiveInHierarchy && InScene && !Engine.building)
				Engine.Awaken(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Transform child in transform.children)
				child.gameObject.MarkDestroyed();
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == typeName)
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component
		{
			if (IsDead || !mActive)
				return;
			foreach (Component c in components)
				if (!c.destroyed && c is T t)
					found.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(found);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (c is MonoBehaviour b && InScene && ActiveInHierarchy && !Engine.building)
				Engine.Awake(b);
			return c;
		}

		/// <summary>
		/// Only the whole name is compared here, so a path such as "a/b", which Unity's
		/// GameObject.Find follows down the hierarchy, matches no object in this stub.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.InScene && go.ActiveInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		// Through ==, a component whose object is destroyed is dead too.
		internal override bool IsDead { get { return destroyed || gameObject == null; } }

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string typeName) { return gameObject.GetComponent(typeName); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	// Messages (Awake, Start, Update, OnCollisionEnter, ...) are found by name and called by Engine.
	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Schedule(this, methodName, time, repeatRate);
		}

		public object StartCoroutine(IEnumerator routine)
		{
			// As in the engine, the coroutine runs at once up to its first yield.
			if (routine.MoveNext())
				Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			return routine;
		}

		public static void print(object message) { Console.WriteLine(message); }

		internal void SendMessage(string method, params object[] args)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.GetTypeArray(args), null);
			try
			{
				m?.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, localPosition); }
			set
			{
				if (mParent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(mParent.rotation) * (value - mParent.position), s = mParent.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (mParent != null)
					mParent.children.Remove(this);
				mParent = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// Only direct children are matched by their whole name, so a path such as "a/b", which
		/// Unity's Transform.Find follows down through the children, gives null in this stub.
		/// </summary>
		public Transform Find(string name)
		{
			foreach (Transform child in children)
				if (!child.IsDead && child.name == name)
					return child;
			return null;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.parent = null;
		}

		public IEnumerator GetEnumerator()
		{
			// Destroyed children stay until the end of the frame, as in the engine.
			foreach (Transform child in children.ToArray())
				yield return child;
		}
	}
}
