// Stand-in for the Unity engine (UnityEngine), which no registry serves: only the types and members
// that the game's scripts call, behaving as Unity does on the frame clock that Engine drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// As in Unity, the object goes at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.doomed.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}

		/// <summary>
		/// Only this conversion treats a destroyed object as gone, because == and != stay plain
		/// reference checks here. Unity overloads them, so there a destroyed object also equals
		/// null.
		/// </summary>
		public static implicit operator bool(Object obj) {
			return obj != null && !obj.destroyed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;

		internal bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unity sends OnEnable when an object becomes active, and Awake to scripts not yet woken.
		/// Here OnEnable is never sent, and Awake waits for the next Engine.Frame.
		/// </summary>
		public void SetActive(bool value) {
			if(!value) {
				foreach(GameObject go in Hierarchy()) {
					foreach(Component component in go.components.ToArray()) {
						if(component is Behaviour behaviour && behaviour.enabled && go.activeInHierarchy) Engine.Send(component, "OnDisable");
					}
				}
			}
			activeSelf = value;
		}

		/// <summary>
		/// The new component's Awake runs at the next Engine.Frame, not inside AddComponent as in
		/// Unity for an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach(Component component in components) {
				if(component is T found) return found;
			}
			return null;
		}

		/// <summary>
		/// Calls the method of that name on every script of the object, enabled or not.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach(Component component in components.ToArray()) {
				Engine.Send(component, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		internal IEnumerable<GameObject> Hierarchy() {
			yield return this;
			foreach(Transform child in transform) {
				foreach(GameObject go in child.gameObject.Hierarchy()) yield return go;
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				// Turning a behaviour back on sends no OnEnable here, unlike Unity.
				if(isEnabled && !value && gameObject.activeInHierarchy) Engine.Send(this, "OnDisable");
				isEnabled = value;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Parents offset children only by their position. Unity also applies their rotation and
		/// scale, so a parent whose scale is not one places children differently there.
		/// </summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform FindChild(string name) {
			return children.Find(child => child.name == name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The enabled camera tagged "MainCamera".
		/// </summary>
		public static Camera main {
			get {
				foreach(GameObject go in Engine.objects) {
					Camera camera = go.GetComponent<Camera>();
					if(go.tag == "MainCamera" && go.activeInHierarchy && camera && camera.enabled) return camera;
				}
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>
	/// A clip plays for its length on the frame clock; one-shots play beside it and count as playing.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool loop;
		/// <summary>
		/// Nothing reads playOnAwake, so no source starts playing when it wakes. In Unity an
		/// enabled source with a clip starts on awake when this is true.
		/// </summary>
		public bool playOnAwake = true;
		private bool playing;
		private readonly List<float> oneShotsLeft = new List<float>();

		public bool isPlaying { get { return playing || oneShotsLeft.Count > 0; } }

		public void Play() {
			playing = clip;
			time = 0;
		}

		public void Stop() {
			playing = false;
			time = 0;
			oneShotsLeft.Clear();
		}

		public void PlayOneShot(AudioClip clip) {
			if(clip) oneShotsLeft.Add(clip.length);
		}

		internal void Advance(float deltaTime) {
			for(int i = oneShotsLeft.Count - 1; i >= 0; i--) {
				oneShotsLeft[i] -= deltaTime;
				if(oneShotsLeft[i] <= 0) oneShotsLeft.RemoveAt(i);
			}
			if(!playing) return;
			time += deltaTime;
			if(time >= clip.length) {
				if(loop) time %= clip.length;
				else playing = false;
			}
		}
	}

	/// <summary>
	/// Remembers the animation last played, the default one by an empty name.
	/// </summary>
	public class Animation : Behaviour
	{
		private string playing;

		/// <summary>
		/// Playing never ends on its own, so isPlaying stays true until another Play. In Unity it
		/// turns false once a non-looping clip finishes.
		/// </summary>
		public bool isPlaying { get { return playing != null; } }

		public void Play() {
			playing = "";
		}

		public void Play(string animation) {
			playing = animation;
		}

		public bool IsPlaying(string name) {
			return playing == name;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A box of size one at its transform's position.
	/// </summary>
	public class BoxCollider : Collider
	{
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Casts against the enabled box colliders of active objects on the mask's layers, nearest first.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach(GameObject go in Engine.objects) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				float distance;
				// Unlike Unity, the direction is not normalized, so distance and maxDistance count
				// in multiples of its length. A ray that starts inside a box also hits it at
				// distance 0, which Unity does not report.
				if(box && box.enabled && go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0 && HitsBox(origin, direction, go.transform.position, out distance) && distance <= nearest) {
					nearest = distance;
					hitInfo.collider = box;
				}
			}
			return hitInfo.collider != null;
		}

		private static bool HitsBox(Vector3 origin, Vector3 direction, Vector3 center, out float distance) {
			float near = 0, far = float.MaxValue;
			for(int axis = 0; axis < 3; axis++) {
				float low = center[axis] - 0.5f, high = center[axis] + 0.5f;
				if(direction[axis] == 0) {
					if(origin[axis] < low || origin[axis] > high) near = float.MaxValue;
					continue;
				}
				float first = (low - origin[axis]) / direction[axis], second = (high - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(first, second));
				far = Math.Min(far, Math.Max(first, second));
			}
			distance = near;
			return near <= far;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float this[int axis] { get { return axis == 0 ? x : axis == 1 ? y : z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color grey { get { return gray; } }

		public static Color Lerp(Color a, Color b, float t) {
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public enum KeyCode { Escape = 27 }

	/// <summary>
	/// Holds what the host pressed or released for the current frame.
	/// </summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonUp(int button) {
			return mouseButtonsUp.Contains(button);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// Carried out at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) {
			Engine.levelToLoad = name;
		}
	}

	/// <summary>
	/// Kept in memory for the process.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		private static T Get<T>(string key, T defaultValue) {
			object value;
			return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditModeAttribute : Attribute
	{
	}
}
