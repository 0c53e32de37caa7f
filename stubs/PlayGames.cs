// Stand-in of the Google Play Games plugin: sign-in succeeds, scores and achievements are kept in memory, the UIs print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; }
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get; private set; }

		/// <summary>
		/// Sign-in here always succeeds at once and calls back true, with no account prompt, while
		/// the real plugin can fail and report false.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Host.Print("[Play Games] signed in");
			callback(true);
		}

		public void SignOut() { authenticated = false; }

		/// <summary>The board keeps each player's best.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
			callback(true);
		}

		public void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			achievements[achievement] = progress;
			callback(true);
		}

		public void IncrementAchievement(string achievement, int steps, Action<bool> callback)
		{
			achievements.TryGetValue(achievement, out double done);
			achievements[achievement] = done + steps;
			callback(true);
		}

		/// <summary>
		/// Prints the stored progress instead of opening the platform's achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Host.Print("[Play Games] achievements: " + (achievements.Count == 0 ? "none yet" : string.Join(", ", achievements.Select(a => a.Key + " " + a.Value))));
		}

		public void ShowLeaderboardUI() { foreach (string board in scores.Keys.ToList()) ShowLeaderboardUI(board); }

		public void ShowLeaderboardUI(string board)
		{
			Host.Print("[Play Games] leaderboard " + board + ": " + (scores.TryGetValue(board, out long best) ? "best score " + best : "no score yet"));
		}
	}
}
