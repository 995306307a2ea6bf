using UnityEngine;

/// <summary>
/// The in-level GUI; the instance is set by TimeAttackMode on level load. It stays disabled until
/// play starts, so the audio source is cached in Awake, which still runs.
/// </summary>
public class GUIMaster : MonoBehaviour {
	public static GUIMaster instance;
	public static bool isRestartPressed;
	
	public bool isHomePressed;
	public GameObject timeOut;
	public GameObject timeAttackDialogue;
	public UILabel timerLabel;
	public AudioClip clickButtonSFX;
	
	internal AudioSource myAudio;
	
	private void Awake () {
		myAudio = audio;
	}
	
	/// <summary>
	/// Does nothing if the source is busy, so callers stop it first.
	/// </summary>
	public void PlayOneShot(AudioClip clip) {
		if(!myAudio.isPlaying) {
			myAudio.clip = clip;
			myAudio.Play();
		}
	}
	
	// Shows or hides the in-level GUI, the child objects.
	public void ShowGUI(bool show) {
		foreach (Transform child in transform) {
			child.gameObject.SetActive(show);
		}
	}
}
