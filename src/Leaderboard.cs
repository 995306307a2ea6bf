/*
 * Shows two online top-score tables, one for time and one for moves, fetched from the App42 score
 * board service, and returns to the main menu on Back or Escape. Start builds the service, asks
 * for both rankings and blanks the rows. Each request answers through a LeaderboardCallBack, which
 * fills timeScore or movesScore on the static instance. Once both arrays hold entries, Update
 * starts a coroutine that draws the time table, then the moves table, pausing between them, and
 * keeps repeating. A failed fetch shows a countdown on the title label and asks again for that
 * category. After two successful SavePlayerScore calls, or any failed one, the Leaderboard scene
 * loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.game;

public class Leaderboard : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start before the first request goes out, because the nested callback classes
    /// reach this scene's arrays and labels only through it.
    /// </summary>
    public static Leaderboard instance;
    public GameObject loading;
    public GameObject background;
    public AudioClip clickButtonSFX;

    //GUI
    public UILabel playerRankLabel;
    /// <summary>
    /// This many rows get a name and score; with 5, rows 1 to 5 fill.
    /// </summary>
    public int maxPlayers = 5;
    /// <summary>
    /// Each row needs RankNameLabel, RankScoreLabel and RankSprite children, found by name;
    /// SetDefaultSettings touches every entry, so none may be left unassigned.
    /// </summary>
    public Transform[] ranks = new Transform[5];
    public UILabel titleLabel;

    public static string apiKey = "YOUR_APP42_API_KEY";
    public static string secretKey = "YOUR_APP42_SECRET_KEY";
    /// <summary>
    /// Shared by SavePlayerScore and GetLeaderboard; InitializeLeaderboardService must build it
    /// before either is called.
    /// </summary>
    private static ScoreBoardService leaderboardService;
    public float retryTime = 3f;

    /// <summary>
    /// Both stay empty until their category's response is copied in; Update starts drawing only
    /// once each holds at least one entry.
    /// </summary>
    public Game.Score[] timeScore = new Game.Score[0];
    public Game.Score[] movesScore = new Game.Score[0];

    private AudioSource myAudio;
    private GameObject myGameObject;
    private bool isAlreadyInCoroutine;
    /// <summary>
    /// Counts successful saves since the last reset; the second one triggers the scene load.
    /// </summary>
    private static int saveCounter;
	public float pupolateDelay = 1.5f;

    void Start()
    {
        GameObject music = GameObject.Find("Music");
        // After the rename, later GameObject.Find("Music") calls no longer match this object.
        if (music) music.name = "MusicLevelSelection";

        myAudio = audio;
        myGameObject = this.gameObject;
		
		instance = this;
        InitializeLeaderboardService();
        GetLeaderboard("PlayerTime");
		GetLeaderboard("PlayerMoves");
        // Until the responses arrive, every row reads "Undefined" and "?".
        SetDefaultSettings();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(WaitForSFX("Main Menu"));
        }

        if (!isAlreadyInCoroutine && timeScore.Length > 0 && movesScore.Length > 0)
        {
            StartCoroutine(PopulateLeaderboard());
        }
    }
    public void OnBackClick()
    {
        if (myAudio.isPlaying) myAudio.Stop();
        myAudio.PlayOneShot(clickButtonSFX);

        StartCoroutine(WaitForSFX("Main Menu"));
    }
    /// <summary>
    /// Hides the UI and shows the loading object, then waits for the click clip's length so the
    /// sound finishes before the scene is replaced.
    /// </summary>
    IEnumerator WaitForSFX(string levelName)
    {
        DisableChildren(myGameObject.transform);
        background.SetActive(false);
        loading.SetActive(true);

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

    public static void InitializeLeaderboardService()
    {
        App42API.Initialize(apiKey, secretKey);
        leaderboardService = App42API.BuildScoreBoardService();
        // Each submit counts its two saves from zero, even when a save of the last one failed.
        saveCounter = 0;
    }
	/// <summary>
	/// Static so other scenes can post scores, but it needs InitializeLeaderboardService to have
	/// run first; the outcome is handled by SaveUserScoreCallBack.
	/// </summary>
	public static void SavePlayerScore(string scoreCatagoryName, string playerName, double playerScore)
	{
        leaderboardService.SaveUserScore(scoreCatagoryName, playerName, playerScore, new SaveUserScoreCallBack());
	}
    public void GetLeaderboard(string scoreCatagoryName)
    {
        Dictionary<string, String> otherMeta = new Dictionary<string, String>();
        // Set on the shared service before each request to ask for ascending order by score, so
        // rank 1 holds the smallest time or fewest moves.
        otherMeta.Add("orderByAscending", "score");
        leaderboardService.SetOtherMetaHeaders(otherMeta); 
        leaderboardService.GetTopRankings(scoreCatagoryName, new LeaderboardCallBack(scoreCatagoryName));
    }

    public class SaveUserScoreCallBack : App42CallBack
    {
        public void OnSuccess(object response)
        {
            // Example: the time save succeeds (1), then the moves save succeeds (2), so the
            // counter returns to 0 and the leaderboard loads.
            saveCounter++;
            if (saveCounter >= 2)
            {
                saveCounter = 0;
                Application.LoadLevel("Leaderboard");
            }
        }
        public void OnException(Exception exception)
        {
			// Loads at once and leaves saveCounter as it is.
			Application.LoadLevel("Leaderboard");
        }
    }

    public class LeaderboardCallBack : App42CallBack
    {
        public string scoreCatagoryName = string.Empty;
        public LeaderboardCallBack(string scoreCatagoryName)
        {
            this.scoreCatagoryName = scoreCatagoryName;
        }
        public void OnSuccess(object response)
        {
            // The score list is copied into a new array of the same size; any category other than
            // "PlayerTime" lands in movesScore.
            Game game = (Game)response;
            IList<Game.Score> scoreList = game.GetScoreList();
            if (scoreCatagoryName == "PlayerTime")
            {
                instance.timeScore = new Game.Score[scoreList.Count];
                scoreList.CopyTo(instance.timeScore, 0);
            }
            else
            {
                instance.movesScore = new Game.Score[scoreList.Count];
                scoreList.CopyTo(instance.movesScore, 0);
            }
        }
        public void OnException(Exception exception)
        {
            // The callback is not a MonoBehaviour, so the retry coroutine runs on the scene
            // instance.
            instance.StartCoroutine(instance.OnFailedSequence(scoreCatagoryName));
        }
    }
    /// <summary>
    /// Takes about 5.5 seconds (1.5 + 1 + 1 + 1 + 1) before fetching again; another failure starts
    /// the sequence over, so it repeats until a fetch succeeds.
    /// </summary>
    public IEnumerator OnFailedSequence(string categoryName)
    {
        instance.titleLabel.text = "Please check your connection.";
        yield return new WaitForSeconds(1.5f);
        instance.titleLabel.text = "Reconnecting in...";
        yield return new WaitForSeconds(1f);
        instance.titleLabel.text = "3";
        yield return new WaitForSeconds(1f);
        instance.titleLabel.text = "2";
        yield return new WaitForSeconds(1f);
        instance.titleLabel.text = "1";
        yield return new WaitForSeconds(1f);
        instance.titleLabel.text = "Retreiving Server Info...";
        instance.GetLeaderboard(categoryName);
    }
    /// <summary>
    /// The first loop marks the stored player's row and rank; the second writes names and scores
    /// into the first maxPlayers rows.
    /// </summary>
    public void PopulateLeaderboard(string scoreCatagoryName)
    {
        Game.Score[] scoreCatagory = new Game.Score[0];
        if (scoreCatagoryName == "PlayerTime")
        {
            scoreCatagory = timeScore;
            this.titleLabel.text = "Best Players Time";
        }
        else
        {
            scoreCatagory = movesScore;            
            this.titleLabel.text = "Best Players Moves";
        }

        SetDefaultSettings();

        // With no stored name, the first loop stops at once and the rank label keeps its "not
        // found" text.
        var playerName = EncryptedPlayerPrefs.HasKey("PlayerName") ? EncryptedPlayerPrefs.GetString("PlayerName", string.Empty) : string.Empty;

        for (int i = 0; i < scoreCatagory.Length; i++)
        {
            if (playerName == string.Empty) break;

            // Only scores with a row get a colour; the rank label counts every score.
            var sprite = i < instance.ranks.Length ? instance.ranks[i].FindChild("RankSprite").GetComponent<UISprite>() : null;
            if (scoreCatagory[i].userName == playerName)
            {
                // Example: the player at index 2 of 12 scores reads "Your rank is 3/12"; if the
                // name appears more than once, the last match sets the label.
                instance.playerRankLabel.text = "Your rank is " + (i+1) + "/" + scoreCatagory.Length;
                if (sprite) sprite.color = Color.red;
            }
            else if (sprite)
            {
                sprite.color = Color.black;
            }
        }

        for (int i = 0; i < scoreCatagory.Length; i++)
        {
            // ranks must hold at least maxPlayers entries whenever that many scores come back.
            if (i == maxPlayers) break;

            var rankName = instance.ranks[i].FindChild("RankNameLabel").GetComponent<UILabel>();
            var rankScore = instance.ranks[i].FindChild("RankScoreLabel").GetComponent<UILabel>();
            rankName.text = (i + 1) + "- " + scoreCatagory[i].userName;

            if (scoreCatagoryName == "PlayerTime")
            {
                // Values are seconds, so 3725 shows as 01:02:05.
                var time = TimeSpan.FromSeconds(scoreCatagory[i].value);
                rankScore.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            }
            else
            {
                rankScore.text = scoreCatagory[i].value.ToString();
            }
        }
    }
    /// <summary>
    /// Runs before each draw, so rows beyond the number of scores returned show "Undefined" rather
    /// than the other category's entries.
    /// </summary>
    void SetDefaultSettings()
    {
        this.playerRankLabel.text = "Your rank is not found.";
        for (int i = 0; i < this.ranks.Length; i++)
        {
            var rankName = instance.ranks[i].FindChild("RankNameLabel").GetComponent<UILabel>();
            var rankScore = instance.ranks[i].FindChild("RankScoreLabel").GetComponent<UILabel>();
            rankName.text = (i + 1) + "- Undefined";
            rankScore.text = "?";
        }
    }

    /// <summary>
    /// Update starts this again after it ends, so the tables alternate every pupolateDelay seconds
    /// (1.5 by default) for as long as the scene stays open.
    /// </summary>
    public IEnumerator PopulateLeaderboard()
    {
        isAlreadyInCoroutine = true;
        PopulateLeaderboard("PlayerTime");
        yield return new WaitForSeconds(pupolateDelay);
        PopulateLeaderboard("PlayerMoves");
        yield return new WaitForSeconds(pupolateDelay);
        isAlreadyInCoroutine = false;
    }
}
