/*
 * Runs the level-select screen, where level buttons are grouped into rows under rows and the
 * static currentRow picks which row is shown. Awake unlocks Level 1 and creates a looping music
 * object if none is named "Music". It then styles every button from the saved "<name> State" and
 * "<name> Percentage" values and calls ShowArrow. ShowArrow enables only the current row's widgets
 * and toggles the arrows. Row buttons change currentRow and call ShowArrow again. Back, Escape and
 * level clicks play the click sound and load another scene. Back and Escape rename the music
 * object first; a level click destroys it.
 */
using UnityEngine;
using System.Collections;

public class LevelMaster : MonoBehaviour {
    /// <summary>
    /// Static, so the chosen row carries over when this scene loads again; it counts from 1.
    /// </summary>
    public static int currentRow = 1;

    public UILabel loadingLabel;
    public AudioClip mainMenuMusic;
    public AudioClip clickButtonSFX;
    public Transform rows;

    public GameObject nextArrow;
    public GameObject previousArrow;
    public UIWidget container;

    private AudioSource myAudio;
    private GameObject myGameObject;
    
    void Awake()
    {
        //SET WORLD 1 TO BE AVAILABLE ALWAYS
        EncryptedPlayerPrefs.SetInt("Level 1 State", 1);
        // Set only when missing, so saved progress for Level 1 is never overwritten.
        if (!EncryptedPlayerPrefs.HasKey("Level 1 Percentage"))
        {
            EncryptedPlayerPrefs.SetFloat("Level 1 Percentage", 0);
        }

        myGameObject = this.gameObject;
        myAudio = audio;
        GameObject music = GameObject.Find("Music");

        // Created only when no object named "Music" is found, so an existing one keeps playing
        // instead of a second starting.
        if (!music)
        {
            music = new GameObject("Music");
            music.AddComponent<DontDestroyThis>();
            AudioSource musicAudio = music.AddComponent<AudioSource>();
            musicAudio.loop = true;
            musicAudio.playOnAwake = true;
            musicAudio.volume = 0.4f;

            musicAudio.clip = mainMenuMusic;
            musicAudio.Play();
        }

        // Every row's buttons are styled from the saved unlock state and progress.
        for (int i = 0; i < rows.childCount; i++)
        {
            Transform buttonContainer = rows.GetChild(i);
            for (int j = 0; j < buttonContainer.childCount; j++)
            {
                Transform child = buttonContainer.GetChild(j);

                UISprite childBackground = child.FindChild("Background").GetComponent<UISprite>();
                GameObject forground = child.FindChild("Forground").gameObject;
                GameObject lockSprite = child.FindChild("Lock").gameObject;
                UILabel label = child.FindChild("Label").GetComponent<UILabel>();
                UISprite progressBarFG = forground.transform.FindChild("ProgressBarFG").GetComponent<UISprite>();
                UILabel percentageLabel = forground.transform.FindChild("ProgressBarPercentage").GetComponent<UILabel>();

                // A button named "Level 3" reads "Level 3 Percentage" and "Level 3 State"; state 1
                // means unlocked, and any other or missing value means locked.
                string scorePrefs = child.name + " Percentage";
                string statePrefs = child.name + " State";
                int state = EncryptedPlayerPrefs.HasKey(statePrefs) ? EncryptedPlayerPrefs.GetInt(statePrefs, 0) : 0;
                float percentage = EncryptedPlayerPrefs.HasKey(scorePrefs) ? EncryptedPlayerPrefs.GetFloat(scorePrefs, 0) : 0;

                if (state == 1)
                {
                    childBackground.color = Color.white;
                    UIHover hover = childBackground.GetComponent<UIHover>();
                    hover.enabled = false;
                    hover.normalColor = Color.white;
                    label.color = Color.white;
                    childBackground.GetComponent<BoxCollider>().enabled = true;
                    // Percentages are stored from 0 to 100 while fillAmount runs from 0 to 1; for
                    // example, 40 becomes 0.4 and gets the blue bar.
                    progressBarFG.fillAmount = percentage / 100;
                    percentageLabel.text = percentage + " %";

                    forground.SetActive(true);
                    lockSprite.SetActive(false);

                    // 50 or more is green, 25 up to 50 is blue, and below 25 is red.
                    if (percentage >= 50)
                    {
                        progressBarFG.color = Color.green;
                    }
                    else if(percentage >= 25)
                    {
                        progressBarFG.color = Color.blue;
                    }
                    else
                    {
                        progressBarFG.color = Color.red;
                    }
                }
                else
                {
                    childBackground.color = Color.black;
                    UIHover hover = childBackground.GetComponent<UIHover>();
                    hover.enabled = false;
                    hover.normalColor = Color.black;
                    label.color = new Color(0.25f, 0.25f, 0.25f, 1);
                    // A locked button gets no collider, so it cannot be clicked, and the Lock
                    // object is left active for ShowArrow to detect.
                    childBackground.GetComponent<BoxCollider>().enabled = false;

                    forground.SetActive(false);
                    lockSprite.SetActive(true);
                }
            }
        }
        ShowArrow();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject music = GameObject.Find("Music");
            if (music) music.name = "MusicLevelSelection";
            Application.LoadLevel("Main Menu");
        }
    }

    void PlayOneShot(AudioClip clip)
    {
        if (!myAudio.isPlaying)
        {
            myAudio.clip = clip;
            myAudio.Play();
        }
    }

    public void OnArrowBackClick()
    {
        if (myAudio.isPlaying) myAudio.Stop();
        myAudio.PlayOneShot(clickButtonSFX);

        GameObject music = GameObject.Find("Music");
        if (music) music.name = "MusicLevelSelection";
        StartCoroutine(WaitForSFX("Main Menu"));
    }

    /// <summary>
    /// The clicked object's parent is the button whose name also keys its saved state, so that name
    /// must match a scene name. The music object is destroyed before the load.
    /// </summary>
    public void OnLevelClick(GameObject sender)
    {
        GameObject music = GameObject.Find("Music");
        if (music) Destroy(music);
        if (myAudio.isPlaying) myAudio.Stop();
        myAudio.PlayOneShot(clickButtonSFX);
        StartCoroutine(WaitForSFX(sender.transform.parent.name));
    }

    public void OnNextButtonClick()
    {
        if (myAudio.isPlaying) myAudio.Stop();
        myAudio.PlayOneShot(clickButtonSFX);
        // No bounds check here; ShowArrow hides Next on the last row and Previous on the first.
        currentRow += 1;
        ShowArrow();
    }

    public void OnPreviousButtonClick()
    {
        if (myAudio.isPlaying) myAudio.Stop();
        myAudio.PlayOneShot(clickButtonSFX);
        currentRow -= 1;
        ShowArrow();
    }

    public void ShowArrow()
    {
        // Example: with 3 rows and currentRow 3, only Previous shows; with currentRow 1, only Next
        // shows.
        previousArrow.SetActive(currentRow > 1);
        nextArrow.SetActive(currentRow < rows.childCount);
        for (int i = 0; i < rows.childCount; i++)
        {
            Transform buttonContainer = rows.GetChild(i);
            for (int j = 0; j < buttonContainer.childCount; j++)
            {
                Transform child = buttonContainer.GetChild(j);

                UISprite childBackground = child.FindChild("Background").GetComponent<UISprite>();
                GameObject forground = child.FindChild("Forground").gameObject;
                UISprite lockSprite = child.FindChild("Lock").GetComponent<UISprite>();
                UILabel label = child.FindChild("Label").GetComponent<UILabel>();
                UISprite progressBarBG = forground.transform.FindChild("ProgressBarBG").GetComponent<UISprite>();
                UISprite progressBarFG = forground.transform.FindChild("ProgressBarFG").GetComponent<UISprite>();
                UILabel percentageLabel = forground.transform.FindChild("ProgressBarPercentage").GetComponent<UILabel>();

                if (i == currentRow - 1)
                {
                    childBackground.enabled = true;
                    lockSprite.enabled = true;
                    label.enabled = true;
                    progressBarBG.enabled = true;
                    progressBarFG.enabled = true;
                    percentageLabel.enabled = true;
                    // Lock state is read from the GameObject's active flag set in Awake, because
                    // this method toggles the sprite component's enabled flag for every row.
                    if (lockSprite.gameObject.activeSelf)
                    {
                        childBackground.GetComponent<BoxCollider>().enabled = false;
                        UIHover hover = childBackground.GetComponent<UIHover>();
                        hover.enabled = false;
                        hover.normalColor = Color.black;
                    }
                    else
                    {
                        childBackground.GetComponent<BoxCollider>().enabled = true;
                        UIHover hover = childBackground.GetComponent<UIHover>();
                        // Hover is turned on only here, for unlocked buttons in the visible row;
                        // Awake leaves it off everywhere.
                        hover.enabled = true;
                        hover.normalColor = Color.white;
                    }
                }
                else
                {
                    // Rows that are not shown keep their GameObjects active but disable their
                    // renderers, collider and hover, so they can neither be seen nor clicked.
                    childBackground.enabled = false;
                    lockSprite.enabled = false;
                    label.enabled = false;
                    progressBarBG.enabled = false;
                    progressBarFG.enabled = false;
                    percentageLabel.enabled = false;
                    childBackground.GetComponent<BoxCollider>().enabled = false;
                    UIHover hover = childBackground.GetComponent<UIHover>();
                    hover.enabled = false;
                    hover.normalColor = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// Deactivates this object's children and the label's children but keeps the label itself
    /// enabled, hides both arrows, and loads the scene after the click clip's length.
    /// </summary>
    IEnumerator WaitForSFX(string levelName)
    {
        loadingLabel.enabled = true;
        DisableChildren(myGameObject.transform);
        DisableChildren(loadingLabel.transform);
        this.nextArrow.SetActive(false);
        this.previousArrow.SetActive(false);

        yield return new WaitForSeconds(clickButtonSFX.length);
        Application.LoadLevel(levelName);
    }

    void DisableChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            child.gameObject.SetActive(false);
        }
    }
}
