/*
 * Plays a splash sequence once per run. Each logo in logoNames fades in, holds and fades out. Then
 * the main menu camera and handler are enabled, music starts and the whole splash hierarchy is
 * destroyed. The static hasJustStarted stays false afterwards, so a later Start goes straight to
 * the menu.
 */
using UnityEngine;
using System.Collections;

public class StartScreen : MonoBehaviour
{
	// PUBLIC VARIABLES //
	public string[] logoNames = new string[2];
	public Camera mainMenuCamera;
	public MainMenuHandler mainMenuHandler;
	public AudioSource music;
	public float fadeSpeed = 0.5f;
	
	// PRIVATE VARIABLES //
	private UISprite mySprite;
	private int logoIndex = 0;
	private bool animateAlpha = false;
	private bool isFadeIn = false;
	
	// GLOBAL VARIABLES //
	public static bool hasJustStarted = true;
	
	// START FUNCTION //
	void Start () {
		if(!hasJustStarted) {
			mainMenuCamera.enabled = mainMenuHandler.enabled = true;
			if(music.enabled && !music.isPlaying) {
				music.Play();
			}
			Destroy(transform.root.gameObject);
		}
		
		// INITIALIZE VARIABLES //
		mySprite = GetComponent<UISprite>();
		
		// SET INITIAL STATE //
		mySprite.spriteName = logoNames[logoIndex];
		logoIndex++;
		mySprite.alpha = 0;
		animateAlpha = true;
		isFadeIn = true;
	}
	
	// UPDATE FUNCTION //
	void Update () {
		if(animateAlpha) {
			if(isFadeIn) {
				// Alpha changes by fadeSpeed per second, so 0.5 gives a two-second fade; two logos
				// take about nine seconds including the holds.
				mySprite.alpha += Time.deltaTime * fadeSpeed;
				if(mySprite.alpha >= 1) {
					StartCoroutine(FadeOut());
				}
			}
			else {
				mySprite.alpha -= Time.deltaTime * fadeSpeed;
				if(mySprite.alpha <= 0) {
					FadeIn();
				}
			}
		}
	}
	
	private void FadeIn() {
		if(logoIndex > logoNames.Length-1) {
			// FINISHED ANIMATING //
			animateAlpha = false;
			hasJustStarted = false;
			mainMenuCamera.enabled = mainMenuHandler.enabled = true;
			music.Play();
			Destroy(transform.root.gameObject);
		}
		else {
			// CHANGE SPRITE //
			mySprite.alpha = 0;
			mySprite.spriteName = logoNames[logoIndex];
			logoIndex++;
			isFadeIn = true;
			animateAlpha = true;
		}
	}
	
	private IEnumerator FadeOut() {
		mySprite.alpha = 1;
		// Stopping the animation keeps Update from starting this coroutine again on every frame of
		// the hold.
		animateAlpha = false;
		yield return new WaitForSeconds(0.5f);
		isFadeIn = false;
		animateAlpha = true;
	}
	
	private void FixResolution() {
    	if (!Screen.fullScreen) return;
    	Screen.SetResolution(9999, 9999, true);
	}
}
