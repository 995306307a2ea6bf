using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and builds the few objects its scripts need, as a scene
/// holds them.
/// </summary>
public abstract class SceneTest
{
	protected const float frame = 1f / 60;

	protected SceneTest() {
		Engine.Reset();
		UICamera.lastHit = new RaycastHit();
	}

	protected static GameObject Make(string name, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	protected static T Make<T>(string name, Transform parent = null) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	protected static AudioClip Clip(float seconds) {
		return AudioClip.Create("Clip", (int)(seconds * 1000), 1, 1000, false);
	}
}
