// Stand-in for the Unity engine's scene objects and components (UnityEngine is not here): only the
// members the game's scripts and the example call. Art is blank: materials, textures, clips and
// sounds are named placeholders that hold the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
	public enum KeyCode { None, KeypadEnter, Menu }

	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A missing or destroyed object reads as false, as in Unity.</summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>
		/// Destruction here takes effect at once, while Unity's Destroy waits until the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null) { go.DestroyTree(); return; }
			Component c = o as Component;
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T && !c.destroyed) return c as T;
			return null;
		}
		public Component[] GetComponents() { return components.ToArray(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// Matches whole names only, so a slash path, which Unity resolves through the hierarchy,
		/// finds nothing in this stub.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects) if (go && go.name == name) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go && go.tag == tag).ToArray();
		}

		public void SendMessage(string method, object value = null)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, method, value);
		}
		public void BroadcastMessage(string method, object value = null)
		{
			SendMessage(method, value);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(method, value);
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			transform.parent = null;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
		public void BroadcastMessage(string method, object value = null) { gameObject.BroadcastMessage(method, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string method, float delay) { Engine.invokes.Add(new Engine.Pending(this, method, Time.time + delay)); }
		public bool IsInvoking(string method) { return Engine.invokes.Exists(p => p.target == this && p.method == method); }
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>Position and rotation with a parent: children move and turn with it (scale stays local).</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 target)
		{
			if ((target - position).magnitude > 1e-6f) rotation = Quaternion.LookRotation(target - position);
		}
		/// <summary>
		/// Applies only this transform's own localScale, while Unity's TransformPoint also applies
		/// the scale of every parent.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(string name) { this.name = name; }
	}
	public class Texture : Object
	{
		public Texture() { }
		public Texture(string name) { this.name = name; }
	}
	public class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Vector3[] positions = new Vector3[0];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	/// <summary>Keeps its clips and records the clip that Play or CrossFade last started.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public string playing = string.Empty;

		public void AddClip(AnimationClip c, string name) { clips[name] = c; if (clip == null) clip = c; }
		public AnimationClip GetClip(string name) { AnimationClip c; clips.TryGetValue(name, out c); return c; }
		public bool Play(string name) { if (!clips.ContainsKey(name)) return false; playing = name; return true; }
		/// <summary>
		/// Switches to the clip at once with no blend, where Unity fades between clips over time.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public AnimationState this[string name]
		{
			get
			{
				if (!clips.ContainsKey(name)) return null;
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
	public class CapsuleCollider : Collider
	{
		public float radius, height;
		public Vector3 center;
		public int direction;
	}
	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		internal readonly List<Collider> contacts = new List<Collider>();
		internal readonly List<Collider> triggers = new List<Collider>();
		/// <summary>A continuous force: velocity changes by force / mass over one physics step.</summary>
		public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / mass); }
	}

	public class Camera : Behaviour
	{
		public float depth;
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		/// <summary>
		/// No audio plays in this stub: the clip name is written to the console as "sound: name",
		/// which the tests read back.
		/// </summary>
		public void PlayOneShot(AudioClip c) { Console.WriteLine("sound: " + (c ? c.name : "none")); }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
