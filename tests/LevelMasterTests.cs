/*
 * Drives the level selection screen's LevelMaster through Engine frames and checks what it shows
 * and what it loads. LevelSelection builds two rows of level buttons, levels 1 to 5 and 6 to 7;
 * each button has a clickable background, a lock, a label and progress bar parts. Button and Part
 * find those parts again by name. Progress is seeded with Unlock, and loads are seen through
 * Application.loadedLevelName or a sceneLoader that records level names.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelMasterTests : SceneTest
{
	private LevelMaster master;

	// Two rows of level buttons, five in the first; prefs are set before the scene wakes.
	private LevelMaster LevelSelection() {
		// currentRow is static and so outlives a scene. Setting it to 1 makes each scene open on
		// the first row, which the arrow test relies on.
		LevelMaster.currentRow = 1;
		master = Make<AudioSource>("LevelMaster").gameObject.AddComponent<LevelMaster>();
		master.clickButtonSFX = Clip(0.5f);
		master.mainMenuMusic = Clip(60);
		master.loadingLabel = Make<UILabel>("Loading");
		master.nextArrow = Make("NextArrow");
		master.previousArrow = Make("PreviousArrow");
		master.rows = Make("Rows", master.transform).transform;
		int level = 1;
		foreach(int count in new[] { 5, 2 }) {
			Transform row = Make("Row", master.rows).transform;
			for(int i = 0; i < count; i++) {
				Transform button = Make("Level " + level++, row).transform;
				GameObject background = Make<UISprite>("Background", button).gameObject;
				background.AddComponent<UIHover>();
				background.AddComponent<BoxCollider>();
				Transform forground = Make("Forground", button).transform;
				Make<UISprite>("ProgressBarBG", forground);
				Make<UISprite>("ProgressBarFG", forground);
				Make<UILabel>("ProgressBarPercentage", forground);
				Make<UISprite>("Lock", button);
				Make<UILabel>("Label", button);
			}
		}
		return master;
	}

	private Transform Button(string level) {
		foreach(Transform row in master.rows) {
			if(row.FindChild(level)) return row.FindChild(level);
		}
		return null;
	}

	private T Part<T>(string level, string part) where T : Component {
		Transform button = Button(level);
		// Lock and Label sit directly under the button and the progress bar parts under Forground,
		// so the direct child is tried first.
		return (button.FindChild(part) ?? button.FindChild("Forground").FindChild(part)).GetComponent<T>();
	}

	private static void Unlock(string level, float percentage) {
		// The keys carry the level name; "Level 2" gives "Level 2 State" and "Level 2 Percentage".
		EncryptedPlayerPrefs.SetInt(level + " State", 1);
		EncryptedPlayerPrefs.SetFloat(level + " Percentage", percentage);
	}

	[Fact]
	public void OpenLevelsShowProgressAndAClickLoadsTheLevel() {
		Unlock("Level 2", 75);
		GameObject menuMusic = Make("Music");
		LevelSelection();
		Engine.Frame(frame);

		// Level 1 has no prefs yet is open, level 2 is opened by Unlock, and level 3 has neither
		// and stays locked.
		Assert.False(Button("Level 1").FindChild("Lock").gameObject.activeSelf);
		Assert.Equal(0.75f, Part<UISprite>("Level 2", "ProgressBarFG").fillAmount);
		Assert.Equal("75 %", Part<UILabel>("Level 2", "ProgressBarPercentage").text);
		Assert.True(Part<BoxCollider>("Level 2", "Background").enabled);
		Assert.True(Button("Level 3").FindChild("Lock").gameObject.activeSelf);
		Assert.False(Button("Level 3").FindChild("Forground").gameObject.activeSelf);
		Assert.False(Part<BoxCollider>("Level 3", "Background").enabled);

		master.OnLevelClick(Part<UISprite>("Level 2", "Background").gameObject);
		Engine.Frame(frame);
		// This relies on the bool conversion, which sees the destroyed flag, since the destroyed
		// object is not null by reference.
		Assert.False(menuMusic);
		Assert.Null(GameObject.Find("Music"));
		Assert.True(master.audio.isPlaying);
		// The level loads after 0.45 s but by 0.55 s from the click frame, around the 0.5 s click
		// clip set in LevelSelection.
		Engine.Run(0.45f);
		Assert.Null(Application.loadedLevelName);
		Engine.Run(0.1f);
		Assert.Equal("Level 2", Application.loadedLevelName);
	}

	[Fact]
	public void TheBarIsGreenFromFiftyBlueFromTwentyFiveElseRed() {
		Unlock("Level 2", 50);
		Unlock("Level 3", 25);
		// 24.9, just under 25, gives red. 50 and 25 already reach green and blue, so both bounds
		// are inclusive.
		Unlock("Level 4", 24.9f);
		LevelSelection();
		Engine.Frame(frame);

		Assert.Equal(Color.green, Part<UISprite>("Level 2", "ProgressBarFG").color);
		Assert.Equal(Color.blue, Part<UISprite>("Level 3", "ProgressBarFG").color);
		Assert.Equal(Color.red, Part<UISprite>("Level 4", "ProgressBarFG").color);
	}

	[Fact]
	public void ArrowsPageThroughRowsAndHideAtTheEnds() {
		// Level 6 is the first button of the second row, shown only once the next arrow moves to
		// that row.
		Unlock("Level 6", 30);
		LevelSelection();
		Engine.Frame(frame);
		Assert.False(master.previousArrow.activeSelf);
		Assert.True(master.nextArrow.activeSelf);
		Assert.False(Part<UISprite>("Level 6", "Background").enabled);

		master.OnNextButtonClick();
		Assert.True(master.previousArrow.activeSelf);
		Assert.False(master.nextArrow.activeSelf);
		Assert.True(Part<UISprite>("Level 6", "Background").enabled);
		Assert.True(Part<BoxCollider>("Level 6", "Background").enabled);
		Assert.Equal("30 %", Part<UILabel>("Level 6", "ProgressBarPercentage").text);
		Assert.False(Part<UISprite>("Level 1", "Background").enabled);
		Assert.False(Part<BoxCollider>("Level 1", "Background").enabled);
		Assert.False(Part<UIHover>("Level 1", "Background").enabled);

		master.OnPreviousButtonClick();
		Assert.False(master.previousArrow.activeSelf);
		Assert.True(Part<BoxCollider>("Level 1", "Background").enabled);
		Assert.True(Part<UIHover>("Level 1", "Background").enabled);
	}

	[Fact]
	public void EscapeAndBackLoadTheMainMenuKeepingTheMusic() {
		List<string> loads = new List<string>();
		Engine.sceneLoader = loads.Add;
		LevelSelection();
		Engine.Frame(frame);
		GameObject music = GameObject.Find("Music");
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame(frame);
		Assert.Equal(new[] { "Main Menu" }, loads);
		// The Music object survives the end-of-frame load that removed the rest of the scene, and
		// comes out renamed.
		Assert.True(music);
		Assert.Equal("MusicLevelSelection", music.name);

		// The load removed the old scene, so a fresh one is built. The back arrow waits about half
		// a second before loading, while Escape loaded in the same frame.
		LevelSelection();
		Engine.Frame(frame);
		master.OnArrowBackClick();
		Engine.Run(0.45f);
		Assert.Single(loads);
		Engine.Run(0.1f);
		Assert.Equal(new[] { "Main Menu", "Main Menu" }, loads);
	}
}
