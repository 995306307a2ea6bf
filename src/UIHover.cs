/*
 * Gives a widget hover feedback from UICamera.lastHit. When its own collider becomes the hit, it
 * tweens to the hover color or scale, sends methodName to targetMessage and plays a sound. When
 * another collider or none is hit, it tweens back. Nothing happens while the splash screen runs.
 */
using UnityEngine;

public class UIHover : MonoBehaviour
{
	// PUBLIC VARIABLES //
	public AudioSource audioTarget;
	public AudioClip hoverSFX;
	
	public GameObject targetMessage;
	public string methodName;
	
	public bool useColor = true;
	public bool useScale = false;
	public bool pressNormal = true;

	public Color normalColor = Color.white;
	public Color hoverColor = Color.green;
	public Color pressedColor = Color.grey;
	
	public Vector3 normalScale = Vector3.one;
	public Vector3 hoverScale = new Vector3(1.25f, 1.25f, 1.25f);

	public float durationIn = 0.2f;
	public float durationOut = 0.2f;
	
	private GameObject myGameObject;
	private bool isHovered = false;
	
	private void OnDisable() {
		// OnDisable can run before Start sets myGameObject; a zero duration snaps the widget back
		// at once.
		if(useColor && myGameObject) TweenColor.Begin(myGameObject, 0, normalColor);
		if(useScale && myGameObject) TweenScale.Begin(myGameObject, 0, normalScale);
		isHovered = false;
	}
	
	private void Start() {
		myGameObject = gameObject;
	}

	private void Update() {
		if(StartScreen.hasJustStarted)
			return;
		
		Collider col = UICamera.lastHit.collider;
		
		// MOUSE IS HOVERING OTHER GAMEOBJECT //
		if(col != null && col.gameObject != myGameObject) {
			if(useColor) TweenColor.Begin(myGameObject, durationOut, normalColor);
			if(useScale) TweenScale.Begin(myGameObject, durationOut, normalScale);
			isHovered = false;
		}
		// MOUSE IS NOT HOVERING OTHER COLLIDERS //
		else if(col == null) {
			if(useColor) TweenColor.Begin(myGameObject, durationOut, normalColor);
			if(useScale) TweenScale.Begin(myGameObject, durationOut, normalScale);
			isHovered = false;
		}
		// MOUSE IS HOVERING MY COLLIDER //
		else if(col != null && !isHovered) {
			isHovered = true;
			if(useColor) TweenColor.Begin(myGameObject, durationIn, hoverColor);
			if(useScale) TweenScale.Begin(myGameObject, durationIn, hoverScale);
			if(targetMessage) targetMessage.SendMessage(methodName);
			PlayHoverSFX();
		}
		// MOUSE IS DOWN //
		else if(col != null && Input.GetMouseButtonUp(0)) {
			if(useColor && pressNormal) {
				TweenColor.Begin(myGameObject, durationIn, normalColor);
			}
		}
	}
	
	private void PlayHoverSFX() {
		// A clip at 0.35 s or less is left playing: at 0.2 s the hover sound is skipped, at 0.5 s
		// it restarts.
		if(!hoverSFX || (audioTarget.isPlaying && audioTarget.time <= 0.35f)) {
			return;
		}
		audioTarget.clip = hoverSFX;
		audioTarget.Play();
	}
}
