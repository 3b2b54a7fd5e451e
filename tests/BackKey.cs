/*
 * Runs scripted command lists through HostRun and checks the printed output, mostly the first line
 * that each `show` prints for an object path. Top counts prints of the same path in order, so
 * where each `show` sits in a script decides which nth print an assertion reads, and adding or
 * removing one shifts the later indexes. Only the first test runs with a server.
 */
using Xunit;

public class BackKey
{
	/// <summary>The first line of the nth `show path`: the object itself.</summary>
	static string Top(string o, string path, int nth = 0)
	{
		return HostRun.Shown(o, path, nth).Split('\n')[0];
	}

	[Fact]
	public void BackClosesWhatIsOnTopThenGoesByPage()
	{
		var h = new HostRun();
		string o;
		// Run is called inside the using block, so the server stays up for the whole script and is
		// disposed as soon as Run returns.
		using (h.Server())
			o = h.Run("wait 2", "show NetworkPopup", "key escape", "show NetworkPopup",
				"key escape", "call MenuManager BtnStats", "call MenuManager BtnSettings",
				"key escape", "show SettingsPopup", "show StatsPopup",
				"key escape", "show StatsPopup", "show ExitBox",
				"key escape", "show ExitBox",
				"call MenuManager BtnPlay", "wait 1", "key escape", "show PauseGui",
				"key escape", "show PauseGui", "show GameGui",
				"call ContinueBox Show", "key escape", "wait 2", "show ContinuePopup",
				"key escape", "call MenuManager BtnBalls", "key escape", "show BallButtons",
				"call MenuManager BtnPlayMulti", "wait 1", "call MenuManager BtnRoom RoomsGui/RoomList/0", "wait 0.5",
				"key escape", "show RoomsGui", "show MultiGui",
				"key escape", "show HomeGui",
				"call MenuManager BtnMoreGames",
				"key escape", "show ExitBox", "call ExitBox BtnExit");
		// Print 0 is taken before the first escape and print 1 after it, so this pair shows one
		// escape closing the network popup.
		Assert.Equal("NetworkPopup alpha=1 anim=PopupOpen", Top(o, "NetworkPopup"));
		Assert.Equal("NetworkPopup alpha=0 anim=PopupClose", Top(o, "NetworkPopup", 1));
		Assert.Equal("SettingsPopup alpha=0 anim=PopupClose", Top(o, "SettingsPopup"));
		Assert.Equal("StatsPopup alpha=1 anim=PopupOpen", Top(o, "StatsPopup"));
		Assert.Equal("StatsPopup alpha=0 anim=PopupClose", Top(o, "StatsPopup", 1));
		Assert.Equal("ExitBox alpha=1 anim=PopupOpen", Top(o, "ExitBox"));
		Assert.Equal("ExitBox alpha=0 anim=PopupClose", Top(o, "ExitBox", 1));
		Assert.Equal("PauseGui", Top(o, "PauseGui"));
		Assert.Equal("PauseGui [off]", Top(o, "PauseGui", 1));
		Assert.Equal("GameGui", Top(o, "GameGui"));
		Assert.Equal("ContinuePopup alpha=0 anim=PopupClose", Top(o, "ContinuePopup"));
		Assert.Contains("[analytics] event Oyun / Bitti / 0", o);
		Assert.Equal("BallButtons [off]", Top(o, "BallButtons"));
		Assert.Equal("RoomsGui", Top(o, "RoomsGui"));
		Assert.Equal("MultiGui [off]", Top(o, "MultiGui"));
		Assert.Equal("HomeGui", Top(o, "HomeGui"));
		Assert.Contains("[url] market://search?q=pub:Garnodor", o);
		Assert.Equal("ExitBox alpha=1 anim=PopupOpen", Top(o, "ExitBox", 2));
		// Quit prints "[quit]", so the output has to end with that line after the exit box's exit
		// button.
		Assert.EndsWith("[quit]\n", o);
	}

	[Fact]
	public void OkOnlyMessageWaitsItsTurnAndWaitingBoxIgnoresBack()
	{
		string o = new HostRun().Run("wait 2", "call MenuManager BtnBalls", "call MenuManager BtnNext",
			"call MenuManager BtnBallCoin", "call MessageBox Show ProcessFailed OnlyOk Warning",
			"show MessageBox/Popup/Text", "call MessageBox BtnCancel", "wait 0.5", "show MessageBox/Popup/Text",
			"show StorePopup", "key escape", "show MessageBox",
			"call MenuManager BtnBallCoin", "call MessageBox BtnOk", "wait 0.5", "show StorePopup",
			"call StoreManager BtnPlusOne", "key escape", "wait 1", "show MessageBox");
		// Print 0 is the coins question from BtnBallCoin, even though the OK-only message was
		// called after it; print 1, taken after BtnCancel, is that queued message.
		Assert.Equal("Text label=\"You do not have enough coins. Get more?\"", Top(o, "MessageBox/Popup/Text"));
		Assert.Equal("Text label=\"The process failed. Please try again.\"", Top(o, "MessageBox/Popup/Text", 1));
		Assert.Equal("StorePopup alpha=0", Top(o, "StorePopup"));
		Assert.Equal("MessageBox alpha=0 anim=PopupClose", Top(o, "MessageBox"));
		Assert.Equal("StorePopup alpha=1 anim=PopupOpen", Top(o, "StorePopup", 1));
		// The whole print is kept, not just its first line, so the wait box's indented child lines
		// can be checked after escape and a one second wait.
		string wait = HostRun.Shown(o, "MessageBox", 1);
		Assert.StartsWith("MessageBox alpha=1 anim=PopupOpen", wait);
		Assert.Contains("Text label=\"Please wait...\"\n    Waiting\n", wait);
	}

	[Fact]
	public void SceneTransitionDarkensLoadsAndContinues()
	{
		string o = new HostRun().Run("wait 2", "call SceneTransition GoToGame", "wait 0.1", "show SceneTransition/BlackScreen",
			"wait 1", "show SceneTransition/BlackScreen", "call SceneTransition GoToMenu", "wait 1",
			"call MenuManager BtnPlay", "wait 1", "key escape", "show PauseGui");
		// Takes the text after "alpha=" from the print made 0.1 s into the transition; for
		// example, "BlackScreen alpha=0.4" gives 0.4, which must lie inside the range.
		float alpha = float.Parse(Top(o, "SceneTransition/BlackScreen").Split("alpha=")[1], System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(alpha, 0.1f, 0.9f);
		Assert.Equal("BlackScreen [off] alpha=1", Top(o, "SceneTransition/BlackScreen", 1));
		// Split gives one more piece than there are matches, so a text holding the event three
		// times splits into four pieces and the count is 3.
		Assert.Equal(3, o.Split("[analytics] screen Ana Sayfa").Length - 1);
		Assert.Equal("PauseGui", Top(o, "PauseGui"));
	}
}
