using UnityEngine;

/// <summary>
/// Has no behaviour of its own yet; both Unity callbacks are empty.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	}
}
