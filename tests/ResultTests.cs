/*
 * Exercises the end-of-level score table and the leaderboard against the App42 score board
 * service: tabs appearing in turn, the success count, buttons loading their scenes, name entry,
 * and a board that alternates best times and moves and retries a failed fetch. Table and Board
 * build the objects these scripts fill, and ScoreTable's static fields carry the finished level's
 * results. The constructor clears ScoreBoardService.scores and time attack, so each test starts
 * with an empty board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using UnityEngine;
using Xunit;

public class ResultTests : SceneTest
{
	public ResultTests() {
		ScoreBoardService.scores.Clear();
		TimeAttackMode.isTimeAttackMode = false;
	}

	/// <summary>
	/// Buttons and the loading screen start hidden so the tests can see the scripts show them.
	/// </summary>
	private static GameObject Hidden(string name, Transform parent) {
		GameObject go = Make(name, parent);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A tab is a hidden object with its label as first child, which TabText reads.
	/// </summary>
	private static GameObject Tab(string name, Transform parent) {
		GameObject tab = Hidden(name, parent);
		Make<UILabel>("Label", tab.transform);
		return tab;
	}

	private static ScoreTable Table(string levelName) {
		// These statics hold the results of the level just finished; Next leads to Level 4.
		ScoreTable.currentLevelName = levelName;
		ScoreTable.nextLevelName = "Level 4";
		ScoreTable.currentTime = "00:05:30";
		ScoreTable.currentMoves = "300";
		ScoreTable.percentage = 73.5f;
		ScoreTable table = Make<AudioSource>("ScoreTable").gameObject.AddComponent<ScoreTable>();
		Transform parent = table.transform;
		table.percentageSpeed = 10;
		table.clickButtonSFX = Clip(0.5f);
		table.levelSelectionButton = Hidden("LevelSelection", parent);
		table.restartLevelButton = Hidden("Restart", parent);
		table.nextLevelButton = Hidden("Next", parent);
		table.homeButton = Hidden("Home", parent);
		table.timeSprite = Tab("Time", parent);
		table.movesSprite = Tab("Moves", parent);
		table.percentageSprite = Tab("Success", parent);
		table.inputField = Make<UIInput>("Name", parent);
		table.loading = Hidden("Loading", null);
		table.background = Make<UISprite>("Background");
		table.tableBackground = Make<UISprite>("TableBackground");
		table.tableForground = Make<UISprite>("TableForground");
		table.submitCollider = Make<BoxCollider>("Submit", parent);
		table.submitLabel = Make<UILabel>("SubmitLabel", parent);
		return table;
	}

	private static string TabText(GameObject tab) {
		return tab.transform.GetChild(0).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TabsAppearInTurnThenSuccessCountsUpAndNextLoads() {
		ScoreTable table = Table("Level 3");
		Engine.Frame(frame);
		// Time shows by 0.2 seconds, Moves by 0.3 and Success by 0.4, each after the one before.
		Engine.Run(0.2f);
		Assert.Equal("TIME : 00:05:30", TabText(table.timeSprite));
		Assert.False(table.movesSprite.activeSelf);
		Engine.Run(0.1f);
		Assert.Equal("MOVES : 300", TabText(table.movesSprite));
		Engine.Run(0.1f);
		Assert.Equal("SUCCESS : 0%", TabText(table.percentageSprite));
		// With percentageSpeed 10 the count is expected at 20.00% 0.2 seconds in, and a second
		// later it has stopped at the stored 73.50% instead of going past it.
		Engine.Run(0.2f);
		Assert.Equal("SUCCESS : 20.00%", TabText(table.percentageSprite));
		Engine.Run(1);
		Assert.Equal("SUCCESS : 73.50%", TabText(table.percentageSprite));
		Assert.True(table.levelSelectionButton.activeSelf && table.restartLevelButton.activeSelf && table.nextLevelButton.activeSelf);
		Assert.False(table.homeButton.activeSelf);

		table.OnNextClick();
		Assert.True(table.loading.activeSelf);
		Engine.Run(0.55f);
		Assert.Equal("Level 4", Application.loadedLevelName);
	}

	[Fact]
	public void AfterLevelSixHomeReplacesNextOutsideTimeAttack() {
		ScoreTable table = Table("Level 6");
		// Outside time attack, Level 6 gets Home instead of Next.
		Engine.Run(2);
		Assert.True(table.homeButton.activeSelf);
		Assert.False(table.nextLevelButton.activeSelf);
	}

	[Fact]
	public void EachButtonLoadsItsSceneAfterTheClick() {
		var clicks = new (Action<ScoreTable> click, string level)[] {
			(table => table.OnRestartClick(), "Level 3"),
			(table => table.OnLevelSelectionClick(), "Level Selection"),
			(table => table.OnHomeClick(), "Main Menu"),
			(table => table.OnRestartTimeAttackClick(), "Level 1"),
		};
		TimeAttackMode.TotalMoves = 40;
		foreach(var button in clicks) {
			ScoreTable table = Table("Level 3");
			Engine.Frame(frame);
			button.click(table);
			// Each scene loads between 0.45 and 0.55 seconds after its click.
			Engine.Run(0.45f);
			Assert.NotEqual(button.level, Application.loadedLevelName);
			Engine.Run(0.1f);
			Assert.Equal(button.level, Application.loadedLevelName);
		}
		// Only the time-attack restart clears the 40 moves and sets the span back to 1:00:01.
		Assert.Equal(0, TimeAttackMode.TotalMoves);
		Assert.Equal(new TimeSpan(1, 0, 1), TimeAttackMode.timeAttackSpan);
	}

	[Fact]
	public void SubmitOpensWithATypedNameAndSavesBothScores() {
		// The saved time score is this 330, while the moves score comes from the string 300 that
		// Table sets.
		ScoreTable.currentDoubleTime = 330;
		ScoreTable table = Table("Level 3");
		Engine.Frame(frame);
		table.inputField.value = "ann";
		// A typed name enables the submit collider and outlines its label; an empty one disables
		// it and greys the label.
		table.OnPlayerType();
		Assert.True(table.submitCollider.enabled);
		Assert.Equal(UILabel.Effect.Outline, table.submitLabel.effectStyle);
		table.inputField.value = "";
		table.OnPlayerType();
		Assert.False(table.submitCollider.enabled);
		Assert.Equal(Color.gray, table.submitLabel.color);

		table.inputField.value = "ann";
		// Submit stores the name under PlayerName and shows loading; the next frame opens the
		// Leaderboard with both scores saved under that name.
		table.OnSubmitClick();
		Assert.True(table.loading.activeSelf);
		Assert.Equal("ann", EncryptedPlayerPrefs.GetString("PlayerName", ""));
		Engine.Frame(frame);
		Assert.Equal("Leaderboard", Application.loadedLevelName);
		Assert.Equal(330, ScoreBoardService.scores["PlayerTime"].Single(score => score.userName == "ann").value);
		Assert.Equal(300, ScoreBoardService.scores["PlayerMoves"].Single(score => score.userName == "ann").value);
	}

	private class Saved : App42CallBack
	{
		public void OnSuccess(object response) { }
		public void OnException(Exception exception) { }
	}

	private static void Save(string game, string user, double value) {
		App42API.BuildScoreBoardService().SaveUserScore(game, user, value, new Saved());
	}

	private static Leaderboard Board() {
		Leaderboard board = Make<AudioSource>("Leaderboard").gameObject.AddComponent<Leaderboard>();
		board.clickButtonSFX = Clip(0.5f);
		board.loading = Hidden("Loading", null);
		board.background = Make("Background");
		board.playerRankLabel = Make<UILabel>("RankLabel", board.transform);
		board.titleLabel = Make<UILabel>("Title", board.transform);
		for(int i = 0; i < board.ranks.Length; i++) {
			board.ranks[i] = Make("Rank", board.transform).transform;
			Make<UISprite>("RankSprite", board.ranks[i]);
			Make<UILabel>("RankNameLabel", board.ranks[i]);
			Make<UILabel>("RankScoreLabel", board.ranks[i]);
		}
		return board;
	}

	/// <summary>
	/// Rank is 1-based, and a row reads as its name and score labels joined by a space.
	/// </summary>
	private static string Row(Leaderboard board, int rank) {
		Transform row = board.ranks[rank - 1];
		return row.FindChild("RankNameLabel").GetComponent<UILabel>().text + " " + row.FindChild("RankScoreLabel").GetComponent<UILabel>().text;
	}

	private static Color RowColor(Leaderboard board, int rank) {
		return board.ranks[rank - 1].FindChild("RankSprite").GetComponent<UISprite>().color;
	}

	[Fact]
	public void TheBoardAlternatesBestTimesAndMovesWithThePlayersRank() {
		// ann's later 4000 does not replace her better 3725, which shows as 01:02:05; bob's 200
		// shows as 00:03:20 and leads.
		Save("PlayerTime", "ann", 3725);
		Save("PlayerTime", "bob", 200);
		Save("PlayerTime", "ann", 4000);
		Save("PlayerMoves", "ann", 50);
		Save("PlayerMoves", "bob", 80);
		EncryptedPlayerPrefs.SetString("PlayerName", "ann");
		Leaderboard board = Board();
		Engine.Frame(frame);
		Assert.Equal("Best Players Time", board.titleLabel.text);
		// The third row has no score and reads Undefined ?, and the stored name's row is red while
		// the others are black.
		Assert.Equal(new[] { "1- bob 00:03:20", "2- ann 01:02:05", "3- Undefined ?" }, new[] { Row(board, 1), Row(board, 2), Row(board, 3) });
		Assert.Equal(Color.red, RowColor(board, 2));
		Assert.Equal(Color.black, RowColor(board, 1));
		Assert.Equal("Your rank is 2/2", board.playerRankLabel.text);

		// After 1.5 seconds the board switches to moves, where ann's 50 beats bob's 80 and ranks
		// her 1/2.
		Engine.Run(1.5f);
		Assert.Equal("Best Players Moves", board.titleLabel.text);
		Assert.Equal("1- ann 50", Row(board, 1));
		Assert.Equal("Your rank is 1/2", board.playerRankLabel.text);

		Engine.PressKey(KeyCode.Escape);
		Engine.Run(0.55f);
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void MoreScoresThanRowsFillEveryRowAndStillCountTheRank() {
		string[] players = { "ann", "bob", "cid", "dan", "eve", "fay", "gus" };
		for(int i = 0; i < players.Length; i++) {
			// Times run from 100 to 106, so eve, fifth, has 104 seconds, shown as 00:01:44.
			Save("PlayerTime", players[i], 100 + i);
			Save("PlayerMoves", players[i], 10 + i);
		}
		EncryptedPlayerPrefs.SetString("PlayerName", "gus");
		Leaderboard board = Board();
		Engine.Frame(frame);
		Assert.Equal("5- eve 00:01:44", Row(board, 5));
		Assert.Equal("Your rank is 7/7", board.playerRankLabel.text);
		// gus ranks 7/7, past the rows shown, so no row is red.
		Assert.DoesNotContain(board.ranks, rank => rank.FindChild("RankSprite").GetComponent<UISprite>().color.Equals(Color.red));
	}

	[Fact]
	public void WithoutAStoredNameNoRowIsColoured() {
		Save("PlayerTime", "ann", 100);
		Save("PlayerMoves", "ann", 10);
		// With no stored name the rows stay white and the rank is not found.
		Leaderboard board = Board();
		Engine.Frame(frame);
		Assert.Equal("1- ann 00:01:40", Row(board, 1));
		Assert.Equal(Color.white, RowColor(board, 1));
		Assert.Equal("Your rank is not found.", board.playerRankLabel.text);
	}

	[Fact]
	public void AFailedFetchCountsDownAndFetchesThatCategoryAgain() {
		Save("PlayerTime", "ann", 100);
		Leaderboard board = Board();
		Engine.Frame(frame);
		// Only the time score exists at the first frame; the moves score is saved afterwards.
		Save("PlayerMoves", "ann", 10);
		List<string> titles = new List<string> { board.titleLabel.text };
		// The 360 frames are 6 seconds at 60 a second, and each title is recorded once, from the
		// error through the countdown 3, 2, 1 and the fetch message to the time board.
		for(int i = 0; i < 60 * 6; i++) {
			Engine.Frame(frame);
			if(titles.Last() != board.titleLabel.text) titles.Add(board.titleLabel.text);
		}
		Assert.Equal(new[] { "Please check your connection.", "Reconnecting in...", "3", "2", "1", "Retreiving Server Info...", "Best Players Time" }, titles);
		Assert.Equal("1- ann 00:01:40", Row(board, 1));
	}
}
