/*
 * Holds global game state: plain static fields keep the mode and run flags in memory, while the
 * coin, ticket and level properties and the per-ball stats read and write UserPrefs on every
 * access, so this class caches none of them.
 */
using UnityEngine;

public static class MainManager
{
	public static GameModes gameMode = GameModes.Single;
	public static bool gameEnded = true;
	public static bool gamePaused;
	public static bool roundEnded;
	public static bool rejectedSignIn;
	public static int rateShow;
	public static int launchCount;
	public static int tmpCoin;
	public static int tmpTicket;
	public static string playerName = "Player";
	public static string deviceId { get { return SystemInfo.deviceUniqueIdentifier; } }
	public static string pushToken = string.Empty;
	public static string referrer = string.Empty;
	
	public static int playerCoin {
		get { return UserPrefs.GetInt("PlayerCoin", 0); }
		set { UserPrefs.SetInt("PlayerCoin", value); }
	}
	
	public static int playerTicket {
		get { return UserPrefs.GetInt("PlayerTicket", 0); }
		set { UserPrefs.SetInt("PlayerTicket", value); }
	}
	
	public static int playerLevel {
		get { return UserPrefs.GetInt("PlayerLevel", 0); }
		// Negative levels are stored as 0; for example, setting -3 stores 0.
		set { UserPrefs.SetInt("PlayerLevel", System.Math.Max(0, value)); }
	}
	
	public static void AddBallStats(int ball, int score)
	{
		// With 4 plays and 10 goals stored, AddBallStats(b, 3) stores 5 plays and 13 goals.
		UserPrefs.SetInt("BallPlay_" + ball, GetBallTotalPlay(ball) + 1);
		UserPrefs.SetInt("BallGoal_" + ball, GetBallTotalGoal(ball) + score);
	}
	
	public static int GetBallTotalPlay(int ball)
	{
		return UserPrefs.GetInt("BallPlay_" + ball, 0);
	}
	
	public static int GetBallTotalGoal(int ball)
	{
		return UserPrefs.GetInt("BallGoal_" + ball, 0);
	}
	
	public static void SetupAllNotifications()
	{
		CancelAllNotifications();
		GarnodorTools.Notifications.Schedule(1, Localization.Get("ReminderTitle"), Localization.Get("ReminderText"), 86400);
	}
	
	public static void CancelAllNotifications()
	{
		GarnodorTools.Notifications.CancelAll();
	}
}
