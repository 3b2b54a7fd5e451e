using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class Multiplayer
{
	/// <summary>
	/// Take(2) stops before the room list is shown, Take(3) before room 0 is joined.
	/// </summary>
	static readonly string[] Enter = { "wait 3", "call MenuManager BtnPlayMulti", "show RoomsGui/RoomList", "call MenuManager BtnRoom RoomsGui/RoomList/0", "show MultiGui/Player2" };

	// A copy of the server's data; `edit` changes its multiplayer file (the server reads it on each request).
	static string Data(Action<JObject> edit = null)
	{
		string dir = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
			File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		if (edit != null)
			Edit(dir, edit);
		return dir;
	}

	static void Edit(string dir, Action<JObject> edit)
	{
		string file = Path.Combine(dir, "multiplayer.json");
		JObject mp = JObject.Parse(File.ReadAllText(file));
		edit(mp);
		File.WriteAllText(file, mp.ToString());
	}

	static void NoRecordedRounds(JObject mp)
	{
		// Keeps only rounds outside room 0, so room 0 has no prerecorded opponents.
		mp["rounds"] = new JArray(mp["rounds"].Where(r => (int)r["room"] != 0));
	}

	[Fact]
	public void MatchWonAgainstRecordedPlayerAndOwnRoundsOfferedToAnother()
	{
		string data = Data();
		var a = new HostRun();
		using (a.Server(data))
		{
			// Room 1 is pressed first to show its star requirement, then the rest of Enter joins
			// room 0, where the ball goes out and the recorded opponent wins.
			string o = a.Run(Enter.Take(3).Concat(new[] { "call MenuManager BtnRoom RoomsGui/RoomList/1", "show RoomsGui/RoomList/1/message" }).Concat(Enter.Skip(3)).Concat(new[] { "wait 2.1", "call MenuManager HideTutorial", "wait 3",
				"trigger Ball Out", "show GameGui/Message", "wait 30", "show MultiGui", "pref PlayerLevel", "pref PlayerCoin" }).ToArray());
			string rooms = HostRun.Shown(o, "RoomsGui/RoomList");
			Assert.Contains("title label=\"Rookie\"", rooms);
			Assert.Contains("prize_coin label=\"1800[FED518]©[-]\"", rooms);
			Assert.Contains("info label=\"Free entry\\nEarn 2x stars\\nWin a ball as a gift\"", rooms);
			Assert.Contains("You need [FFD500]10[-] stars", HostRun.Shown(o, "RoomsGui/RoomList/1/message"));
			Assert.Matches("Name label=\"(Deniz|Lena)\"\n  LevelLabel label=\"\\d+\"\n  Flag sprite=(tr|de)", HostRun.Shown(o, "MultiGui/Player2"));
			Assert.Matches("Winner\\\\n(Deniz|Lena)", HostRun.Shown(o, "GameGui/Message"));
			Assert.Matches("  Player1\n(    .*\n)*?    Winner\n", HostRun.Shown(o, "MultiGui"));
			// Even the lost match raises the level to 2, pays 100 coins and shows 2 stars.
			Assert.Contains("PlayerLevel = 2\n", o);
			Assert.Contains("P1MpStars\n      StarLabel label=\"2\"", HostRun.Shown(o, "MultiGui"));
			Assert.Contains("PlayerCoin = 100\n", o);
			Assert.DoesNotContain("[error]", o);

			// Without the recorded players, the room's only rounds are the one the first device lost and sent.
			Edit(data, NoRecordedRounds);
			var b = new HostRun();
			// The second device shares the server address but keeps its own preferences file, so
			// it starts as a new player.
			b.env["WWW_HOSTS"] = a.env["WWW_HOSTS"];
			// Escape and the message box leave the match early, so the level stays 0; room 0 lists
			// one online player.
			o = b.Run(Enter.Concat(new[] { "wait 2.1", "call MenuManager HideTutorial", "wait 3.5", "show GameGui/Message", "wait 3", "key escape", "call MessageBox BtnOk", "wait 2",
				"pref PlayerLevel", "call MenuManager BtnPlayMulti", "wait 1", "show RoomsGui/RoomList/0" }).ToArray());
			Assert.Contains("online label=\"1\"", HostRun.Shown(o, "RoomsGui/RoomList"));
			Assert.Contains("Name label=\"Player\"", HostRun.Shown(o, "MultiGui/Player2"));
			// The opponent is the round the first device sent, under the name Player.
			Assert.Contains("Winner\\nPlayer", HostRun.Shown(o, "GameGui/Message"));
			Assert.Contains("PlayerLevel = 0\n", o);
			Assert.Contains("message [off]", HostRun.Shown(o, "RoomsGui/RoomList/0"));
		}
	}

	[Fact]
	public void NotFoundServerMessagesAndStoppedServer()
	{
		var h = new HostRun();
		using (h.Server(Data(NoRecordedRounds)))
			Assert.Contains("No opponent was found", h.Run(Enter.Concat(new[] { "show MessageBox/Popup/Text" }).ToArray()));
		string o = h.Run(Enter.Take(2).Concat(new[] { "show MessageBox/Popup/Text", "show HomeGui" }).ToArray());
		Assert.Contains("Connection problem.", o);
		Assert.DoesNotContain("[off]", HostRun.Shown(o, "HomeGui").Split('\n')[0]);
		// Each edit gets a fresh server: minVersion 13 must ask for an update, and closed must
		// report maintenance.
		foreach (var (edit, text) in new (Action<JObject>, string)[] { (mp => mp["minVersion"] = 13, "A new version is available"), (mp => mp["closed"] = true, "under maintenance") })
			using (h.Server(Data(edit)))
				Assert.Contains(text, h.Run(Enter.Take(2).Concat(new[] { "show MessageBox/Popup/Text" }).ToArray()));
	}
}
