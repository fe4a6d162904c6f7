// Stand-in for the Unity engine (UnityEngine), which can't be had here. Not the engine: a plain
// scene graph with Unity's messages and frame loop (Host), Instantiate's copying, input set by the
// host, a camera that draws nothing, bounds-based raycasts and triggers, and JSON for assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a GameObject can be passed here, and any other Object throws InvalidCastException
		/// at the cast; Unity also takes a component, clones its whole object and returns the
		/// copy's matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = (GameObject)(Object)original;
			return (T)(Object)Host.Clone(source, source.transform.position, source.transform.rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)(Object)Host.Clone((GameObject)(Object)original, position, rotation);
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj)
				Host.pendingDestroys.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
				return;
			// No OnDestroy message is sent, and a destroyed component gets no OnDisable either,
			// while Unity sends both. A destroyed component also stays in its object's list, so
			// GetComponent can still return it, though it then compares equal to null.
			if (obj is GameObject go)
				Host.DestroyGameObject(go);
			else
				obj.destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		/// <summary>Whether Awake/OnEnable have been sent for the object's current activeInHierarchy.</summary>
		[NonSerialized] internal bool live;
		public bool isStatic;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inWorld)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (inWorld)
			{
				Host.roots.Add(this);
				live = true;
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active)
					return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Host.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (live)
				Host.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found)
					return found;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Host.Tree(this))
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t)
							found.Add(t);
			return found.ToArray();
		}

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared as a whole name here, while Unity's
			// GameObject.Find walks it as a path down the hierarchy.
			foreach (GameObject go in Host.World())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		[NonSerialized] internal bool awake;
		[NonSerialized] internal bool started;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform { get { return owner.transform; } }

		/// <summary>
		/// Only a getter is overridden, so assigning a component's name stores it on the component
		/// and leaves the object's name as it was; in Unity the assignment renames the GameObject.
		/// </summary>
		public override string name { get { return owner.name; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (gameObject != null && gameObject.live)
					Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Calls the named method on this behaviour after that many seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, due = Time.time + time });
		}

		public void CancelInvoke(string methodName)
		{
			Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 localPos;
		[NonSerialized] Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		/// <summary>
		/// Transforms carry no scale here: the world position is the parent's position plus its
		/// rotation applied to the local position, whereas Unity also multiplies by the parent's
		/// scale.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.position + parentTransform.rotation * localPos; }
			set { localPos = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return parentTransform; } }

		/// <summary>Moves the object under a new parent, keeping its world position and rotation.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Attach(newParent);
			position = worldPosition;
			rotation = worldRotation;
			Host.Refresh(gameObject);
		}

		internal void Attach(Transform newParent)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				Host.roots.Remove(gameObject);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else if (!gameObject.destroyed)
				Host.roots.Add(gameObject);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The child with that name; a path such as "a/b" goes down several levels.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		/// <summary>Turns the object by these Euler angles around its own axes.</summary>
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
	}

	public static class Time
	{
		/// <summary>Every frame is one fixed step of 0.02 seconds.</summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>Exceptions caught in messages and events since the last Host.Reset.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogException(Exception exception)
		{
			Exceptions.Add(exception);
			Console.Error.WriteLine(exception);
		}
	}

	public static class Application
	{
		/// <summary>Set by Quit; the host ends the program when it sees it.</summary>
		public static bool quitRequested { get; internal set; }

		public static void Quit() { quitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 here; Unity reports the size of the actual screen or window.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only these keys exist, numbered from zero in this order; Unity's KeyCode has many more
		/// and gives letters their character codes, so an int cast to KeyCode does not match
		/// between the two.
		/// </summary>
		A, D, E, Q, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, PageUp, PageDown, Escape,
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	/// <summary>Input state; the host sets it between frames, and Down/Up last one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
		public static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

		public static void PressKey(KeyCode key)
		{
			if (held.Add(key))
				down.Add(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			if (held.Remove(key))
				up.Add(key);
		}

		public static void PressMouseButton(int button) { mouseDown.Add(button); }
		public static void ReleaseMouseButton(int button) { mouseUp.Add(button); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			mouseDown.Clear();
			mouseUp.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			held.Clear();
			touches.Clear();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>A pinhole camera over Screen.width x Screen.height; Render draws nothing.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public RenderTexture targetTexture;

		/// <summary>The active camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.Active<Camera>())
					if (c.gameObject.tag == "MainCamera" && c.enabled)
						return c;
				return null;
			}
		}

		float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Ray ScreenPointToRay(Vector3 point)
		{
			Vector3 local = new Vector3(point.x - Screen.width / 2f, point.y - Screen.height / 2f, Focal);
			// The ray starts at the camera's position here; Unity's ScreenPointToRay starts it on
			// the near clip plane.
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			float scale = Focal / local.z;
			return new Vector3(Screen.width / 2f + local.x * scale, Screen.height / 2f + local.y * scale, local.z);
		}

		/// <summary>
		/// Draws nothing and leaves targetTexture as it was; Unity renders the camera's view into
		/// targetTexture or the screen.
		/// </summary>
		public void Render() { }
	}

	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>The nearest active collider whose bounds the ray enters.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			// Each collider is tested by its axis-aligned world bounds, so a rotated box or a mesh
			// is hit wherever its enclosing box is; Unity tests the collider's real shape.
			foreach (Collider c in Host.Active<Collider>())
			{
				if (c.HasBounds && c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
				{
					hitInfo = new RaycastHit { distance = d, collider = c };
					found = true;
				}
			}
			return found;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		internal virtual bool HasBounds { get { return true; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		/// <summary>World bounds of a local box under this object's position and rotation.</summary>
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Bounds world = new Bounds(transform.position + transform.rotation * center, Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				world.Encapsulate(transform.position + transform.rotation * (center + new Vector3(corner.x * size.x, corner.y * size.y, corner.z * size.z)));
			}
			return world;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBox(center, size); } }
	}

	public class MeshCollider : Collider
	{
		public bool convex;

		/// <summary>The mesh on this object's MeshFilter.</summary>
		public Mesh sharedMesh
		{
			get
			{
				// Read from the object's MeshFilter on every access and cannot be set; Unity's
				// MeshCollider keeps its own sharedMesh, which scripts may assign.
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter == null ? null : filter.sharedMesh;
			}
		}

		internal override bool HasBounds { get { return sharedMesh != null && sharedMesh.vertices.Length > 0; } }

		public override Bounds bounds
		{
			get
			{
				Bounds local = sharedMesh.bounds;
				return WorldBox(local.center, local.size);
			}
		}
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;

		public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * radius * 2); } }

		/// <summary>
		/// Returns the collider's own transform; Unity's pose includes suspension travel and wheel
		/// spin.
		/// </summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation;
		}
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationY = 32,
		FreezeAll = 126,
	}

	/// <summary>Each fixed step moves its object by velocity * dt; frozen axes keep no velocity.</summary>
	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;

		internal void Step(float dt)
		{
			// No gravity, drag, rotation or collision response here: the body only moves by its
			// velocity. A Unity Rigidbody also falls under gravity by default and is pushed back
			// by colliders.
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
				velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				velocity.z = 0;
			transform.position = transform.position + velocity * dt;
		}
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Plain public arrays: editing an element changes the mesh at once. Unity's vertices and
		/// triangles getters return copies, so there a changed array must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0)
					return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }

		public Material(Material source)
		{
			// Copies only color and name; Unity's copy constructor also takes the shader and every
			// other property.
			color = source.color;
			name = source.name;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		/// <summary>This renderer's own material, copied from the shared one on first use.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { }
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Keeps only the name: no sample data, length, channels or frequency are stored.
			return new AudioClip { name = name };
		}
	}

	/// <summary>No sound device: a source only keeps its settings and whether it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		[NonSerialized] bool playing;

		/// <summary>
		/// Stays true until Stop, as no clip is ever played through; in Unity it turns false when a
		/// non-looping clip ends or the source is disabled.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		/// <summary>Does nothing on a source that is not active and enabled.</summary>
		public void Play()
		{
			if (isActiveAndEnabled)
				playing = true;
		}

		public void Stop() { playing = false; }
	}

	public class AudioHighPassFilter : Behaviour { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Awake and OnEnable are not called on the new instance, unlike Unity's
			// CreateInstance.
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	/// <summary>Reads JSON into the public fields of an object; object references are not read.</summary>
	public static class JsonUtility
	{
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Fill(objectToOverwrite, JsonDocument.Parse(json).RootElement);
		}

		static void Fill(object target, JsonElement json)
		{
			foreach (JsonProperty property in json.EnumerateObject())
			{
				// Only public fields are read and NonSerialized is not checked; Unity's
				// JsonUtility also fills private fields marked SerializeField and skips
				// NonSerialized ones.
				FieldInfo field = target.GetType().GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (field != null && !typeof(Object).IsAssignableFrom(field.FieldType))
					field.SetValue(target, Read(property.Value, field.FieldType));
			}
		}

		static object Read(JsonElement json, Type type)
		{
			if (json.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return json.GetString();
			if (type == typeof(bool))
				return json.GetBoolean();
			if (type.IsEnum)
				return Enum.ToObject(type, json.GetInt32());
			if (type.IsPrimitive)
				return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray())
					array.SetValue(Read(item, type.GetElementType()), i++);
				return array;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray())
					list.Add(Read(item, type.GetGenericArguments()[0]));
				return list;
			}
			object value = Activator.CreateInstance(type, true);
			Fill(value, json);
			return value;
		}
	}

	/// <summary>
	/// The engine's player loop: holds the world, sends the messages and runs a frame. The host
	/// program calls Frame, Send and Reset.
	/// </summary>
	public static class Host
	{
		internal struct PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The objects at the top of the world, in creation order.</summary>
		public static IReadOnlyList<GameObject> Roots { get { return roots; } }

		/// <summary>The object and all below it, parents before children.</summary>
		internal static List<GameObject> Tree(GameObject top)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(top, list);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, list);
		}

		/// <summary>Every object, parents before children.</summary>
		internal static List<GameObject> World()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				Collect(root, list);
			return list;
		}

		/// <summary>Sends a message to a component by name, private methods too; errors are logged.</summary>
		internal static void Call(Component target, string message, params object[] args)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				methods[(type, message)] = method;
			}
			if (method == null || method.GetParameters().Length != args.Length)
				return;
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Awake (once) and OnEnable for a component on an object that is live.</summary>
		internal static void Wake(Component c)
		{
			if (!c.awake)
			{
				c.awake = true;
				Call(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.live)
				Call(c, "OnEnable");
		}

		/// <summary>Sends Awake/OnEnable or OnDisable where activeInHierarchy changed below top.</summary>
		internal static void Refresh(GameObject top)
		{
			foreach (GameObject go in Tree(top))
			{
				bool now = go.activeInHierarchy;
				if (now == go.live)
					continue;
				go.live = now;
				foreach (Component c in go.components.ToArray())
				{
					if (now)
						Wake(c);
					else if (c is Behaviour b && b.enabled && c.awake)
						Call(c, "OnDisable");
				}
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			go.SetActive(false);
			go.transform.Attach(null);
			roots.Remove(go);
			MarkDestroyed(go);
		}

		/// <summary>Marks the object, all below it and their components destroyed.</summary>
		static void MarkDestroyed(GameObject top)
		{
			foreach (GameObject go in Tree(top))
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
		}

		/// <summary>
		/// Instantiate: copies the object and all below it with their components. Fields are copied
		/// as Unity serializes them: lists, arrays and [Serializable] classes deep, references into
		/// the copied hierarchy pointed at the copies, other object references kept, events empty.
		/// </summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component source && !(source is Transform))
					CopyFields(source, pair.Value, map);
			roots.Add(copy);
			Refresh(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.active = source.active;
			copy.isStatic = source.isStatic;
			copy.tag = source.tag;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.Attach(copy.transform);
			return copy;
		}

		static readonly object NotCopied = new object();

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Host).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || !(field.IsPublic || engineType))
						continue;
					object value = CopyValue(field.GetValue(source), map);
					if (value != NotCopied)
						field.SetValue(target, value);
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsValueType || value is string)
				return value;
			if (type.Namespace == "UnityEngine.Events")
				return Activator.CreateInstance(type);
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return NotCopied;
		}

		/// <summary>The components of type T on active objects, in world order.</summary>
		internal static List<T> Active<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in World())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T found)
							list.Add(found);
			return list;
		}

		static void ForEachBehaviour(System.Action<Behaviour> action)
		{
			foreach (GameObject go in World())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && b.isActiveAndEnabled)
						action(b);
		}

		/// <summary>Start for behaviours that are new and active.</summary>
		static void StartNew()
		{
			ForEachBehaviour(b =>
			{
				if (!b.started)
				{
					b.started = true;
					Call(b, "Start");
				}
			});
		}

		/// <summary>
		/// One frame: Start for new behaviours, one fixed step of 0.02 s (FixedUpdate, rigidbodies,
		/// triggers), Update, due Invokes, Start for behaviours switched on during the frame,
		/// pending Destroys; input edges are cleared at the end.
		/// </summary>
		public static void Frame()
		{
			// Exactly one fixed step per frame, and no LateUpdate, coroutines or OnDestroy are
			// ever sent; Unity runs as many fixed steps as elapsed time calls for and sends
			// LateUpdate after Update.
			Time.time += Time.deltaTime;
			StartNew();
			ForEachBehaviour(b =>
			{
				if (b.started)
					Call(b, "FixedUpdate");
			});
			foreach (Rigidbody body in Active<Rigidbody>())
				body.Step(Time.deltaTime);
			Triggers();
			ForEachBehaviour(b =>
			{
				if (b.started)
					Call(b, "Update");
			});
			foreach (PendingInvoke due in invokes.FindAll(i => i.due <= Time.time + 1e-4f))
			{
				invokes.Remove(due);
				if (due.target)
					Call(due.target, due.method);
			}
			StartNew();
			foreach (Object o in pendingDestroys.ToArray())
				Object.DestroyImmediate(o);
			pendingDestroys.Clear();
			Input.EndFrame();
		}

		/// <summary>
		/// Every active trigger against every collider with a rigidbody: overlapping bounds send
		/// OnTriggerEnter once, OnTriggerStay each step after, OnTriggerExit when apart.
		/// </summary>
		static void Triggers()
		{
			// Messages go only to the trigger's object and only a rigidbody on the other collider
			// counts; Unity sends the trigger messages to both objects and accepts a rigidbody on
			// either side.
			List<Collider> colliders = Active<Collider>();
			HashSet<(Collider, Collider)> seen = new HashSet<(Collider, Collider)>();
			foreach (Collider trigger in colliders)
			{
				if (!trigger.isTrigger || !trigger.HasBounds)
					continue;
				foreach (Collider other in colliders)
				{
					if (other == trigger || !other.HasBounds || other.attachedRigidbody == null || !trigger.bounds.Intersects(other.bounds))
						continue;
					seen.Add((trigger, other));
					SendTo(trigger.gameObject, contacts.Add((trigger, other)) ? "OnTriggerEnter" : "OnTriggerStay", other);
				}
			}
			foreach ((Collider trigger, Collider other) in new List<(Collider, Collider)>(contacts))
			{
				if (seen.Contains((trigger, other)))
					continue;
				contacts.Remove((trigger, other));
				if (trigger && other && trigger.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
					SendTo(trigger.gameObject, "OnTriggerExit", other);
			}
		}

		static void SendTo(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour)
					Call(c, message, arg);
		}

		/// <summary>Sends a message with one argument to every active behaviour.</summary>
		public static void Send(string message, object arg)
		{
			ForEachBehaviour(b => Call(b, message, arg));
		}

		/// <summary>Empties the world and the engine's state, for a new scene.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				MarkDestroyed(root);
			roots.Clear();
			pendingDestroys.Clear();
			invokes.Clear();
			contacts.Clear();
			Input.Clear();
			Time.time = 0;
			Application.quitRequested = false;
			Debug.Exceptions.Clear();
			EventSystems.EventSystem.current = null;
			GoogleMobileAds.Api.InterstitialAd.shown = null;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			float half = degrees * Mathf.Deg2Rad / 2;
			Vector3 a = axis.normalized * Mathf.Sin(half);
			return new Quaternion(a.x, a.y, a.z, Mathf.Cos(half));
		}

		/// <summary>Rotates z degrees around z, then x around x, then y around y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float sinX = Mathf.Clamp(2 * (w * x - y * z), -1, 1);
				float ex = (float)Math.Asin(sinX);
				float ey, ez;
				if (Math.Abs(sinX) > 0.9999f)
				{
					ey = (float)Math.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				else
				{
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
		}

		static float Wrap(float degrees)
		{
			degrees %= 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(a, b) < 0)
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(a, b);
			if (dot < 0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			if (dot > 0.9995f)
				return Lerp(a, b, t);
			double angle = Math.Acos(dot);
			float wa = (float)(Math.Sin((1 - t) * angle) / Math.Sin(angle));
			float wb = (float)(Math.Sin(t * angle) / Math.Sin(angle));
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f == Vector3.zero)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			if (r == Vector3.zero)
				r = Vector3.Cross(Vector3.forward, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f turned into a quaternion.
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0)
			{
				float s = Mathf.Sqrt(trace + 1) * 2;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = Mathf.Sqrt(1 + r.x - u.y - f.z) * 2;
				q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z)
			{
				float s = Mathf.Sqrt(1 + u.y - r.x - f.z) * 2;
				q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = Mathf.Sqrt(1 + f.z - r.x - u.y) * 2;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1) { }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	/// <summary>An axis-aligned box in world space.</summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size / 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
			center = (lo + hi) / 2;
			size = hi - lo;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		/// <summary>Where the ray enters the box; false when it misses or starts inside.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo[i] || o > hi[i])
					{
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float value) { return a == b ? 0 : Clamp01((value - a) / (b - a)); }

		static readonly int[] perm = MakePermutation();

		static int[] MakePermutation()
		{
			System.Random random = new System.Random(0);
			int[] p = new int[512];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			for (int i = 255; i > 0; i--)
			{
				int j = random.Next(i + 1);
				(p[i], p[j]) = (p[j], p[i]);
			}
			for (int i = 0; i < 256; i++)
				p[256 + i] = p[i];
			return p;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }

		static float Gradient(int hash, float x, float y)
		{
			switch (hash & 3)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				default: return -x - y;
			}
		}

		/// <summary>Two-dimensional gradient noise, mostly between 0 and 1.</summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
			float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
			float u = Fade(xf), v = Fade(yf);
			int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1];
			int ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
			float x1 = Lerp(Gradient(aa, xf, yf), Gradient(ba, xf - 1, yf), u);
			float x2 = Lerp(Gradient(ab, xf, yf - 1), Gradient(bb, xf - 1, yf - 1), u);
			return (Lerp(x1, x2, v) + 1) / 2;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>An integer from min up to, not including, max.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}
}
