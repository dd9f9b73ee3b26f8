// Stand-in for the Unity engine's host loop, physics, input, time, logging and application calls
// (UnityEngine is not here). Engine is this stand-in's own entry: the example and the tests build a
// scene with GameObjects, call Load once, then Frame for each frame, as the Unity player would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public class Pending
		{
			public MonoBehaviour target; public string method; public float due;
			public Pending(MonoBehaviour target, string method, float due) { this.target = target; this.method = method; this.due = due; }
		}

		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<string> errors = new List<string>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
		static bool loaded;
		public static bool quitRequested;
		public static int frameCount;

		/// <summary>Empties the scene and every engine state, so a new scene can be built.</summary>
		public static void Reset()
		{
			objects.Clear(); errors.Clear(); invokes.Clear(); unstarted.Clear();
			loaded = false; quitRequested = false; frameCount = 0; Time.time = 0f;
			Input.Clear(); Debug.lines.Clear(); Gizmos.color = Color.white;
			OuyaSDK.OuyaInputManager.Clear();
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			unstarted.Add(b);
			if (loaded) Call(b, "Awake");
		}

		/// <summary>Loads the built scene: Awake on every script, then Start on every enabled one.</summary>
		public static void Load(string level)
		{
			Application.loadedLevelName = level;
			Application.isLoadingLevel = true;
			foreach (MonoBehaviour b in unstarted.ToArray()) Call(b, "Awake");
			Application.isLoadingLevel = false;
			loaded = true;
			StartPending();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in unstarted.ToArray())
				if (b && b.enabled) { unstarted.Remove(b); Call(b, "Start"); }
		}

		/// <summary>One frame: FixedUpdate, a physics step, Update, LateUpdate, OnGUI, then due Invokes.</summary>
		public static void Frame()
		{
			Debug.lines.Clear();
			StartPending();
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			Each("LateUpdate");
			Each("OnGUI");
			Time.time += Time.deltaTime;
			foreach (Pending p in invokes.ToArray())
				if (p.due <= Time.time) { invokes.Remove(p); if (p.target) Call(p.target, p.method); }
			frameCount++;
		}

		static void Each(string method)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.GetComponents())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b && b.enabled && go) Call(b, method);
				}
		}

		/// <summary>Calls a script method by name, private ones too, as Unity does; an exception is logged and play goes on.</summary>
		public static void Call(Component c, string method, object value = null)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && value == null)) continue;
					try { m.Invoke(c, ps.Length == 1 ? new object[] { value } : null); }
					catch (TargetInvocationException e)
					{
						string line = "Exception in " + c.GetType().Name + "." + method + ": " + e.InnerException;
						errors.Add(line);
						Console.WriteLine(line);
					}
					return;
				}
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 0.02 every frame, unlike Unity, where deltaTime is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	/// <summary>Axis-aligned boxes and point bodies: a Rigidbody's position is pushed out of solid boxes.</summary>
	public static class Physics
	{
		static IEnumerable<BoxCollider> Boxes()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				foreach (Component c in go.GetComponents())
				{
					BoxCollider b = c as BoxCollider;
					if (b && b.enabled) yield return b;
				}
		}

		static void Bounds(BoxCollider b, out Vector3 min, out Vector3 max)
		{
			Vector3 s = b.transform.localScale;
			Vector3 half = new Vector3(b.size.x * s.x, b.size.y * s.y, b.size.z * s.z) * 0.5f;
			Vector3 c = b.transform.position + b.center;
			min = c - half; max = c + half;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

		/// <summary>Every box the ray enters within its length; a ray starting strictly inside a box misses it.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider b in Boxes())
			{
				Vector3 min, max;
				Bounds(b, out min, out max);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = Get(ray.origin, i), d = Get(ray.direction, i);
					if (Math.Abs(d) < 1e-8f) { miss = o < Get(min, i) || o > Get(max, i); continue; }
					float t1 = (Get(min, i) - o) / d, t2 = (Get(max, i) - o) / d;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > near) { near = t1; axis = i; }
					far = Math.Min(far, t2);
				}
				if (miss || axis < 0 || near > far || near < 0 || near > distance) continue;
				RaycastHit h = new RaycastHit();
				h.distance = near;
				h.point = ray.GetPoint(near);
				h.normal = Set(Vector3.zero, axis, Get(ray.direction, axis) > 0 ? -1f : 1f);
				h.collider = b;
				hits.Add(h);
			}
			hits.Sort((a, c) => a.distance.CompareTo(c.distance));
			return hits.ToArray();
		}

		/// <summary>Moves each Rigidbody by its velocity, keeps it out of solid boxes and sends the contact and trigger messages.</summary>
		internal static void Step()
		{
			const float eps = 0.01f;
			foreach (GameObject go in Engine.objects.ToArray())
			{
				Rigidbody rb = go.rigidbody;
				if (!rb) continue;
				Vector3 p = rb.transform.position + rb.velocity * Time.deltaTime;
				List<Collider> contacts = new List<Collider>(), triggers = new List<Collider>();
				foreach (BoxCollider b in Boxes())
				{
					if (b.gameObject == go) continue;
					Vector3 min, max;
					Bounds(b, out min, out max);
					bool inside = true, touching = true;
					for (int i = 0; i < 3; i++)
					{
						inside &= Get(p, i) > Get(min, i) && Get(p, i) < Get(max, i);
						touching &= Get(p, i) >= Get(min, i) - eps && Get(p, i) <= Get(max, i) + eps;
					}
					if (b.isTrigger) { if (touching) triggers.Add(b); continue; }
					if (inside)
					{
						int axis = 0; float best = float.PositiveInfinity, to = 0f;
						for (int i = 0; i < 3; i++)
						{
							float dMin = Get(p, i) - Get(min, i), dMax = Get(max, i) - Get(p, i);
							if (dMin < best) { best = dMin; axis = i; to = Get(min, i); }
							if (dMax < best) { best = dMax; axis = i; to = Get(max, i); }
						}
						p = Set(p, axis, to);
						rb.velocity = Set(rb.velocity, axis, 0f);
					}
					if (touching) contacts.Add(b);
				}
				rb.transform.position = p;
				Notify(go, rb.contacts, contacts, "OnCollisionEnter", "OnCollisionExit", true);
				Notify(go, rb.triggers, triggers, "OnTriggerEnter", "OnTriggerExit", false);
			}
		}

		static void Notify(GameObject go, List<Collider> before, List<Collider> now, string enter, string exit, bool collision)
		{
			foreach (Collider c in now)
				if (!before.Contains(c)) go.SendMessage(enter, collision ? (object)new Collision { collider = c } : c);
			foreach (Collider c in before)
				if (!now.Contains(c) && c) go.SendMessage(exit, collision ? (object)new Collision { collider = c } : c);
			before.Clear();
			before.AddRange(now);
		}
	}

	/// <summary>Answers from state that the example and the tests set.</summary>
	public static class Input
	{
		static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static readonly Dictionary<string, int> pressedInFrame = new Dictionary<string, int>();
		internal static void Clear() { keys.Clear(); axes.Clear(); buttons.Clear(); pressedInFrame.Clear(); }

		public static bool GetKey(KeyCode k) { bool b; return keys.TryGetValue(k, out b) && b; }
		/// <summary>
		/// A name never set gives 0, with no smoothing, unlike Unity, which throws for an axis not
		/// set up in its input settings.
		/// </summary>
		public static float GetAxis(string name) { float f; axes.TryGetValue(name, out f); return f; }
		/// <summary>True in the one frame that runs after the button went down.</summary>
		public static bool GetButtonDown(string name) { int f; return pressedInFrame.TryGetValue(name, out f) && f == Engine.frameCount; }

		public static void SetKey(KeyCode k, bool down) { keys[k] = down; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool down)
		{
			bool was;
			if (down && !(buttons.TryGetValue(name, out was) && was)) pressedInFrame[name] = Engine.frameCount;
			buttons[name] = down;
		}
	}

	public struct Segment
	{
		public Vector3 from, to;
		public Color color;
		public override string ToString() { return from + " -> " + to + " " + color; }
	}

	public static class Debug
	{
		/// <summary>Lines drawn this frame (DrawLine, DrawRay and Gizmos.DrawLine).</summary>
		public static readonly List<Segment> lines = new List<Segment>();
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 from, Vector3 to) { DrawLine(from, to, Color.white, 0f); }
		/// <summary>
		/// The duration is ignored; segments are only kept in lines until the next frame clears
		/// them.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to, Color c, float duration) { lines.Add(new Segment { from = from, to = to, color = c }); }
		public static void DrawRay(Vector3 from, Vector3 dir) { DrawLine(from, from + dir); }
		public static void DrawRay(Vector3 from, Vector3 dir, Color c) { DrawLine(from, from + dir, c, 0f); }
		public static void DrawRay(Vector3 from, Vector3 dir, Color c, float duration) { DrawLine(from, from + dir, c, duration); }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { Debug.DrawLine(from, to, color, 0f); }
	}

	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		public static bool isLoadingLevel;
		/// <summary>
		/// Only sets the flag that the host loop checks, unlike Unity's player, which closes.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
	}
}
