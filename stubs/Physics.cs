// Stand-in for the game engine's physics and camera (UnityEngine), kept plain: box colliders, no
// gravity, a top-down orthographic camera over the x/z plane. The engine itself can't be had here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		// The box's own size, scaled and turned with its object.
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = Vector3.Scale(size, t.lossyScale), ax = t.rotation * new Vector3(s.x, 0, 0);
				Vector3 ay = t.rotation * new Vector3(0, s.y, 0), az = t.rotation * new Vector3(0, 0, s.z);
				return new Bounds(t.position, new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)));
			}
		}

		// The Rigidbody on this object or on a parent.
		internal Rigidbody body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r)
						return r;
				return null;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Transform transform { get { return collider.body != null ? collider.body.transform : collider.transform; } }
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.InScene && go.ActiveInHierarchy && go.GetComponent<Collider>() is Collider c)
					list.Add(c);
			return list;
		}

		// Of the active colliders under the ray's point, the one whose top is highest.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				if (ray.origin.x >= b.min.x && ray.origin.x <= b.max.x && ray.origin.z >= b.min.z && ray.origin.z <= b.max.z
					&& (hit.collider == null || b.max.y > hit.collider.bounds.max.y))
					hit.collider = c;
			}
			return hit.collider != null;
		}

		static float Overlap(float aMin, float aMax, float bMin, float bMax) { return Math.Min(aMax, bMax) - Math.Max(aMin, bMin); }

		// One physics step: bodies move, triggers report overlaps starting and ending, solid overlaps
		// push the moving body out along the axis of least overlap and turn its velocity back.
		internal static void Step()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.InScene && go.ActiveInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody r && !r.isKinematic)
					go.transform.position = go.transform.position + r.velocity * Time.deltaTime;
			List<Collider> all = Colliders();
			Rigidbody[] bodies = all.ConvertAll(c => c.body).ToArray();
			touching.RemoveWhere(p => !all.Contains(p.Item1) || !all.Contains(p.Item2));
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					// A behaviour gets no physics message before its Start: the pair waits for the next step.
					if ((ra == null && rb == null) || ra == rb || !Ready(a) || !Ready(b))
						continue;
					Bounds ba = a.bounds, bb = b.bounds;
					float ox = Overlap(ba.min.x, ba.max.x, bb.min.x, bb.max.x), oy = Overlap(ba.min.y, ba.max.y, bb.min.y, bb.max.y);
					float oz = Overlap(ba.min.z, ba.max.z, bb.min.z, bb.max.z);
					bool overlap = ox > 0 && oy > 0 && oz > 0;
					if (a.isTrigger || b.isTrigger)
					{
						if (overlap && touching.Add((a, b)))
							Send(a, b, "OnTriggerEnter", b, a);
						else if (!overlap && touching.Remove((a, b)))
							Send(a, b, "OnTriggerExit", b, a);
						continue;
					}
					Rigidbody moving = ra != null && !ra.isKinematic ? ra : rb != null && !rb.isKinematic ? rb : null;
					if (!overlap || moving == null)
						continue;
					Vector3 c = new Vector3((Math.Max(ba.min.x, bb.min.x) + Math.Min(ba.max.x, bb.max.x)) / 2, (ba.center.y + bb.center.y) / 2,
						(Math.Max(ba.min.z, bb.min.z) + Math.Min(ba.max.z, bb.max.z)) / 2);
					// The sign points from the other box to the moving one.
					float sign = (moving == ra ? 1 : -1);
					Vector3 p = moving.transform.position, v = moving.velocity;
					if (ox < oz)
					{
						float dir = Math.Sign(ba.center.x - bb.center.x) * sign;
						p.x += dir * ox;
						v.x = dir * Math.Abs(v.x);
					}
					else
					{
						float dir = Math.Sign(ba.center.z - bb.center.z) * sign;
						p.z += dir * oz;
						v.z = dir * Math.Abs(v.z);
					}
					moving.transform.position = p;
					moving.velocity = v;
					ContactPoint[] contacts = { new ContactPoint { point = c } };
					Send(a, b, "OnCollisionEnter", new Collision { collider = b, contacts = contacts }, new Collision { collider = a, contacts = contacts });
				}
		}

		static bool Ready(Collider c)
		{
			if (!Engine.Alive(c))
				return false;
			foreach (Component b in c.gameObject.components)
				if (b is MonoBehaviour m && !m.started)
					return false;
			return true;
		}

		static void Send(Collider a, Collider b, string message, object toA, object toB)
		{
			foreach (Component c in a.gameObject.components.ToArray())
				if (c is MonoBehaviour m && Engine.Alive(m))
					m.SendMessage(message, toA);
			foreach (Component c in b.gameObject.components.ToArray())
				if (c is MonoBehaviour m && Engine.Alive(m))
					m.SendMessage(message, toB);
		}
	}

	// A top-down orthographic view of the x/z plane from above (+y) on a portrait phone screen:
	// screen x follows world x, screen y follows world z, and orthographicSize is half the height seen.
	public class Camera : Component
	{
		internal const float Width = 480, Height = 800;
		public float orthographicSize = 8;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.InScene && go.ActiveInHierarchy && go.GetComponent<Camera>() is Camera c)
						return c;
				return null;
			}
		}

		float PixelsPerUnit { get { return Height / (2 * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(Width / 2 + (p.x - c.x) * PixelsPerUnit, Height / 2 + (p.z - c.z) * PixelsPerUnit, c.y - p.y);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - Width / 2) / PixelsPerUnit, c.y - s.z, c.z + (s.y - Height / 2) / PixelsPerUnit);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), new Vector3(0, -1, 0));
		}
	}
}
