using UnityEngine;

/// <summary>
/// Holds the level's play state; the instance is set by TimeAttackMode on level load.
/// </summary>
public class GameMaster : MonoBehaviour {
	public static GameMaster instance;
	
	// The layers Physics.Raycast looks for the player on.
	public int playerLayerMask;
	public bool isGamePaused;
}
