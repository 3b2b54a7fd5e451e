/*
 * Checks the online settings sync through child host processes: the first sync assigns a user id
 * that is kept in the stored Settings, the network banner shows only on the first start, and a new
 * device gets the next id. UserId pulls the digits after user_id from a printed Settings
 * preference and returns an empty string if none are found.
 */
using System.Text.RegularExpressions;
using Xunit;

public class OnlineSync
{
	static string UserId(string o) { return Regex.Match(o, "Settings = \\{\"user_id\":(\\d+)").Groups[1].Value; }

	[Fact]
	public void SettingsSyncGivesAKeptUserIdAndShowsTheBannerOnce()
	{
		var h = new HostRun();
		using (h.Server())
		{
			string o = h.Run("wait 2", "show NetworkPopup", "show Billboard1", "pref Settings", "call NetworkManager BtnBanner", "show Footer/FreeOffers/Balloon");
			Assert.StartsWith("NetworkPopup alpha=1 anim=PopupOpen\n  Popup\n    Banner texture=banner.png\n", HostRun.Shown(o, "NetworkPopup"));
			Assert.Contains("Billboard1 texture=billboard.png", o);
			Assert.Contains("[url] market://details?id=com.example.network", o);
			Assert.Contains("Label label=\"250[FED518]©[-]\"", HostRun.Shown(o, "Footer/FreeOffers/Balloon"));
			string id = UserId(o);
			Assert.NotEqual("", id);
			o = h.Run("wait 2", "call OnlineSettings UpdateSettings", "wait 1", "show NetworkPopup", "show GameGui/Player1/Info/Flag", "pref Settings");
			Assert.Equal(id, UserId(o));
			Assert.StartsWith("NetworkPopup alpha=0\n", HostRun.Shown(o, "NetworkPopup"));
			Assert.Contains("Flag sprite=tr", o);
			var other = new HostRun();
			other.env["WWW_HOSTS"] = h.env["WWW_HOSTS"];
			// The server hands out ids in sequence, so a second device gets the first id plus one.
			Assert.Equal((int.Parse(id) + 1).ToString(), UserId(other.Run("wait 1", "pref Settings")));
		}
	}

	[Fact]
	public void WithoutTheServerTheGameStartsOnStoredOrDefaultSettings()
	{
		var h = new HostRun();
		// One run with the server stores settings on this device, so the next run without it still
		// shows the balloon offer.
		using (h.Server()) h.Run("wait 1");
		string o = h.Run("wait 2", "show Footer/FreeOffers/Balloon");
		Assert.Contains("[log] OnlineSettings : ", o);
		Assert.Contains("Label label=\"250[FED518]©[-]\"", o);
		o = new HostRun().Run("wait 2", "show Footer/FreeOffers/Balloon", "show HomeGui");
		// A device with nothing stored and no server logs the failed lookup and hides the balloon,
		// without errors.
		Assert.Contains("[log] OnlineSettings : Couldn't resolve host name sync.example", o);
		Assert.StartsWith("Balloon [off]\n", HostRun.Shown(o, "Footer/FreeOffers/Balloon"));
		Assert.DoesNotContain("[error]", o);
	}
}
