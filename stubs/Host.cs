// Stand-in for the Unity engine's own side (UnityEngine.Host, not Unity API): frames, messages,
// coroutines, contacts, input and drawing, as the engine would drive the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public class Drawing
		{
			public Rect rect;
			public string texture, text;
			public Color color;
			public Matrix4x4 matrix;
		}

		class Routine { public MonoBehaviour owner; public IEnumerator body; public double resume; }

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static readonly List<Tuple<Object, double>> dying = new List<Tuple<Object, double>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> messages = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		internal static double time;
		internal static string levelToLoad;

		public static readonly List<Drawing> Drawn = new List<Drawing>();
		public static readonly List<string> Heard = new List<string>();

		public static void Reset()
		{
			Unload();
			ignored.Clear(); dying.Clear();
			PlayerPrefs.ints.Clear();
			Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); pressed.Clear(); released.Clear();
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Drawn.Clear(); Heard.Clear();
			levelToLoad = Application.loadedLevelName = null;
		}

		public static void Prefab(GameObject prefab)
		{
			foreach (var g in scene.Where(g => g == prefab || IsBelow(g.transform, prefab.transform)).ToList()) scene.Remove(g);
		}
		static bool IsBelow(Transform t, Transform top) { return t.parent != null && (t.parent == top || IsBelow(t.parent, top)); }

		public static void Hold(string control) { Input.held.Add(control); pressed.Add(control); }
		public static void Release(string control) { Input.held.Remove(control); released.Add(control); }

		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			for (int i = 0, n = (int)Math.Round(seconds / deltaTime); i < n; i++) Frame(deltaTime);
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			Input.down.Clear(); Input.down.UnionWith(pressed); pressed.Clear();
			Input.up.Clear(); Input.up.UnionWith(released); released.Clear();
			foreach (var s in Scripts().Where(s => !s.started).ToList()) { s.started = true; Send(s, "Start"); }
			Contacts();
			foreach (var s in Scripts().Where(s => s.started)) Send(s, "Update");
			foreach (var r in routines.ToList()) if (r.resume <= time) Step(r);
			Sweep();
			Drawn.Clear();
			foreach (var s in Scripts())
			{
				GUI.color = GUI.backgroundColor = Color.white;
				GUI.matrix = Matrix4x4.identity;
				// OnGUI runs once per frame here, whereas Unity calls it once for each GUI event,
				// several times a frame.
				Send(s, "OnGUI");
			}
			if (levelToLoad != null)
			{
				Unload();
				Application.loadedLevelName = levelToLoad;
				levelToLoad = null;
			}
		}

		// Every scene object goes, with its coroutines and contacts.
		static void Unload()
		{
			foreach (var g in scene) g.destroyed = true;
			scene.Clear(); routines.Clear(); touching.Clear();
		}

		static List<MonoBehaviour> Scripts()
		{
			return scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).ToList();
		}
		internal static IEnumerable<Collider> Colliders()
		{
			return scene.Where(g => !g.destroyed).Select(g => g.GetComponent<Collider>()).Where(c => c != null);
		}

		/// <summary>
		/// Any two overlapping colliders exchange messages here whether or not either has a
		/// Rigidbody, whereas Unity needs one on at least one of them.
		/// </summary>
		static void Contacts()
		{
			var now = new HashSet<Tuple<Collider, Collider>>();
			var colliders = Colliders().ToList();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					var pair = Tuple.Create(a, b);
					bool trigger = a.isTrigger || b.isTrigger, was = touching.Contains(pair);
					if (ignored.Contains(pair) || !a.Overlaps(b))
					{
						if (was && trigger) { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
						continue;
					}
					now.Add(pair);
					if (trigger) { string m = was ? "OnTriggerStay" : "OnTriggerEnter"; Tell(a, m, b); Tell(b, m, a); }
					else if (!was)
					{
						// Solid pairs get only OnCollisionEnter, once when they begin to overlap.
						// Unity also sends OnCollisionStay and OnCollisionExit.
						Tell(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
						Tell(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			touching = now;
		}
		static void Tell(Collider to, string message, object argument)
		{
			foreach (var s in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(s, message, argument);
		}

		// Calls a message by name, public or not; one that returns IEnumerator runs as a coroutine.
		internal static void Send(Component target, string message, params object[] args)
		{
			if (target.destroyed || target.gameObject.destroyed) return;
			var key = Tuple.Create(target.GetType(), message, args.Length);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
				for (var t = target.GetType(); method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					messages[key] = method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
			if (method == null) return;
			try
			{
				var result = method.Invoke(target, args) as IEnumerator;
				if (result != null) Step(new Routine { owner = (MonoBehaviour)target, body = result });
			}
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}

		static void Step(Routine r)
		{
			routines.Remove(r);
			if (r.owner.destroyed || r.owner.gameObject.destroyed) return;
			try { if (!r.body.MoveNext()) return; }
			catch (Exception e) { Console.Error.WriteLine(e); return; }
			var wait = r.body.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds just resumes next frame. Unity instead
			// waits for a yielded coroutine to finish, or until the end of the frame for
			// WaitForEndOfFrame.
			r.resume = wait == null ? time + 1e-9 : time + wait.seconds - 1e-6;
			routines.Add(r);
		}

		internal static void Destroy(Object obj, float delay) { dying.Add(Tuple.Create(obj, time + delay - 1e-6)); }

		static void Sweep()
		{
			foreach (var d in dying.Where(d => d.Item2 <= time).ToList())
			{
				dying.Remove(d);
				var g = d.Item1 as GameObject;
				if (g != null) Remove(g);
				else if (d.Item1 is Component) { d.Item1.destroyed = true; ((Component)d.Item1).gameObject.components.Remove((Component)d.Item1); }
				else d.Item1.destroyed = true;
			}
		}
		static void Remove(GameObject g)
		{
			g.destroyed = true;
			scene.Remove(g);
			if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			foreach (var c in g.components) c.destroyed = true;
			foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		// Copies what Unity would serialize: the stand-in's own fields, and a script's public ones;
		// references inside the copied object point at the copy.
		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Host).Assembly)) continue;
					var value = f.GetValue(from);
					Object mapped;
					if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
					f.SetValue(to, value);
				}
		}
	}
}
