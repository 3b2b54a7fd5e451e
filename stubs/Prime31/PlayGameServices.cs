// Stand-in for Prime31's Google Play Games plugin: one local player; sign-in is remembered in PlayerPrefs;
// scores, achievements and events are kept in memory and shown as [pgs] lines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public class GPGPlayerInfo {
		public string playerId;
		public string name;
		public string avatarUrl;
	}

	public static class GPGManager {
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;

		internal static void Succeeded(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }
		internal static void Failed(string error) { if (authenticationFailedEvent != null) authenticationFailedEvent(error); }
		internal static void SignedOut() { if (userSignedOutEvent != null) userSignedOutEvent(); }
	}

	public static class PlayGameServices {
		const string signedInKey = "_pgs_signed_in";
		static bool signedIn;

		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly List<string> unlockedAchievements = new List<string>();
		static readonly Dictionary<string, long> achievementSteps = new Dictionary<string, long>();
		static readonly Dictionary<string, long> events = new Dictionary<string, long>();

		public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) {}

		public static void authenticate() {
			signedIn = true;
			PlayerPrefs.SetString(signedInKey, "1");
			GPGManager.Succeeded(getLocalPlayerInfo().playerId);
		}

		public static void attemptSilentAuthentication() {
			if (PlayerPrefs.HasKey(signedInKey)) {
				signedIn = true;
				GPGManager.Succeeded(getLocalPlayerInfo().playerId);
			} else {
				GPGManager.Failed("not signed in on this device");
			}
		}

		public static void signOut() {
			signedIn = false;
			PlayerPrefs.DeleteKey(signedInKey);
			GPGManager.SignedOut();
		}

		public static bool isSignedIn() {
			return signedIn;
		}

		public static GPGPlayerInfo getLocalPlayerInfo() {
			string name = Environment.GetEnvironmentVariable("PLAYER_NAME");
			if (string.IsNullOrEmpty(name))
				name = "Player";
			return new GPGPlayerInfo { playerId = name, name = name, avatarUrl = Environment.GetEnvironmentVariable("PLAYER_AVATAR") ?? "" };
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag) {
			if (signedIn && (!scores.ContainsKey(leaderboardId) || scores[leaderboardId] < score))
				scores[leaderboardId] = score;
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
			if (signedIn && !unlockedAchievements.Contains(achievementId))
				unlockedAchievements.Add(achievementId);
		}

		public static void incrementAchievement(string achievementId, int numSteps) {
			Add(achievementSteps, achievementId, numSteps);
		}

		public static void incrementEvent(string eventId, int steps) {
			Add(events, eventId, steps);
		}

		public static void showAchievements() {
			Console.WriteLine("[pgs] achievements unlocked: " + string.Join(", ", unlockedAchievements) + "; steps: " + Join(achievementSteps));
		}

		public static void showLeaderboards() {
			Console.WriteLine("[pgs] leaderboards: " + Join(scores));
		}

		public static void showLeaderboard(string leaderboardId) {
			Console.WriteLine("[pgs] leaderboard " + leaderboardId + ": " + (scores.ContainsKey(leaderboardId) ? scores[leaderboardId].ToString() : "no score"));
		}

		static void Add(Dictionary<string, long> record, string id, int n) {
			if (signedIn)
				record[id] = (record.ContainsKey(id) ? record[id] : 0) + n;
		}

		static string Join(Dictionary<string, long> record) {
			return string.Join(", ", record.Select(p => p.Key + "=" + p.Value));
		}
	}
}
