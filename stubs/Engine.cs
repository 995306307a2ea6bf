// The host's part, which Unity does itself and has no twin of: the scene's objects, the frame loop
// (Awake, Start, Update, coroutines, the audio clock), the end of a frame with its destroys and
// level load, and what the host hands in (a pressed key, a released mouse button, the scene builder).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Builds a loaded level by name, as Unity loads the scene.
		/// </summary>
		public static Action<string> sceneLoader;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static string levelToLoad;
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static double now;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeAt;
		}

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			now += deltaTime;
			List<MonoBehaviour> waking;
			while((waking = Scripts().Where(script => !script.awoken && script.gameObject.activeInHierarchy).ToList()).Count > 0) {
				foreach(MonoBehaviour script in waking) {
					script.awoken = true;
					Send(script, "Awake");
				}
			}
			Flush();
			foreach(MonoBehaviour script in Scripts()) {
				if(script.awoken && !script.started && IsRunning(script)) {
					script.started = true;
					Send(script, "Start");
				}
			}
			foreach(MonoBehaviour script in Scripts()) {
				if(script.started && IsRunning(script)) Send(script, "Update");
			}
			foreach(Routine routine in routines.ToArray()) {
				if(!routine.owner || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
				else if(now >= routine.resumeAt - 1e-6) Step(routine);
			}
			foreach(GameObject go in objects.ToArray()) {
				foreach(AudioSource source in go.components.OfType<AudioSource>()) source.Advance(deltaTime);
			}
			Input.keysDown.Clear();
			Input.mouseButtonsUp.Clear();
			Flush();
			if(levelToLoad != null) {
				string level = levelToLoad;
				levelToLoad = null;
				foreach(GameObject go in objects.ToArray()) {
					if(!go.transform.root.gameObject.kept) Object.Destroy(go);
				}
				Flush();
				Application.loadedLevelName = level;
				if(sceneLoader != null) sceneLoader(level);
			}
		}

		/// <summary>
		/// Runs 1/60 s frames for that many seconds.
		/// </summary>
		public static void Run(float seconds) {
			for(int i = 0; i < Math.Round(seconds * 60); i++) Frame(1f / 60);
		}

		public static void PressKey(KeyCode key) {
			Input.keysDown.Add(key);
		}

		public static void ReleaseMouseButton(int button) {
			Input.mouseButtonsUp.Add(button);
		}

		/// <summary>
		/// Clears the scene, the clock, the prefs and the host's input between runs.
		/// </summary>
		public static void Reset() {
			foreach(GameObject go in objects) Object.Destroy(go);
			Flush();
			objects.Clear();
			routines.Clear();
			now = 0;
			levelToLoad = null;
			sceneLoader = null;
			Application.loadedLevelName = null;
			Input.keysDown.Clear();
			Input.mouseButtonsUp.Clear();
			PlayerPrefs.DeleteAll();
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		private static void Step(Routine routine) {
			if(!routine.body.MoveNext()) {
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resumeAt = now + (wait == null ? 0 : wait.seconds);
		}

		private static IEnumerable<MonoBehaviour> Scripts() {
			return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		private static bool IsRunning(MonoBehaviour script) {
			return script.enabled && !script.destroyed && script.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Calls the named method with that many arguments where the component's class has one.
		/// </summary>
		internal static void Send(Component target, string name, params object[] args) {
			string key = target.GetType().FullName + "." + name + "/" + args.Length;
			MethodInfo method;
			if(!methods.TryGetValue(key, out method)) {
				for(Type type = target.GetType(); method == null && type != null; type = type.BaseType) {
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				}
				methods[key] = method;
			}
			if(method != null) method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		private static void Flush() {
			Object[] targets = doomed.ToArray();
			doomed.Clear();
			foreach(Object target in targets) {
				if(target.destroyed) continue;
				GameObject go = target as GameObject;
				List<Component> components = go == null ? new List<Component> { (Component)target } : go.Hierarchy().SelectMany(g => g.components).ToList();
				foreach(Component component in components) {
					if(component is Behaviour behaviour && behaviour.enabled && component.gameObject.activeInHierarchy) Send(component, "OnDisable");
					Send(component, "OnDestroy");
					component.destroyed = true;
					if(go == null) component.gameObject.components.Remove(component);
				}
				if(go == null) continue;
				foreach(GameObject child in go.Hierarchy().ToList()) {
					child.destroyed = true;
					objects.Remove(child);
				}
				go.transform.parent = null;
			}
		}
	}
}
