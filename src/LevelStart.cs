/*
 * Starts a level either at once or after an intro animation, optionally showing a tutorial first.
 * On a restart or in time attack mode, Start plays the level music at full volume and initializes
 * straight away; otherwise it plays the animation. OnLevelStarted then opens the tutorial with
 * music at a quarter volume, or initializes the game. InitializeGame enables the game and GUI
 * masters and, on the tutorial path, closes the tutorial and resumes play. ShowTutorial does the
 * reverse.
 */
using UnityEngine;

public class LevelStart : MonoBehaviour
{
    public GameObject tutorial;
    public static bool isTutorial = false;

    // Use this for initialization
    void Start()
    {
        // Records whether this level has a tutorial object at all; InitializeGame reads it.
        isTutorial = tutorial ? true : false;

        if (GUIMaster.isRestartPressed || TimeAttackMode.isTimeAttackMode)
        {
            CameraController.instance.PlayMusic(CameraController.instance.levelMusic, 1, true);
            InitializeGame();            
        }
        else
        {
            animation.Play();
        }
    }

    void OnLevelStarted()
    {
        if (!TimeAttackMode.isTimeAttackMode && tutorial && !GUIMaster.isRestartPressed)
        {
            CameraController.instance.PlayMusic(CameraController.instance.levelMusic, 0.25f, true);

            tutorial.SetActive(true);
        }
        else
        {
            CameraController.instance.PlayMusic(CameraController.instance.levelMusic, 1, true);
            InitializeGame();
        }
    }
    public void InitializeGame()
    {
        CameraController.instance.isOrbiting = false;
        GameMaster.instance.enabled = true;
        GUIMaster.instance.enabled = true;

        // This branch undoes what ShowTutorial and OnLevelStarted set: it hides the tutorial,
        // shows the GUI, unpauses and restores full music volume.
        if (!TimeAttackMode.isTimeAttackMode && isTutorial && !GUIMaster.isRestartPressed)
        {
            if (GUIMaster.instance.myAudio.isPlaying) GUIMaster.instance.myAudio.Stop();
            GUIMaster.instance.PlayOneShot(GUIMaster.instance.clickButtonSFX);
            this.tutorial.SetActive(false);
            GUIMaster.instance.ShowGUI(true);
            GameMaster.instance.isGamePaused = false;
            CameraController.instance.myAudio.volume = 1f;
        }
        // Cleared so the next level load goes through the intro animation again.
        GUIMaster.isRestartPressed = false;
    }

    public void ShowTutorial()
    {
        // Ignored while paused, so it cannot open over a pause that is already in effect.
        if (GameMaster.instance.isGamePaused) return;
        if (GUIMaster.instance.myAudio.isPlaying) GUIMaster.instance.myAudio.Stop();
        GUIMaster.instance.PlayOneShot(GUIMaster.instance.clickButtonSFX);
        this.tutorial.SetActive(true);
        GUIMaster.instance.ShowGUI(false);

        GameMaster.instance.isGamePaused = true;
        CameraController.instance.myAudio.volume = 0.25f;
    }
}
