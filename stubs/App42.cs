// Stand-in for the App42 cloud client and its server, which can't be had here: the calls the
// leaderboard makes, answered at once from scores kept in the process's memory.
using System;
using System.Collections.Generic;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp.game;

namespace com.shephertz.app42.paas.sdk.csharp
{
	public interface App42CallBack
	{
		void OnSuccess(object response);
		void OnException(Exception exception);
	}

	public static class App42API
	{
		public static void Initialize(string apiKey, string secretKey) {
		}

		public static ScoreBoardService BuildScoreBoardService() {
			return new ScoreBoardService();
		}
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public class ScoreBoardService
	{
		/// <summary>
		/// The server's store: every saved score by game name.
		/// </summary>
		public static readonly Dictionary<string, List<Game.Score>> scores = new Dictionary<string, List<Game.Score>>();
		private Dictionary<string, string> otherMetaHeaders = new Dictionary<string, string>();

		public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack) {
			Game.Score score = new Game.Score { userName = userName, value = gameScore };
			if(!scores.ContainsKey(gameName)) scores[gameName] = new List<Game.Score>();
			scores[gameName].Add(score);
			callBack.OnSuccess(new Game(new[] { score }));
		}

		public void SetOtherMetaHeaders(Dictionary<string, string> otherMetaHeaders) {
			this.otherMetaHeaders = otherMetaHeaders;
		}

		/// <summary>
		/// Each user's best score, lowest first when "orderByAscending" is set, else highest first.
		/// </summary>
		public void GetTopRankings(string gameName, App42CallBack callBack) {
			if(!scores.ContainsKey(gameName)) {
				callBack.OnException(new Exception("No scores in game " + gameName));
				return;
			}
			bool ascending = otherMetaHeaders.ContainsKey("orderByAscending");
			IEnumerable<Game.Score> best = scores[gameName].GroupBy(score => score.userName)
				.Select(user => ascending ? user.OrderBy(score => score.value).First() : user.OrderByDescending(score => score.value).First());
			callBack.OnSuccess(new Game(ascending ? best.OrderBy(score => score.value) : best.OrderByDescending(score => score.value)));
		}
	}

	public class Game
	{
		private readonly IList<Score> scoreList;

		public Game(IEnumerable<Score> scores) {
			scoreList = scores.ToList();
		}

		public IList<Score> GetScoreList() {
			return scoreList;
		}

		public class Score
		{
			public string userName;
			public double value;
		}
	}
}
