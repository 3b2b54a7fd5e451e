/*
 * Checks the settings popup on one device over several host runs: language choice, the sound and
 * music toggles, and reminder notifications, each stored and restored on the next start. Open, P
 * and Pop hold the shared open command and popup path, and Count tallies how often a substring
 * occurs.
 */
using Xunit;

public class Settings
{
	const string Open = "call MenuManager BtnSettings", P = "SettingsPopup/Popup", Pop = "show " + P;

	/// <summary>
	/// Splitting on the substring gives one more part than there are matches; e.g. Count("a#b#",
	/// "#") gives 3 parts and returns 2.
	/// </summary>
	static int Count(string o, string s) { return o.Split(s).Length - 1; }

	[Fact]
	public void TurkishIsShownStoredAndKept()
	{
		var h = new HostRun();
		// Choosing Turkish relabels the sign-in text, stores the language and schedules the daily
		// reminder in Turkish, 86400 s ahead.
		string o = h.Run("wait 2", Open, "wait 1", "call SettingManager BtnLanguageSelect", "call SettingsPopup/Popup/LangList/Turkish Set true",
			Pop, "show Header/Profile/Label", "pref Language");
		string pop = HostRun.Shown(o, P);
		Assert.Contains("LangLabel label=\"Turkish\"", pop);
		Assert.Contains("English toggle=False", pop);
		Assert.Contains("Turkish toggle=True", pop);
		Assert.Contains("LangList [off]", pop);
		Assert.Contains("label=\"Giriş yap\"", HostRun.Shown(o, "Header/Profile/Label"));
		Assert.Contains("Language = Turkish", o);
		Assert.Contains("[notification] #1 in 86400 s: Topun seni bekliyor", o);

		// The next start keeps Turkish, the stats popup shows its day label in Turkish, and the
		// English reminder never appears.
		o = h.Run("wait 2", Open, "wait 1", Pop, "show Header/Profile/Label", "call MenuManager BtnStats", "show StatsPopup/Popup/LastDay");
		Assert.Contains("LangLabel label=\"Turkish\"", HostRun.Shown(o, P));
		Assert.Contains("Turkish toggle=True", HostRun.Shown(o, P));
		Assert.Contains("label=\"Giriş yap\"", HostRun.Shown(o, "Header/Profile/Label"));
		Assert.Contains("label=\"Gün -10\"", o);
		Assert.DoesNotContain("Your ball is waiting", o);
	}

	[Fact]
	public void ANewDeviceStartsInEnglish()
	{
		string o = new HostRun().Run("wait 2", Open, "wait 1", Pop, "pref Language");
		Assert.Contains("English toggle=True", HostRun.Shown(o, P));
		Assert.Contains("LangList [off]", HostRun.Shown(o, P));
		Assert.Contains("Language = English", o);
		Assert.Contains("[notification] #1 in 86400 s: Your ball is waiting for you", o);
	}

	[Fact]
	public void SoundsOffTurnsMusicOffAndMusicOnTurnsSoundsOn()
	{
		var h = new HostRun();
		// Turning sounds off turns music off too and stops it.
		string o = h.Run("wait 2", "show SoundManager/Music", Open, "wait 1", "call SettingsPopup/Popup/Sounds Set false", Pop, "show SoundManager/Music");
		Assert.Contains("Music playing", HostRun.Shown(o, "SoundManager/Music"));
		Assert.Contains("Sounds toggle=False", HostRun.Shown(o, P));
		Assert.Contains("Music toggle=False", HostRun.Shown(o, P));
		Assert.DoesNotContain("playing", HostRun.Shown(o, "SoundManager/Music", 1));

		// Opening and closing the language list leaves the toggles as stored, with nothing
		// playing; turning music on then turns sounds back on and restarts music.
		o = h.Run("wait 2", Open, "wait 1", "call SettingManager BtnLanguageSelect", "call SettingManager Close", Open, "wait 1",
			Pop, "show AudioPool", "show SoundManager", "call SettingsPopup/Popup/Music Set true", Pop, "show SoundManager/Music");
		Assert.Contains("Sounds toggle=False", HostRun.Shown(o, P));
		Assert.Contains("Music toggle=False", HostRun.Shown(o, P));
		Assert.DoesNotContain("playing", HostRun.Shown(o, "AudioPool") + HostRun.Shown(o, "SoundManager"));
		Assert.Contains("Sounds toggle=True", HostRun.Shown(o, P, 1));
		Assert.Contains("Music toggle=True", HostRun.Shown(o, P, 1));
		Assert.Contains("Music playing", HostRun.Shown(o, "SoundManager/Music"));

		// Turning music off alone leaves sounds on.
		o = h.Run("wait 2", "call SettingsPopup/Popup/Music Set false", Open, "wait 1", Pop, "show SoundManager/Music");
		Assert.Contains("Sounds toggle=True", HostRun.Shown(o, P));
		Assert.Contains("Music toggle=False", HostRun.Shown(o, P));
		Assert.DoesNotContain("playing", HostRun.Shown(o, "SoundManager/Music"));
	}

	[Fact]
	public void RemindersOffCancelOnScheduleAndAreKept()
	{
		var h = new HostRun();
		string o = h.Run("wait 2", Open, "wait 1", "call SettingsPopup/Popup/Notifications Set false");
		// Turning reminders off cancels all notifications, and nothing is scheduled after that.
		Assert.EndsWith("> call SettingsPopup/Popup/Notifications Set false\n[notification] all cancelled\n", o);

		// The popup is shown before the toggles change, so it still reads off; Turkish is chosen
		// while reminders are off, and turning them on cancels and then schedules a single Turkish
		// reminder.
		o = h.Run("wait 2", Open, "wait 1", Pop, "call SettingManager BtnLanguageSelect", "wait 0.1", "call SettingsPopup/Popup/LangList/Turkish Set true",
			"call SettingsPopup/Popup/Notifications Set true");
		Assert.Contains("Notifications toggle=False", HostRun.Shown(o, P));
		Assert.Equal(1, Count(o, "[notification] #1"));
		Assert.EndsWith("[notification] all cancelled\n[notification] #1 in 86400 s: Topun seni bekliyor | Geri dön ve en iyi skorunu geç!\n", o);

		// On the next start the toggle is restored as on and the reminder is scheduled again.
		o = h.Run("wait 2", Open, "wait 1", Pop);
		Assert.Contains("Notifications toggle=True", HostRun.Shown(o, P));
		Assert.Contains("[notification] #1 in 86400 s: Topun", o);
	}
}
