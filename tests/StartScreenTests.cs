/*
 * Checks the opening: on a first start each name in logoNames fades in, holds and fades out on one
 * sprite, then the menu camera, menu handler and music start and the Logos parent is destroyed.
 * When hasJustStarted is false, this happens at the first frame.
 */
using UnityEngine;
using Xunit;

public class StartScreenTests : SceneTest
{
	private StartScreen Opening() {
		Transform logos = Make("Logos").transform;
		StartScreen start = Make<UISprite>("Logo", logos).gameObject.AddComponent<StartScreen>();
		start.logoNames = new[] { "Studio", "Publisher" };
		start.mainMenuCamera = Make<Camera>("Menu Camera");
		start.mainMenuCamera.enabled = false;
		start.mainMenuHandler = Make<MainMenuHandler>("Main Menu");
		start.mainMenuHandler.enabled = false;
		start.music = Make<AudioSource>("Music");
		start.music.clip = Clip(60);
		return start;
	}

	[Fact]
	public void EachLogoFadesInHoldsAndFadesOutThenTheMenuStarts() {
		StartScreen.hasJustStarted = true;
		StartScreen start = Opening();
		UISprite logo = start.GetComponent<UISprite>();

		// The first logo is about half faded in after 1 second and fully in by 2.25; by 5 seconds
		// the second is partly visible, and by 9.5 the menu has started.
		Engine.Run(1);
		Assert.Equal("Studio", logo.spriteName);
		Assert.InRange(logo.alpha, 0.45f, 0.55f);
		Engine.Run(1.25f);
		Assert.Equal(1, logo.alpha);
		Engine.Run(2.75f);
		Assert.Equal("Publisher", logo.spriteName);
		Assert.InRange(logo.alpha, 0.1f, 0.4f);
		Assert.False(start.mainMenuCamera.enabled);

		Engine.Run(4.5f);
		Assert.True(start.mainMenuCamera.enabled && start.mainMenuHandler.enabled);
		Assert.True(start.music.isPlaying);
		Assert.Null(GameObject.Find("Logos"));
		Assert.False(StartScreen.hasJustStarted);
	}

	[Fact]
	public void OnAReturnToTheMenuItStartsAtOnce() {
		StartScreen.hasJustStarted = false;
		StartScreen start = Opening();

		Engine.Frame(frame);

		Assert.True(start.mainMenuCamera.enabled && start.mainMenuHandler.enabled);
		Assert.True(start.music.isPlaying);
		Assert.Null(GameObject.Find("Logos"));
	}
}
