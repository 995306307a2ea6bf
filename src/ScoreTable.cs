/*
 * Shows end-of-level results: tabs for time, moves and success percentage appear one after
 * another, the percentage counts up with a ticking sound, and then navigation buttons appear.
 * Start caches the tab labels, sizes the table to the screen and starts LaunchSequence, which then
 * starts SetPercentage. Each button handler stops the audio and plays the click. It then either
 * saves the scores or waits out the click in WaitForSFX before loading another scene. Results are
 * read from the static fields as the sequence runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScoreTable : MonoBehaviour
{
	// SCORE TABLE GLOBAL VARIABLES //
	public static string currentLevelName;
	/// <summary>
	/// The next button loads nextLevelName; restart reloads currentLevelName, which is also
	/// compared with "Level 6" to choose between the next and home buttons.
	/// </summary>
	public static string nextLevelName;
	/// <summary>
	/// Submitted as the time score, while currentMoves is shown as text and submitted through
	/// Double.Parse.
	/// </summary>
	public static double currentDoubleTime = 45.65;
	public static string currentTime = "00:05:30";
	public static string currentMoves = "300";
	public static float percentage;
	public float percentageSpeed = 1f;
	
	// SCORE TABLE AUDIO //
	public AudioClip clickButtonSFX;
	public AudioClip percentageCounterSFX;
	public AudioClip tabAppearSFX;
	
	// SCORE TABLE BUTTONS //
	public GameObject levelSelectionButton;
	public GameObject restartLevelButton;
	public GameObject nextLevelButton;
	public GameObject homeButton;
	
	// SCORE TABLE TABS //
	public GameObject timeSprite;
	public GameObject movesSprite;
	public GameObject percentageSprite;
	
	// SUBMIT SCORE VARIABLES //
	public UIInput inputField;
	public GameObject loading;
	public UISprite background;
	public UISprite tableBackground;
	public UISprite tableForground;
	public BoxCollider submitCollider;
	public UILabel submitLabel;
	
	// PRIVATE VARIABLES //
	private UILabel timeLabel;
	private UILabel movesLabel;
	private UILabel percentageLabel;
	private AudioSource myAudio;
	private GameObject myGameObject;
	private float currentPercentage;
	
	// START FUNCTION //
	void Start () {
		// INITIALIZE VARIABLES //
		myGameObject = gameObject;
		myAudio = audio;
		timeLabel = timeSprite.transform.GetChild(0).GetComponent<UILabel>();
		movesLabel = movesSprite.transform.GetChild(0).GetComponent<UILabel>();
		percentageLabel = percentageSprite.transform.GetChild(0).GetComponent<UILabel>();
		
		AdjustTable();
		StartCoroutine(LaunchSequence());
	}
	
	public void OnRestartClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);
		StartCoroutine(WaitForSFX(currentLevelName, clickButtonSFX.length, true));
	}
	
	public void OnRestartTimeAttackClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);
		// Clears the time attack counters and clock so the run restarts from "Level 1".
		TimeAttackMode.HardReset();
		StartCoroutine(WaitForSFX("Level 1", clickButtonSFX.length, true));
	}
	
	public void OnLevelSelectionClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);		
		StartCoroutine(WaitForSFX("Level Selection", clickButtonSFX.length, true));
	}
	
	public void OnNextClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);
		StartCoroutine(WaitForSFX (nextLevelName, clickButtonSFX.length, true));
	}
	
	public void OnHomeClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);
		StartCoroutine(WaitForSFX("Main Menu", clickButtonSFX.length, true));
	}
	
	public void OnSubmitClick()
	{
		if(myAudio.isPlaying) {
			myAudio.Stop();
		}
		
		PlayOneShot(clickButtonSFX);
		Leaderboard.InitializeLeaderboardService();
		Leaderboard.SavePlayerScore("PlayerTime", inputField.value, currentDoubleTime);
		// Double.Parse throws a FormatException if currentMoves is not numeric text.
		Leaderboard.SavePlayerScore("PlayerMoves", inputField.value, Double.Parse(currentMoves));
		
		EncryptedPlayerPrefs.SetString("PlayerName", inputField.value);
		 
		// Hides the table behind the loading indicator, as WaitForSFX does, but no scene load
		// follows here.
		background.enabled = false;
		loading.SetActive(true);
		DisableChildren(myGameObject.transform);
	}
	
	public void OnPlayerType()
	{
		// Submit is clickable only while the name field has text; an empty field disables its
		// collider and greys the label.
		if(inputField.value.Length > 0) {
			submitCollider.enabled = true;
			submitLabel.color = Color.white;
			submitLabel.effectStyle = UILabel.Effect.Outline;
			submitLabel.effectColor = Color.black;
		}
		else {
			submitCollider.enabled = false;
			submitLabel.color = Color.gray;
			submitLabel.effectStyle = UILabel.Effect.None;
		}
	}
	
	/// <summary>
	/// Every direct child is hidden first, so no other button can be clicked while the click sound
	/// finishes.
	/// </summary>
	private IEnumerator WaitForSFX(string levelName, float seconds, bool showLoading) {
		if(showLoading) {
			background.enabled = false;
			loading.SetActive(true);
			DisableChildren(myGameObject.transform);
		}
		yield return new WaitForSeconds(seconds);
		Application.LoadLevel(levelName);
	}
	
	private void DisableChildren(Transform parent) {
		foreach (Transform child in parent) {
			child.gameObject.SetActive(false);	
		}
	}
	
	private IEnumerator LaunchSequence() {
		// Tabs appear 0.15 s, 0.25 s and 0.35 s after launch, each with the appear sound; counting
		// starts at 0.45 s.
		yield return new WaitForSeconds(0.15f);
		myAudio.PlayOneShot(tabAppearSFX);
		timeSprite.SetActive(true);
		timeLabel.text = "TIME : " + currentTime;
		
		yield return new WaitForSeconds(0.1f);
		myAudio.PlayOneShot(tabAppearSFX);
		movesSprite.SetActive(true);
		movesLabel.text = "MOVES : " + currentMoves;

		yield return new WaitForSeconds(0.1f);
		myAudio.PlayOneShot(tabAppearSFX);
		percentageSprite.SetActive(true);
		percentageLabel.text = "SUCCESS : 0%";
		
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(SetPercentage());
	}
	
	/// <summary>
	/// Adds percentageSpeed every 0.1 s and clamps on the last tick. With speed 1 and percentage
	/// 2.5 the label shows 1.00%, 2.00%, then 2.50%. A target at or below the first step takes a
	/// single tick. The buttons appear only after the count ends.
	/// </summary>
	private IEnumerator SetPercentage() {
		bool breakOut = false;
		while(!breakOut) {
			currentPercentage += percentageSpeed;
			if(currentPercentage >= percentage) {
				currentPercentage = percentage;
				breakOut = true;
			}
			percentageLabel.text = "SUCCESS : " + currentPercentage.ToString("F2") + "%";
			
			myAudio.Stop();
			myAudio.clip = percentageCounterSFX;
			myAudio.Play();
			yield return new WaitForSeconds(0.1f);
		}
		myAudio.Stop();
		
		levelSelectionButton.SetActive(true);
		restartLevelButton.SetActive(true);
		
		// Level 6 outside time attack gets the home button instead of next.
		if(ScoreTable.currentLevelName != "Level 6" || TimeAttackMode.isTimeAttackMode) {
			nextLevelButton.SetActive(true);
		}
		else {
			homeButton.SetActive(true);
		}
	}
	
	private void PlayOneShot(AudioClip clip) {
		// Plays nothing while the source is busy, which is why every handler stops it first.
		if(!myAudio.isPlaying) {
			myAudio.clip = clip;
			myAudio.Play();
		}
	}
	
	private void AdjustTable() {
		// Above 900 px wide the table spans 0.15 to 0.85 of its anchor target, otherwise 0.03 to
		// 0.97.
		if(Screen.width > 900) {
			tableBackground.leftAnchor.Set(0.15f, 0);
			tableBackground.rightAnchor.Set(0.85f, 0);
			tableForground.leftAnchor.Set(0.15f, 0);
			tableForground.rightAnchor.Set(0.85f, 0);
		}
		
		else {
			tableBackground.leftAnchor.Set(0.03f, 0);
			tableBackground.rightAnchor.Set(0.97f, 0);
			tableForground.leftAnchor.Set(0.03f, 0);
			tableForground.rightAnchor.Set(0.97f, 0);
		}
	}
}
