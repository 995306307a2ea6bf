/*
 * Pages through tutorial images. pages holds sprite names, and pageIndex picks the one that
 * ShowPage puts on tutorialPage along with a position label. The next and previous buttons move
 * the index and play the GUI click. The panel's anchors follow the screen width at start and on
 * every resize.
 */
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
	public UISprite tutorialPage;
	public UISprite tutorialBackgroundSprite;
	public UISprite tutorialSprite;
	public GameObject nextButton;
	public GameObject previousButton;
	public UILabel pageLabel;
	
	public string[] pages;
	private int pageIndex = 0;
	
	private void Start () {
		// ADDS SCREEN SIZE CHANGE HANDLER //
		UICamera.onScreenResize += ScreenSizeChanged;
		
		AdjustTutorialPage();
		ShowPage();
	}
	
	/// <summary>
	/// Above 900 px the three sprites span 0.15 to 0.85 of their anchor target, otherwise 0.03 to
	/// 0.97.
	/// </summary>
	private void AdjustTutorialPage() {
		if(Screen.width > 900) {
			tutorialPage.leftAnchor.Set(0.15f, 0);
			tutorialPage.rightAnchor.Set(0.85f, 0);
			tutorialBackgroundSprite.leftAnchor.Set(0.15f, 0);
			tutorialBackgroundSprite.rightAnchor.Set(0.85f, 0);
			tutorialSprite.leftAnchor.Set(0.15f, 0);
			tutorialSprite.rightAnchor.Set(0.85f, 0);
		}
		
		else {
			tutorialPage.leftAnchor.Set(0.03f, 0);
			tutorialPage.rightAnchor.Set(0.97f, 0);
			tutorialBackgroundSprite.leftAnchor.Set(0.03f, 0);
			tutorialBackgroundSprite.rightAnchor.Set(0.97f, 0);
			tutorialSprite.leftAnchor.Set(0.03f, 0);
			tutorialSprite.rightAnchor.Set(0.97f, 0);
		}
	}
	
	public void OnNextClick() {
		if(GUIMaster.instance.myAudio.isPlaying) {
			GUIMaster.instance.myAudio.Stop();
		}
		
		GUIMaster.instance.PlayOneShot(GUIMaster.instance.clickButtonSFX);
		pageIndex++;
		ShowPage();
	}
	
	public void OnPreviousClick() {
		if(GUIMaster.instance.myAudio.isPlaying) {
			GUIMaster.instance.myAudio.Stop();
		}
		
		GUIMaster.instance.PlayOneShot(GUIMaster.instance.clickButtonSFX);
		pageIndex--;
		ShowPage();
	}
	
	private void ShowPage() {
		tutorialPage.spriteName = pages[pageIndex];
		pageLabel.text = (pageIndex+1).ToString() + "/" + pages.Length.ToString();
		// Hiding each button at its end keeps pageIndex inside the array: with three pages, index
		// 2 shows "3/3" and only previous.
		nextButton.SetActive(pageIndex < pages.Length-1);
		previousButton.SetActive(pageIndex > 0); 
	}
	
	private void OnDestroy() {
		// REMOVES SCREEN SIZE CHANGE HANDLER //
		UICamera.onScreenResize -= ScreenSizeChanged;
	}
	
	private void ScreenSizeChanged() {
		AdjustTutorialPage();
	}
}
