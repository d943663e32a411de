// Plain stand-in for the Unity engine: what the scripts call, and a frame loop.
global using Vector2 = UnityEngine.Vector3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public record struct Vector3 (float x, float y, float z = 0) {
		public static Vector3 zero;
		public float sqrMagnitude => x * x + y * y + z * z;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float f) => new Vector3 (a.x * f, a.y * f, a.z * f);
		public static Vector3 operator / (Vector3 a, float f) => a * (1 / f);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp (t, 0, 1);
		public static Vector3 ClampMagnitude (Vector3 v, float max) => v * MathF.Min (1, max / MathF.Sqrt (v.sqrMagnitude));
	}

	public struct Quaternion { public static Quaternion identity; }

	public record struct Color (float r, float g, float b);

	public static class Mathf {
		public const float Rad2Deg = 180 / MathF.PI;
		public static float Atan2 (float y, float x) => MathF.Atan2 (y, x);
		public static float Clamp (float v, float min, float max) => Math.Clamp (v, min, max);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0, 1);
	}

	public static class Random {
		/// <summary>
		/// Seeded with 1 at start, so runs repeat, unlike Unity, which picks a random seed.
		/// </summary>
		static System.Random rng = new (1);
		public static void InitState (int seed) => rng = new (seed);
		public static float Range (float min, float max) => min + (max - min) * rng.Next (0x1000001) / 0x1000000;
		public static int Range (int min, int max) => rng.Next (min, max);
	}

	/// <summary>
	/// This is a fixed step, and each Frame calls FixedUpdate and Update once. In Unity frame time
	/// varies and FixedUpdate runs on its own clock.
	/// </summary>
	public static class Time { public static float deltaTime = 0.02f; }
	public static class Cursor { public static bool visible; }

	public static class Input {
		public static Dictionary<string, float> axes = new ();
		public static HashSet<string> pressed = new ();
		/// <summary>
		/// Gives the typed value with no smoothing, unlike Unity's keyboard axes.
		/// </summary>
		public static float GetAxis (string name) => axes.GetValueOrDefault (name);
		public static bool GetKey (string name) => pressed.Contains (name);
		/// <summary>
		/// True for as long as the key is held, unlike Unity, which gives true only on the frame it
		/// went down.
		/// </summary>
		public static bool GetKeyDown (string name) => GetKey (name);
		public static bool GetButtonDown (string name) => GetKey (name);
	}

	public class WaitForSeconds (float seconds) { internal float seconds = seconds; }

	public class Object {
		public string name;
		internal bool destroyed;
		static bool Gone (Object o) => o is null || o.destroyed || o is Component c && c.gameObject.destroyed;
		public static bool operator == (Object a, Object b) => Gone (a) ? Gone (b) : ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static T Instantiate<T> (T original, Vector3 position = default, Quaternion rotation = default) where T : Object {
			var g = (GameObject) original.MemberwiseClone ();
			g.components = g.components.Select (c => { var k = (Component) c.MemberwiseClone (); k.gameObject = g; return k; }).ToList ();
			g.transform.children = g.transform.children.Select (t => Instantiate (t.gameObject).transform).ToList ();
			g.transform.position = position;
			Engine.scene.Add (g);
			return g as T;
		}
		/// <summary>
		/// Takes effect at once, so == null is true in the same frame, unlike Unity, which destroys
		/// at the end of the frame.
		/// </summary>
		public static void Destroy (Object o) { o.destroyed = true; Engine.scene.Remove (o as GameObject); }
	}

	public class GameObject : Object {
		public string tag;
		internal List<Component> components = new ();
		public GameObject (string name) { this.name = name; AddComponent<Transform> (); }
		public Transform transform => GetComponent<Transform> ();
		public T AddComponent<T> () where T : Component, new () { var c = new T { gameObject = this }; components.Add (c); return c; }
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public bool CompareTag (string t) => tag == t;
		public static GameObject Find (string name) => Engine.scene.Find (g => g.name == name);
		public static GameObject[] FindGameObjectsWithTag (string t) => Engine.scene.FindAll (g => g.tag == t).ToArray ();
		public static GameObject FindGameObjectWithTag (string t) => FindGameObjectsWithTag (t).FirstOrDefault ();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public bool CompareTag (string t) => gameObject.CompareTag (t);
	}

	public class Transform : Component {
		public Vector3 position, eulerAngles, localScale = new Vector3 (1, 1, 1);
		internal List<Transform> children = new ();
		public Vector3 up => new Vector3 (-MathF.Sin (eulerAngles.z / Mathf.Rad2Deg), MathF.Cos (eulerAngles.z / Mathf.Rad2Deg));
		public Transform GetChild (int i) => children [i];
		/// <summary>
		/// Only lists the child. Its position does not follow the parent, unlike Unity.
		/// </summary>
		public void SetParent (Transform p) => p.children.Add (this);
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		/// <summary>
		/// Mass is ignored and velocity changes at once.
		/// </summary>
		public void AddForce (Vector2 f) => velocity += f * Time.deltaTime;
	}

	public class SpriteRenderer : Component { public Color color; }
	public class Camera : Component { public float orthographicSize = 5; }
	public class Collider2D : Component { public bool isTrigger; }
	public class Collision2D { public GameObject gameObject; }

	public class MonoBehaviour : Component {
		internal bool started;
		public static void print (object message) => Console.WriteLine (message);
		public void Invoke (string method, float time) => Engine.Run (this, method, Engine.Later (this, method, time));
		public void StartCoroutine (string method) => Engine.Run (this, method, (IEnumerator) Engine.Call (this, method));
		public void StopCoroutine (string method) => Engine.routines.RemoveAll (r => r.owner == this && r.method == method);
	}

	public static class Engine {
		public static List<GameObject> scene = new ();
		public static Action<string> loader;
		internal static List<(MonoBehaviour owner, string method, IEnumerator routine, float at)> routines = new ();
		internal static string next;
		static HashSet<(Collider2D, Collider2D)> touching = new ();
		static float time;

		internal static object Call (MonoBehaviour b, string method, params object[] args) =>
			b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, args);
		static void Send (GameObject g, string method, params object[] args) { foreach (var b in g.components.OfType<MonoBehaviour> ().ToList ()) if (b != null) Call (b, method, args); }
		static void SendAll (string method) => scene.ToList ().ForEach (g => Send (g, method));
		internal static IEnumerator Later (MonoBehaviour b, string method, float seconds) { yield return new WaitForSeconds (seconds); Call (b, method); }
		internal static void Run (MonoBehaviour b, string method, IEnumerator r) {
			if (r.MoveNext ()) routines.Add ((b, method, r, time + ((r.Current as WaitForSeconds)?.seconds ?? 0) - Time.deltaTime / 2));
		}

		public static void Load (string name) {
			next = null;
			scene.ForEach (g => g.destroyed = true);
			scene.Clear ();
			loader (name);
		}

		public static void Frame () {
			time += Time.deltaTime;
			while (scene.SelectMany (g => g.components.OfType<MonoBehaviour> ()).FirstOrDefault (b => !b.started) is MonoBehaviour b) {
				b.started = true;
				Call (b, "Start");
			}
			SendAll ("FixedUpdate");
			Physics ();
			SendAll ("Update");
			foreach (var r in routines.FindAll (r => r.at <= time)) {
				routines.Remove (r);
				if (r.owner != null) Run (r.owner, r.method, r.routine);
			}
			SendAll ("LateUpdate");
			if (next is string n) Load (n);
		}

		static void Physics () {
			foreach (var g in scene) if (g.GetComponent<Rigidbody2D> () is Rigidbody2D rb) g.transform.position += rb.velocity * Time.deltaTime;
			var cs = scene.SelectMany (g => g.components.OfType<Collider2D> ()).ToList ();
			var now = new HashSet<(Collider2D, Collider2D)> ();
			foreach (var a in cs)
				foreach (var b in cs.Skip (cs.IndexOf (a) + 1)) {
					// Every collider is a circle of diameter localScale.x. Contact only sends
					// enter messages and never pushes bodies apart, unlike Unity physics.
					float r = (a.transform.localScale.x + b.transform.localScale.x) / 2;
					if (a == null || b == null || (a.transform.position - b.transform.position).sqrMagnitude >= r * r || !now.Add ((a, b)) || touching.Contains ((a, b))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					foreach (var (x, y) in new [] { (a, b), (b, a) })
						Send (x.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? y : new Collision2D { gameObject = y.gameObject });
				}
			touching = now;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text = ""; public Color color; }
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadSceneAsync (string name) => Engine.next = name;
	}
}
