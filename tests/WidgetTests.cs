/*
 * Covers small UI helpers: SpriteAdjuster sizing and placing a sprite from the screen height and
 * its name, TextTranslator picking a label's text by language, and UIHover tweening colour and
 * scale, sending a message and playing a sound while the UI camera's last hit is its button.
 * Screen changes reach the scripts through UICamera.onScreenResize, and Point sets the last hit
 * the hover reads.
 */
using UnityEngine;
using Xunit;

public class WidgetTests : SceneTest
{
	[Fact]
	public void SpriteSizeFollowsTheScreenHeightUntilDestroyed() {
		// At a height of 500 the sprite is 64 pixels and sits at (-64, -64); at 499 it drops to 48
		// at (-48, -48).
		Screen.height = 500;
		SpriteAdjuster adjuster = Make<UISprite>("Sprite").gameObject.AddComponent<SpriteAdjuster>();
		adjuster.useTransform = true;
		UISprite sprite = adjuster.GetComponent<UISprite>();
		Engine.Frame(frame);
		Assert.Equal(64, sprite.height);
		Assert.Equal(new Vector3(-64, -64, 0), adjuster.transform.localPosition);

		Screen.height = 499;
		UICamera.onScreenResize();
		Assert.Equal(48, sprite.width);
		Assert.Equal(new Vector3(-48, -48, 0), adjuster.transform.localPosition);

		// Once destroyed, the adjuster no longer resizes the sprite, which keeps 48 at 720; the
		// call is guarded since the delegate may have no handlers left.
		Object.Destroy(adjuster.gameObject);
		Engine.Frame(frame);
		Screen.height = 720;
		if(UICamera.onScreenResize != null) UICamera.onScreenResize();
		Assert.Equal(48, sprite.width);
	}

	[Theory]
	[InlineData("DownArrowSprite", 52.48f, 0)]
	[InlineData("UpArrowSprite", 116.48f, 86.4f)]
	[InlineData("RightArrowSprite", 169.6f, 41.6f)]
	[InlineData("LeftArrowSprite", 64, 41.6f)]
	[InlineData("NextPlayerSprite", -22.4f, 22.4f)]
	public void ArrowSpritesArePlacedFromTheirWidth(string name, float x, float y) {
		// Each arrow's position at height 720 follows from its sprite name, and the values are
		// compared to three decimals.
		Screen.height = 720;
		Transform arrow = Make<UISprite>(name).transform;
		arrow.gameObject.AddComponent<SpriteAdjuster>();
		Engine.Frame(frame);
		UICamera.onScreenResize();
		Assert.Equal(x, arrow.localPosition.x, 3);
		Assert.Equal(y, arrow.localPosition.y, 3);
	}

	private static UILabel Translated(GameLanguage language) {
		UILabel label = Make<UILabel>("Label");
		label.text = "Hello";
		TextTranslator translator = label.gameObject.AddComponent<TextTranslator>();
		translator.language = language;
		translator.languages = new[] { new Language { language = GameLanguage.English, text = "Hi" }, new Language { language = GameLanguage.French, text = "Bonjour" } };
		return label;
	}

	[Fact]
	public void TheLabelTakesTheTextOfItsLanguage() {
		UILabel french = Translated(GameLanguage.French);
		UILabel german = Translated(GameLanguage.German);
		// A translator with no label and no languages must not stop the frame.
		Make<TextTranslator>("No Label").languages = new Language[0];
		Engine.Frame(frame);
		Assert.Equal("Bonjour", french.text);
		// German has no entry, so the label keeps its own text.
		Assert.Equal("Hello", german.text);
	}

	private class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Counts the OnHover messages that UIHover sends to its target.
		/// </summary>
		public int hovers;

		private void OnHover() {
			hovers++;
		}
	}

	private UIHover hover;
	private UISprite button;
	private Receiver receiver;

	private void Button() {
		// Cleared so the opening logos do not block hovering.
		StartScreen.hasJustStarted = false;
		button = Make<UISprite>("Button");
		button.gameObject.AddComponent<BoxCollider>();
		hover = button.gameObject.AddComponent<UIHover>();
		hover.useScale = true;
		hover.audioTarget = Make<AudioSource>("Sound");
		hover.hoverSFX = Clip(1);
		receiver = Make<Receiver>("Receiver");
		hover.targetMessage = receiver.gameObject;
		hover.methodName = "OnHover";
		Engine.Frame(frame);
	}

	private void Point(Component at) {
		UICamera.lastHit = new RaycastHit { collider = at ? at.GetComponent<BoxCollider>() : null };
	}

	[Fact]
	public void HoveringTweensInSendsTheMessageAndPlaysTheSoundThenTweensBack() {
		Button();
		Point(button);
		// Within 0.3 seconds the button turns green, scales to 1.25, sends one message and plays
		// its sound; two seconds after the pointer moves off, it is back to white and scale 1.
		Engine.Run(0.3f);
		Assert.Equal(Color.green, button.color);
		Assert.Equal(new Vector3(1.25f, 1.25f, 1.25f), button.transform.localScale);
		Assert.Equal(1, receiver.hovers);
		Assert.True(hover.audioTarget.isPlaying);

		Point(Make<BoxCollider>("Other"));
		Engine.Run(2);
		Assert.InRange(button.color.r, 0.999f, 1);
		Assert.InRange(button.transform.localScale.x, 1, 1.001f);
	}

	[Fact]
	public void NothingChangesWhileTheOpeningLogosPlay() {
		Button();
		// While the logos play, hovering leaves the colour and the message count as they were.
		StartScreen.hasJustStarted = true;
		Point(button);
		Engine.Run(0.3f);
		Assert.Equal(Color.white, button.color);
		Assert.Equal(0, receiver.hovers);
	}

	[Fact]
	public void AHoverSoundUnderAThirdOfASecondOldIsNotRestarted() {
		Button();
		hover.audioTarget.clip = hover.hoverSFX;
		hover.audioTarget.Play();
		// A sound 0.2 seconds in is left playing, but after a further 0.3 seconds off the button a
		// new hover restarts it near 0.
		Engine.Run(0.2f);
		Point(button);
		Engine.Frame(frame);
		Assert.InRange(hover.audioTarget.time, 0.2f, 0.25f);

		Point(null);
		Engine.Run(0.3f);
		Point(button);
		Engine.Frame(frame);
		Assert.InRange(hover.audioTarget.time, 0, 0.02f);
	}

	[Fact]
	public void ReleasingOrDisablingGoesBackToNormal() {
		Button();
		Point(button);
		Engine.Run(0.3f);
		// Releasing the mouse within 0.3 seconds, or disabling the hover at once, returns the
		// colour and scale to normal.
		Engine.ReleaseMouseButton(0);
		Engine.Run(0.3f);
		Assert.Equal(Color.white, button.color);

		Point(null);
		Engine.Frame(frame);
		Point(button);
		Engine.Run(0.3f);
		hover.enabled = false;
		Assert.Equal(Color.white, button.color);
		Assert.Equal(Vector3.one, button.transform.localScale);
	}
}
