using UnityEngine;

/// <summary>
/// Enabled by StartScreen once the opening logos are over; it has no behaviour of its own yet.
/// </summary>
public class MainMenuHandler : MonoBehaviour {
}
