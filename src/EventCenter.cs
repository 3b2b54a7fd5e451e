/*
 * Holds string ID constants in two static classes, Missions and Events, so callers pass these
 * names rather than raw strings; WordManager passes Events.BONUS_OYNANDI to
 * PlayCenter.IncrementEvent each time a bonus round is paid for.
 */
using UnityEngine;

public static class Missions {
	public const string GOLCU = "YOUR_PLAY_GAMES_MISSION_ID_1";
	public const string BANKER = "YOUR_PLAY_GAMES_MISSION_ID_2";
	public const string SANSLI = "YOUR_PLAY_GAMES_MISSION_ID_3";
	public const string KAZANAN = "YOUR_PLAY_GAMES_MISSION_ID_4";
}

public static class Events {
	public const string JETON_TOPLANDI = "YOUR_PLAY_GAMES_EVENT_ID_1"; //coin toplandı
	public const string GOL_ATILDI = "YOUR_PLAY_GAMES_EVENT_ID_2"; //Gol atıldı
	public const string YILDIZ_KAZANDI = "YOUR_PLAY_GAMES_EVENT_ID_3"; //Yıldız Kazanıldı
	public const string BONUS_OYNANDI = "YOUR_PLAY_GAMES_EVENT_ID_4"; //Bonus oyunu
}
