/*
 * Drives a level from its first frame into play through the intro, the tutorial, a restart, the
 * tutorial pages and the time-attack clock, up to the time-out dialogue. Level builds the scene
 * with GameMaster and GUIMaster disabled and keeps the GUI and camera in fields, and AssertPlaying
 * checks the state that every way into play must reach. The static flags isRestartPressed and
 * isTimeAttackMode are set before the scene is built, and they choose the path its first frame
 * takes.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelPlayTests : SceneTest
{
	private GUIMaster gui;
	private CameraController cameraController;

	// A level scene: GameMaster and GUIMaster off until play starts, the main camera with the
	// level music, TimeAttackMode setting the instances, and LevelStart with its intro and tutorial.
	private LevelStart Level(bool withTutorial = true) {
		Make<GameMaster>("GameMaster").enabled = false;
		gui = Make<GUIMaster>("GUIMaster");
		gui.enabled = false;
		gui.gameObject.AddComponent<AudioSource>();
		gui.clickButtonSFX = Clip(0.2f);
		gui.timerLabel = Make<UILabel>("TimerLabel", gui.transform);
		gui.timerLabel.gameObject.SetActive(false);
		gui.timeOut = Make("TimeOut");
		gui.timeOut.SetActive(false);
		cameraController = Make<CameraController>("Main Camera");
		cameraController.gameObject.tag = "MainCamera";
		cameraController.gameObject.AddComponent<Camera>();
		cameraController.gameObject.AddComponent<AudioSource>();
		cameraController.levelMusic = Clip(60);
		Make<TimeAttackMode>("TimeAttackMode");
		LevelStart start = Make<Animation>("LevelStart").gameObject.AddComponent<LevelStart>();
		if(withTutorial) {
			start.tutorial = Make("Tutorial");
			start.tutorial.SetActive(false);
		}
		return start;
	}

	/// <summary>
	/// Play has begun when both masters are enabled and the level music plays at the given volume;
	/// every path into play in these tests expects 1.
	/// </summary>
	private void AssertPlaying(float musicVolume) {
		Assert.True(GameMaster.instance.enabled && GUIMaster.instance.enabled);
		Assert.True(cameraController.audio.isPlaying);
		Assert.Equal(musicVolume, cameraController.audio.volume);
	}

	[Fact]
	public void TheIntroOpensTheTutorialAndClosingItStartsPlay() {
		GUIMaster.isRestartPressed = TimeAttackMode.isTimeAttackMode = false;
		LevelStart start = Level();
		Engine.Frame(frame);
		Assert.Same(gui, GUIMaster.instance);
		// Outside time attack the TimeAttackMode component is expected to be gone after the first
		// frame, while its object stays.
		Assert.Null(GameObject.Find("TimeAttackMode").GetComponent<TimeAttackMode>());
		Assert.True(start.animation.isPlaying);
		Assert.False(GameMaster.instance.enabled);

		// The end of the intro shows the tutorial and drops the music to a quarter volume until
		// play starts.
		start.gameObject.SendMessage("OnLevelStarted");
		Assert.True(start.tutorial.activeSelf);
		Assert.Equal(0.25f, cameraController.audio.volume);

		start.InitializeGame();
		AssertPlaying(1);
		Assert.False(start.tutorial.activeSelf);
		Assert.True(gui.timerLabel.gameObject.activeSelf);
		Assert.False(GameMaster.instance.isGamePaused);
	}

	[Fact]
	public void ARestartOrALevelWithoutTutorialPlaysAtOnce() {
		TimeAttackMode.isTimeAttackMode = false;
		// A restart skips the intro, and the first frame is expected to clear the flag once it is
		// used.
		GUIMaster.isRestartPressed = true;
		LevelStart start = Level();
		Engine.Frame(frame);
		AssertPlaying(1);
		Assert.False(start.animation.isPlaying);
		Assert.False(GUIMaster.isRestartPressed);

		// In a fresh scene without a tutorial, the end of the intro has nothing to show, so play
		// starts straight away.
		Engine.Reset();
		start = Level(withTutorial: false);
		Engine.Frame(frame);
		start.gameObject.SendMessage("OnLevelStarted");
		AssertPlaying(1);
	}

	[Fact]
	public void ShowTutorialPausesAndIsIgnoredWhilePaused() {
		GUIMaster.isRestartPressed = true;
		LevelStart start = Level();
		Engine.Frame(frame);
		// The GUI is shown first so the test can see ShowTutorial hide the timer label.
		gui.ShowGUI(true);

		start.ShowTutorial();
		Assert.True(start.tutorial.activeSelf);
		Assert.True(GameMaster.instance.isGamePaused);
		Assert.False(gui.timerLabel.gameObject.activeSelf);
		Assert.Equal(0.25f, cameraController.audio.volume);

		// Hiding the tutorial by hand leaves the game paused, so the second call is ignored and
		// the tutorial stays hidden.
		start.tutorial.SetActive(false);
		start.ShowTutorial();
		Assert.False(start.tutorial.activeSelf);
	}

	[Fact]
	public void TutorialPagesFollowTheArrowsAndTheScreenWidth() {
		// At 1280 pixels wide the sprite's right anchor is expected at 0.85; after the resize to
		// 800 the page and background anchors move to 0.03 and 0.97.
		Screen.width = 1280;
		// The tutorial plays its click sound through GUIMaster.instance, so one is set here
		// without a full level.
		GUIMaster.instance = Make<GUIMaster>("GUIMaster");
		GUIMaster.instance.gameObject.AddComponent<AudioSource>();
		GUIMaster.instance.clickButtonSFX = Clip(0.2f);
		TutorialHandler tutorial = Make<TutorialHandler>("Tutorial");
		tutorial.tutorialPage = Make<UISprite>("Page");
		tutorial.tutorialBackgroundSprite = Make<UISprite>("Background");
		tutorial.tutorialSprite = Make<UISprite>("Sprite");
		tutorial.nextButton = Make("Next");
		tutorial.previousButton = Make("Previous");
		tutorial.pageLabel = Make<UILabel>("PageLabel");
		tutorial.pages = new[] { "Move", "Flip", "Lift" };
		Engine.Frame(frame);
		Assert.Equal("Move", tutorial.tutorialPage.spriteName);
		Assert.Equal("1/3", tutorial.pageLabel.text);
		Assert.False(tutorial.previousButton.activeSelf);
		Assert.Equal(0.85f, tutorial.tutorialSprite.rightAnchor.relative);

		// Page 2 of 3 shows both arrows, page 3 hides Next, and Previous goes back to 2/3.
		tutorial.OnNextClick();
		Assert.True(GUIMaster.instance.audio.isPlaying);
		Assert.True(tutorial.previousButton.activeSelf && tutorial.nextButton.activeSelf);
		tutorial.OnNextClick();
		Assert.Equal("Lift", tutorial.tutorialPage.spriteName);
		Assert.Equal("3/3", tutorial.pageLabel.text);
		Assert.False(tutorial.nextButton.activeSelf);
		tutorial.OnPreviousClick();
		Assert.Equal("2/3", tutorial.pageLabel.text);

		Screen.width = 800;
		UICamera.onScreenResize();
		Assert.Equal(0.03f, tutorial.tutorialPage.leftAnchor.relative);
		Assert.Equal(0.97f, tutorial.tutorialBackgroundSprite.rightAnchor.relative);
	}

	[Fact]
	public void TheTimeAttackClockCountsDownAndTimesOutAtZero() {
		TimeAttackMode.isTimeAttackMode = true;
		GUIMaster.isRestartPressed = false;
		TimeAttackMode.HardReset();
		TimeAttackMode.TotalMoves = 12;
		Assert.Equal(new[] { 1, 0, 1, 12 }, new[] { TimeAttackMode.Hours, TimeAttackMode.Minutes, TimeAttackMode.Seconds, TimeAttackMode.TotalMoves });
		Level();
		Engine.Frame(frame);
		AssertPlaying(1);
		// The 1:00:01 span less the 1.5 seconds run shows as 00:59:59.
		Engine.Run(1.5f);
		Assert.Equal("00:59:59", gui.timerLabel.text);

		gui.ShowGUI(true);
		// Shrinking the remaining span to 0.02 seconds makes the 0.05-second run reach zero.
		TimeAttackMode.timeAttackSpan = TimeSpan.FromSeconds(0.02);
		Engine.Run(0.05f);
		Assert.True(gui.timeOut.activeSelf);
		// At zero the game pauses, the time-out shows and the timer hides, and the clock and moves
		// are expected to be reset to 01:00:00 and 0.
		Assert.True(GameMaster.instance.isGamePaused && gui.isHomePressed);
		Assert.False(gui.timerLabel.gameObject.activeSelf);
		Assert.Equal("01:00:00", gui.timerLabel.text);
		Assert.Equal(0, TimeAttackMode.TotalMoves);
	}

	[Fact]
	public void TimeOutOpensTheTimeAttackDialogue() {
		GUIMaster.instance = Make<GUIMaster>("GUIMaster");
		GUIMaster.instance.timeAttackDialogue = Make("TimeAttackDialogue");
		GUIMaster.instance.timeAttackDialogue.SetActive(false);
		Make<TimeOutHandler>("TimeOut").gameObject.SendMessage("OnTimeOut");
		Assert.True(GUIMaster.instance.timeAttackDialogue.activeSelf);
	}
}
