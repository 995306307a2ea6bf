/*
 * Makes a square UISprite HDScale units wide when the screen is at least 500 pixels tall and
 * SDScale otherwise, then places certain named sprites at positions scaled from that size. It runs
 * on Awake, in edit mode too, and again on each UICamera screen resize until OnDestroy
 * unsubscribes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAdjuster : MonoBehaviour
{
	// PUBLIC VARIALBES //
	public int SDScale = 48;
	public int HDScale = 64;
	public bool useTransform = false;

	// PRIVATE VARIALBES //
	private UISprite mySprite;
	
	private void Awake() {
		// INITIALIZE VARIABLES //
		mySprite = GetComponent<UISprite>();
		
		// ADDS SCREEN SIZE CHANGE HANDLER //
		UICamera.onScreenResize += ScreenSizeChanged;
		
		AdjustSprites();
	}
	
	private void AdjustSprites() {
		if(Screen.height >= 500) {
			if(useTransform) {
				transform.localPosition = new Vector3(-HDScale, -HDScale, 0);
			}
			mySprite.width = mySprite.height = HDScale;
		}
		else {
			if(useTransform) {
				transform.localPosition = new Vector3(-SDScale, -SDScale, 0);
			}
			mySprite.width = mySprite.height = SDScale;
		}
		
		// Offsets scale with the width: at 64, DownArrowSprite sits at x 52.48 and
		// RightArrowSprite at (169.6, 41.6); other names keep the position set above.
		switch (transform.name) {
		case "DownArrowSprite":
			transform.localPosition = new Vector3 (mySprite.width * 0.82f, transform.localPosition.y, transform.localPosition.z);
			break;
		case "UpArrowSprite":
			transform.localPosition = new Vector3 (mySprite.width + (mySprite.width * 0.82f), mySprite.width + (mySprite.width * 0.35f), transform.localPosition.z);
			break;
		case "RightArrowSprite": {
			float offset = mySprite.width * 0.65f;
			transform.localPosition = new Vector3 (mySprite.width * 2 + offset, offset, transform.localPosition.z);
			break;
			}
		case "LeftArrowSprite":
			transform.localPosition = new Vector3 (mySprite.width, mySprite.width * 0.65f, transform.localPosition.z);
			break;
		case "NextPlayerSprite":
			transform.localPosition = new Vector3 ((useTransform ? -mySprite.width : 0) - (mySprite.width * 0.35f), mySprite.width * 0.35f, transform.localPosition.z);
			break;
		}
	}

	/// <summary>
	/// Unsubscribing stops the static event from calling into a destroyed component.
	/// </summary>
	private void OnDestroy() {
		// REMOVES SCREEN SIZE CHANGE HANDLER //
		UICamera.onScreenResize -= ScreenSizeChanged;
	}

	private void ScreenSizeChanged() {
		AdjustSprites();
	}
}
