using UnityEngine;

/// <summary>
/// The level's main camera; it plays the level music. The instance is set by TimeAttackMode on
/// level load.
/// </summary>
public class CameraController : MonoBehaviour {
	public static CameraController instance;
	
	public AudioClip levelMusic;
	public bool isOrbiting;
	
	internal AudioSource myAudio;
	
	private void Awake () {
		myAudio = audio;
	}
	
	public void PlayMusic(AudioClip clip, float volume, bool loop) {
		myAudio.clip = clip;
		myAudio.volume = volume;
		myAudio.loop = loop;
		myAudio.Play();
	}
}
