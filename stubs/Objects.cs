// Stand-in for Unity's objects and components (UnityEngine): not Unity, written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		public string name { get; set; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var component = original as Component;
			var source = component != null ? component.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copy = source.Copy(map, null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList()) Host.CopyFields(pair.Key, pair.Value, map);
			copy.Enter();
			return component != null ? map[component] : copy;
		}
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj != null) Host.Destroy(obj, t); }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this(true) { }
		internal GameObject(bool scene)
		{
			name = "New Game Object";
			transform = (Transform)Attach(new Transform());
			if (scene) Host.scene.Add(this);
		}

		internal GameObject Copy(Dictionary<Object, Object> map, Transform parent)
		{
			var copy = new GameObject(false) { name = name, tag = tag };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (var c in components.Where(c => !(c is Transform))) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var child in transform.children) child.gameObject.Copy(map, copy.transform);
			return copy;
		}

		// Puts a copied object and its children in the scene, then wakes their scripts.
		internal void Enter()
		{
			var all = new List<GameObject>();
			Collect(all);
			Host.scene.AddRange(all);
			foreach (var g in all) foreach (var c in g.components.ToList()) Host.Send(c, "Awake");
		}
		void Collect(List<GameObject> all) { all.Add(this); foreach (var child in transform.children) child.gameObject.Collect(all); }

		Component Attach(Component c) { c.go = this; components.Add(c); return c; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Host.FindType(className)); }
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			Host.Send(c, "Awake");
			return c;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		internal Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public static GameObject FindGameObjectWithTag(string tag) { return Host.scene.FirstOrDefault(g => !g.destroyed && g.tag == tag); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.scene.Where(g => !g.destroyed && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class MonoBehaviour : Component
	{
		[NonSerialized] internal bool started;
	}

	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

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
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public void Translate(Vector3 v) { position = position + rotation * v; }
		public void Rotate(Vector3 euler) { rotation = rotation * Quaternion.Euler(euler); }
		public void LookAt(Vector3 point) { if ((point - position).sqrMagnitude > 0) rotation = Quaternion.LookRotation(point - position); }
		/// <summary>
		/// Only direct children are searched, and the name must match whole. Unity also follows a
		/// path such as "a/b" down to grandchildren.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.gameObject.name == childName); }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		[NonSerialized] double end = -1;
		public bool isPlaying { get { return Host.time < end; } }
		public void Play() { Stop(); if (clip != null) { end = Host.time + clip.length; Host.Heard.Add(clip.name); } }
		public void Stop() { end = -1; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) Host.Heard.Add(clip.name); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
	}

	public class Animation : Component
	{
		[NonSerialized] string playing;
		/// <summary>
		/// Any name counts as playing from CrossFade until the next call, with no clip needed and
		/// no end. Unity plays only clips the component holds, and a clip that does not loop stops.
		/// </summary>
		public void CrossFade(string animation) { playing = animation; }
		public bool IsPlaying(string animation) { return playing == animation; }
	}

	public class Renderer : Component { public bool enabled = true; }
	public class Light : Component { public float intensity = 1; }
	public class ParticleSystem : Component { public float emissionRate = 10; }
	/// <summary>
	/// The body is empty, so nothing falls or moves, unlike Unity's Rigidbody, which applies
	/// gravity and velocity.
	/// </summary>
	public class Rigidbody : Component { }
	public class GUITexture : Component
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public bool enabled = true;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Every collider here is a box of the given size, aligned to the world axes and never
		/// turned by the object's rotation. Unity's Collider is a base for shapes that follow
		/// rotation.
		/// </summary>
		internal bool Hit(Ray ray, out float distance)
		{
			Vector3 min = transform.position - size / 2, max = transform.position + size / 2;
			float near = 0, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			// A ray that starts inside the box keeps near at 0 and hits at distance 0. Unity's
			// raycasts skip colliders that contain their origin.
			distance = near;
			return near <= far;
		}
		internal bool Overlaps(Collider other)
		{
			Vector3 d = transform.position - other.transform.position, s = (size + other.size) / 2;
			return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y && Math.Abs(d.z) <= s.z;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			var ray = new Ray(origin, direction);
			hitInfo = new RaycastHit();
			float best = maxDistance, d;
			bool found = false;
			foreach (var c in Host.Colliders())
				if (c.Hit(ray, out d) && d <= best) { best = d; found = true; hitInfo.point = ray.GetPoint(d); }
			return found;
		}
		public static void IgnoreCollision(Collider a, Collider b) { Host.ignored.Add(Tuple.Create(a, b)); Host.ignored.Add(Tuple.Create(b, a)); }
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get { var g = Host.scene.FirstOrDefault(o => !o.destroyed && o.tag == "MainCamera" && o.GetComponent<Camera>() != null); return g == null ? null : g.GetComponent<Camera>(); }
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
			var local = new Vector3((2 * p.x / Screen.width - 1) * t * Screen.width / Screen.height, (2 * p.y / Screen.height - 1) * t, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Texture : Object { }
	/// <summary>
	/// Width and height are dropped, so this texture has no size or pixels, unlike Unity's.
	/// </summary>
	public class Texture2D : Texture { public Texture2D(int width, int height) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
