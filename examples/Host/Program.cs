// The start: does Unity's part for the game's first screen. It builds the opening scene as Unity
// would load it, runs 1/60 s frames, prints each logo as it appears and the handover to the main
// menu, then ends.
using System;
using UnityEngine;

GameObject logos = new GameObject("Logos");
UISprite logo = logos.AddComponent<UISprite>();
StartScreen startScreen = logos.AddComponent<StartScreen>();
startScreen.logoNames = new[] { "StudioLogo", "PublisherLogo" };

GameObject menuCamera = new GameObject("Main Menu Camera");
menuCamera.tag = "MainCamera";
startScreen.mainMenuCamera = menuCamera.AddComponent<Camera>();
startScreen.mainMenuCamera.enabled = false;
startScreen.mainMenuHandler = new GameObject("Main Menu").AddComponent<MainMenuHandler>();
startScreen.mainMenuHandler.enabled = false;
startScreen.music = new GameObject("Music").AddComponent<AudioSource>();
startScreen.music.clip = AudioClip.Create("Main Menu Music", 44100 * 90, 2, 44100, false);

string shown = null;
for (int frame = 0; logos && frame < 60 * 60; frame++) {
	Engine.Frame(1f / 60);
	if (logos && logo.spriteName != shown) {
		shown = logo.spriteName;
		Console.WriteLine("Logo: " + shown);
	}
}
Console.WriteLine("Main menu: camera " + (startScreen.mainMenuCamera.enabled ? "on" : "off")
	+ ", handler " + (startScreen.mainMenuHandler.enabled ? "on" : "off")
	+ ", music " + (startScreen.music.isPlaying ? "playing" : "silent"));
