/*
 * Drives whole single-player sessions through HostRun scripts of menu calls, collisions, triggers
 * and waits. It then checks the printed output for scene dumps, analytics, ad and prefs lines.
 * Goals and Game build the scripts most tests share, and HostRun.Shown picks out the nth dump of a
 * named object. The last two tests skip scripts and call MenuManager and StatsManager directly
 * against fresh prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayer
{
	/// <summary>
	/// Alternates goals by index, even to GoalRight and odd to GoalLeft, each followed by a 0.3
	/// wait; Goals(3) yields Right, wait, Left, wait, Right, wait.
	/// </summary>
	static IEnumerable<string> Goals(int n) => Enumerable.Range(0, n).SelectMany(i => new[] { "collide BallController Goal" + (i % 2 == 0 ? "Right" : "Left"), "wait 0.3" });

	/// <summary>
	/// A game script opens with BtnPlay and TouchArea, then scores the given number of goals, then
	/// runs the extra steps; Game(0, ...) starts a game with no goals.
	/// </summary>
	static string[] Game(int goals, params string[] after) =>
		new[] { "call MenuManager BtnPlay", "call GameManager TouchArea" }.Concat(Goals(goals)).Concat(after).ToArray();

	[Fact]
	public void GoalsThenGameOverKeepBestPayCupsAndSaveStats()
	{
		var h = new HostRun();
		// Two games run in one script: 16 goals then a declined continue, then 3 goals and a
		// Stopper collision, so the prefs read at the end cover both games.
		string o = h.Run(new[] { "wait 2", "call MenuManager BtnGoogleLogin" }
			.Concat(Game(16, "show Tutorial", "show ScoreText", "collide BallController GoalPost", "trigger BallController Out", "call ContinueBox BtnNo", "wait 12",
				"show HomeGui", "show Header/Coins", "call MenuManager BtnStats", "show StatsPopup/Popup/TotalPlay", "call CupsList Show", "show CupsPopup"))
			.Concat(Game(3, "collide BallController Stopper", "wait 6", "show HomeGui", "call MenuManager BtnAchievements", "call MenuManager BtnLeaderBoard",
				"pref TotalPlay", "pref BallPlay_0", "pref BallGoal_0")).ToArray());
		Assert.DoesNotContain("[error]", o);
		Assert.DoesNotContain("[off]", HostRun.Shown(o, "Tutorial"));
		Assert.Contains("text=\"16\"", HostRun.Shown(o, "ScoreText"));
		// The first game's 16 becomes the best score shown on the home screen after the game over.
		Assert.Contains("BestScore label=\"16\"", HostRun.Shown(o, "HomeGui"));
		Assert.Contains("Coins label=\"400[FED518]©[-]\"", o);
		Assert.Contains("[analytics] event Ödül Çarkı / Coin / 400", o);
		Assert.Contains("TotalPlay label=\"1\"", o);
		string cups = HostRun.Shown(o, "CupsPopup");
		// After 16 goals the 400 cup row shows a count of x1 while the 100 row has an empty count,
		// matching the 400 coins in the header.
		Assert.Contains("Prize label=\"[FED518]©[-]400\"\n        Count label=\"x1\"", cups);
		Assert.Contains("Prize label=\"[FED518]©[-]100\"\n        Count label=\"\"", cups);
		Assert.Contains("[analytics] event Oyun / Bitti / 3", o);
		// The second game's 3 leaves both the best and the daily score at 16.
		Assert.Contains("BestScore label=\"16\"\n  DailyScore label=\"16\"", HostRun.Shown(o, "HomeGui", 1));
		Assert.Contains("[pgs] achievements unlocked: " + Achievements.GOLCU + ";", o);
		Assert.Contains("[pgs] leaderboard YOUR_LEADERBOARD_ID: 16", o);
		Assert.Contains("TotalPlay = 2\n", o);
		Assert.Contains("BallPlay_0 = 2\n", o);
		// BallGoal_0 sums the goals of both games with ball 0: 16 + 3 = 19.
		Assert.Contains("BallGoal_0 = 19\n", o);
	}

	[Fact]
	public void ContinueBoxTakesTicketsThenAsksThenCountsDown()
	{
		var h = new HostRun();
		h.Prefs();
		// Six tickets pay for two continues, at 2 and then 4 tickets, leaving 0 for the third ask
		// of 8.
		MainManager.playerTicket = 6;
		// After the third ask, BtnOk on the no-tickets message opens the store; closing it, asking
		// again and cancelling lets the popup count down into game over.
		string o = h.Run(new[] { "wait 2" }.Concat(Game(10, "trigger BallController Out", "show ContinuePopup", "call ContinueBox BtnYes", "pref PlayerTicket",
			"call GameManager TouchArea", "collide BallController GoalRight", "show ScoreText", "trigger BallController Out", "show ContinuePopup",
			"call ContinueBox BtnYes", "pref PlayerTicket", "trigger BallController Out", "show ContinuePopup", "call ContinueBox BtnYes", "show MessageBox",
			"call MessageBox BtnOk", "show StorePopup", "call StoreManager Close", "call ContinueBox BtnYes", "call MessageBox BtnCancel", "wait 2.5",
			"show ContinuePopup", "wait 2")).ToArray());
		Assert.DoesNotContain("[error]", o);
		Assert.Contains("Tickets label=\"2®\"", HostRun.Shown(o, "ContinuePopup"));
		Assert.Contains("PlayerTicket = 4\n", o);
		// One goal after the first continue takes the score from 10 to 11.
		Assert.Contains("text=\"11\"", HostRun.Shown(o, "ScoreText"));
		Assert.Contains("Tickets label=\"4®\"", HostRun.Shown(o, "ContinuePopup", 1));
		Assert.Contains("PlayerTicket = 0\n", o);
		Assert.Contains("Tickets label=\"8®\"", HostRun.Shown(o, "ContinuePopup", 2));
		Assert.Contains("You have no tickets left", HostRun.Shown(o, "MessageBox"));
		Assert.Contains("StorePopup alpha=1", HostRun.Shown(o, "StorePopup"));
		Assert.Contains("ContinuePopup alpha=1 anim=PopupOpen", HostRun.Shown(o, "ContinuePopup", 3));
		// The game ends with the 11 reached before the last out.
		Assert.Contains("[analytics] event Oyun / Bitti / 11", o);
	}

	[Fact]
	public void ContinueCostStartsAtTwoInTheGameAfterLeavingThroughHome()
	{
		var h = new HostRun();
		h.Prefs();
		// Ten tickets cover one continue at cost 2 before leaving through pause and home.
		MainManager.playerTicket = 10;
		string o = h.Run(new[] { "wait 2" }.Concat(Game(10, "trigger BallController Out", "call ContinueBox BtnYes", "call MenuManager BtnPause",
			"call MenuManager BtnHome", "wait 1")).Concat(Game(10, "trigger BallController Out", "show ContinuePopup")).ToArray());
		// The second game's first ask costs 2 again rather than 4.
		Assert.Contains("Tickets label=\"2®\"", HostRun.Shown(o, "ContinuePopup"));
	}

	[Fact]
	public void PauseStopsTimeResumeGoesOnHomeLeaves()
	{
		var h = new HostRun();
		// Escape pauses after the ball goes out, and the 3-second wait checks that pause holds
		// game time. The game over only arrives after resume and a 1.2-second wait.
		string o = h.Run(new[] { "wait 2" }.Concat(Game(1, "trigger BallController Out", "key escape", "wait 3", "show PauseGui", "show HomeGui",
			"call MenuManager BtnResume", "show PauseGui", "wait 1.2", "call MenuManager BtnReplay", "call GameManager TouchArea", "call MenuManager BtnPause",
			"call MenuManager BtnHome", "wait 2", "show HomeGui")).ToArray());
		Assert.DoesNotContain("[error]", o);
		Assert.Contains("[ad] banner shown at top", o);
		Assert.Equal("PauseGui\n", HostRun.Shown(o, "PauseGui"));
		Assert.StartsWith("HomeGui [off]", HostRun.Shown(o, "HomeGui"));
		Assert.Equal("PauseGui [off]\n", HostRun.Shown(o, "PauseGui", 1));
		// Only the game ended by the resumed out counts as finished; the replayed game left
		// through home adds no end event.
		Assert.Single(o.Split("Oyun / Bitti").Skip(1));
		// The best score shown on return home is the single goal of the first game.
		Assert.StartsWith("HomeGui\n  BestScore label=\"1\"", HostRun.Shown(o, "HomeGui", 1));
	}

	[Fact]
	public void InterstitialFromFourthGameWithinInterval()
	{
		var h = new HostRun();
		using (h.Server())
		{
			// Five goalless games each end with the ball going out.
			string o = h.Run(new[] { "wait 2" }.Concat(Enumerable.Range(0, 5).SelectMany(i => Game(0, "trigger BallController Out", "wait 1.2"))).ToArray());
			string[] games = o.Split("Oyun / Bitti");
			// Splitting on the end event gives one part more than the number of games: 5 ends make
			// 6 parts.
			Assert.Equal(6, games.Length);
			// games[3] is the output between the third and fourth end events, where the one
			// interstitial across all five games must appear.
			Assert.Contains("[ad] interstitial", games[3]);
			Assert.Single(o.Split("[ad] interstitial").Skip(1));
		}
	}

	[Fact]
	public void CupPrizeFollowsTableThenGrows()
	{
		new HostRun().Prefs();
		var mm = new GameObject().AddComponent<MenuManager>();
		// Cups -1 to 1 follow the table (0, 100, 400); cup 10 pays 5000 and each cup beyond adds
		// 250, so 11 pays 5250 and 12 pays 5500.
		Assert.Equal(new[] { 0, 100, 400, 5000, 5250, 5500 }, new[] { -1, 0, 1, 10, 11, 12 }.Select(mm.GetCupPrize));
	}

	[Fact]
	public void StatsShiftOnNewDayKeepDailyBestAndAverage()
	{
		new HostRun().Prefs();
		var st = new GameObject().AddComponent<StatsManager>();
		// Eleven bars match the eleven slots, ScoreStats_0 to ScoreStats_10, that the test reads.
		st.bars = new UISlider[11];
		Assert.Equal(0, st.GetAverageScore());
		// Dating Today to yesterday makes the stored daily values belong to a past day, so the
		// daily score reads 0.
		UserPrefs.SetString("Today", DateTime.Today.AddDays(-1).ToString());
		UserPrefs.SetInt("DailyScore", 20);
		UserPrefs.SetInt("ScoreStats_10", 20);
		UserPrefs.SetInt("ScoreStats_0", 99);
		Assert.Equal(0, st.GetDailyScore());
		// The first score of the new day shifts the slots down by one: slot 10's 20 moves to slot
		// 9, and the 99 in slot 0 drops out.
		st.SetScore(4);
		st.SetScore(3);
		Assert.Equal(20, UserPrefs.GetInt("ScoreStats_9"));
		Assert.Equal(0, UserPrefs.GetInt("ScoreStats_0"));
		Assert.Equal(4, st.GetDailyScore());
		// The expected average of 12 equals (20 + 4) / 2 over the two non-zero slots, with the
		// day's best of 4 in slot 10.
		Assert.Equal(12, st.GetAverageScore());
		st.SetScore(8);
		Assert.Equal(8, UserPrefs.GetInt("ScoreStats_10"));
		// A better score of 8 replaces slot 10, giving (20 + 8) / 2 = 14.
		Assert.Equal(14, st.GetAverageScore());
		Assert.Equal(8, st.GetHighScore());
		// Each of the three SetScore calls counts one play.
		Assert.Equal(3, UserPrefs.GetInt("TotalPlay"));
	}
}
