using UnityEngine;

/// <summary>
/// The player's state that lifts read and set.
/// </summary>
public class PlayerController : MonoBehaviour {
	public bool canControl = true;
	public bool isFlipping;
}
