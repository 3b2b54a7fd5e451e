// Stand-in for Prime31's Google Play Games plugin: one local player; sign-in is remembered in PlayerPrefs;
// a silent sign-in with the remembered account answers on the next frame, as the plugin answers from its own callback;
// scores, achievements and events are kept in PlayerPrefs and shown as [pgs] lines.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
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
		const string signedInKey = "_pgs_signed_in", recordsKey = "_pgs_records";
		static bool signedIn;

		class Records {
			public Dictionary<string, long> scores = new Dictionary<string, long>();
			public List<string> unlockedAchievements = new List<string>();
			public Dictionary<string, long> achievementSteps = new Dictionary<string, long>();
			public Dictionary<string, long> events = new Dictionary<string, long>();
		}

		static Records Load() { return JsonConvert.DeserializeObject<Records>(PlayerPrefs.GetString(recordsKey)) ?? new Records(); }

		static void Save(Records records) { PlayerPrefs.SetString(recordsKey, JsonConvert.SerializeObject(records)); }

		public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews) {}

		/// <summary>
		/// Succeeds at once, with no sign-in screen, and raises the event before returning; the
		/// plugin answers later, from its callback.
		/// </summary>
		public static void authenticate() {
			signedIn = true;
			PlayerPrefs.SetString(signedInKey, "1");
			GPGManager.Succeeded(getLocalPlayerInfo().playerId);
		}

		public static void attemptSilentAuthentication() {
			signedIn = PlayerPrefs.HasKey(signedInKey);
			if (signedIn)
				Engine.NextFrame(() => GPGManager.Succeeded(getLocalPlayerInfo().playerId));
			else
				Engine.NextFrame(() => GPGManager.Failed("not signed in on this device"));
		}

		public static void signOut() {
			signedIn = false;
			PlayerPrefs.DeleteKey(signedInKey);
			GPGManager.SignedOut();
		}

		public static bool isSignedIn() {
			return signedIn;
		}

		/// <summary>
		/// The player comes from PLAYER_NAME and PLAYER_AVATAR, not from an account, even when
		/// signed out.
		/// </summary>
		public static GPGPlayerInfo getLocalPlayerInfo() {
			string name = Environment.GetEnvironmentVariable("PLAYER_NAME");
			if (string.IsNullOrEmpty(name))
				name = "Player";
			return new GPGPlayerInfo { playerId = name, name = name, avatarUrl = Environment.GetEnvironmentVariable("PLAYER_AVATAR") ?? "" };
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag) {
			// Keeps the higher score on every board, though a Play Games leaderboard may be set to
			// rank lower scores first.
			Change(r => { if (!r.scores.ContainsKey(leaderboardId) || r.scores[leaderboardId] < score) r.scores[leaderboardId] = score; });
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) {
			Change(r => { if (!r.unlockedAchievements.Contains(achievementId)) r.unlockedAchievements.Add(achievementId); });
		}

		public static void incrementAchievement(string achievementId, int numSteps) {
			// Steps add up with no limit and never unlock the achievement; Play Games unlocks it
			// once the steps reach its total.
			Change(r => Add(r.achievementSteps, achievementId, numSteps));
		}

		public static void incrementEvent(string eventId, int steps) {
			Change(r => Add(r.events, eventId, steps));
		}

		public static void showAchievements() {
			Records r = Load();
			Console.WriteLine("[pgs] achievements unlocked: " + string.Join(", ", r.unlockedAchievements) + "; steps: " + Join(r.achievementSteps));
		}

		public static void showLeaderboards() {
			Console.WriteLine("[pgs] leaderboards: " + Join(Load().scores));
		}

		public static void showLeaderboard(string leaderboardId) {
			Records r = Load();
			Console.WriteLine("[pgs] leaderboard " + leaderboardId + ": " + (r.scores.ContainsKey(leaderboardId) ? r.scores[leaderboardId].ToString() : "no score"));
		}

		/// <summary>The player's records change only while signed in, and are kept at once.</summary>
		static void Change(Action<Records> change) {
			if (!signedIn)
				return;
			Records r = Load();
			change(r);
			Save(r);
		}

		static void Add(Dictionary<string, long> record, string id, int n) {
			record[id] = (record.ContainsKey(id) ? record[id] : 0) + n;
		}

		static string Join(Dictionary<string, long> record) {
			return string.Join(", ", record.Select(p => p.Key + "=" + p.Value));
		}
	}
}
