using UnityEngine;

/// <summary>
/// Keeps its object across level loads.
/// </summary>
public class DontDestroyThis : MonoBehaviour {
	private void Awake () {
		DontDestroyOnLoad(gameObject);
	}
}
