/*
 * Covers sign-in, gifts and wishes, launch requests and the leaderboard through child host
 * processes. Player puts a player name and avatar in the child's environment. Requests writes a
 * JSON list of pending gift requests to a temp file and points GIFT_REQUESTS at it. The game
 * updates that file as requests are handled. Sign-in state is kept in the device's preferences
 * from one run to the next.
 */
using System.IO;
using Xunit;

public class PlayGames
{
	static HostRun Player()
	{
		var h = new HostRun();
		h.env["PLAYER_NAME"] = "Ayse";
		h.env["PLAYER_AVATAR"] = "http://api.example/files/photo.png";
		return h;
	}

	static string Requests(HostRun h, string json)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, json);
		// The file path is returned so the test can read the file again after the run.
		return h.env["GIFT_REQUESTS"] = file;
	}

	[Fact]
	public void SignInAndOutOnTheProfile()
	{
		HostRun h = Player();
		using (h.Server())
		{
			// A new device starts signed out; the login button signs in and shows the photo and
			// name.
			string o = h.Run("wait 2", "show Header/Profile", "call MenuManager BtnGoogleLogin", "wait 1", "show Header/Profile");
			Assert.Contains("Label label=\"Sign in\"\n  Logout [off]", HostRun.Shown(o, "Header/Profile"));
			Assert.Contains("Photo texture=photo.png\n  Label label=\"Ayse\"\n  Logout\n", HostRun.Shown(o, "Header/Profile", 1));
			// On the next start the device is still signed in; the same button now signs out and
			// the photo falls back to the default avatar.
			o = h.Run("wait 2", "show Header/Profile", "call MenuManager BtnGoogleLogin", "show Header/Profile");
			Assert.Contains("Label label=\"Ayse\"", HostRun.Shown(o, "Header/Profile"));
			Assert.Contains("Photo texture=avatar\n  Label label=\"Sign in\"\n  Logout [off]", HostRun.Shown(o, "Header/Profile", 1));
			// A third start stays signed out.
			o = h.Run("wait 2", "show Header/Profile");
			Assert.Contains("Label label=\"Sign in\"", HostRun.Shown(o, "Header/Profile"));
		}
	}

	[Fact]
	public void GiftsAndWishesAfterSigningInFromTheGiftButton()
	{
		HostRun h = Player();
		// Three gifts and two wishes; the second wish has Type 1 instead of WISH and still lands
		// in the wish list.
		string file = Requests(h, "[{ID:'g1',PayLoad:'Ball5',SenderName:'Ali',Type:'GIFT'},{ID:'g2',PayLoad:'Ball1',SenderName:'Can',Type:'GIFT'},"
			+ "{ID:'g3',PayLoad:'Ball7',SenderName:'Ece',Type:'GIFT'},{ID:'w1',PayLoad:'Ball1',SenderName:'Efe',Type:'WISH'},{ID:'w2',PayLoad:'Ball9',SenderName:'Filiz',Type:1}]");
		const string g = "GiftPopup/Popup/GiftList/", w = "GiftPopup/Popup/WishList/";
		// The first Show only signs in, so the popup stays off; the second Show opens it with the
		// wish tab selected.
		string o = h.Run("wait 2", "call GiftManager Show", "show GiftPopup/Popup", "call GiftManager Show", "wait 1", "show GiftPopup/Popup",
			"call GiftManager AcceptGift " + g + "g1", "pref Ball5", "call PrizeBox Close", "wait 1",
			"call GiftManager AcceptGift " + g + "g2", "show MessageBox/Popup/Text", "call MessageBox BtnOk",
			"call GiftManager RejectGift " + g + "g3",
			"call GiftManager AcceptWish " + w + "w1", "show MessageBox/Popup/Text", "call MessageBox BtnOk", "wait 0.5",
			"call GiftManager AcceptWish " + w + "w2", "show MessageBox/Popup/Text", "call MessageBox BtnOk", "wait 1", "show BallButtons/Name");
		Assert.Contains("Popup [off]", HostRun.Shown(o, "GiftPopup/Popup"));
		string list = HostRun.Shown(o, "GiftPopup/Popup", 1);
		Assert.Contains("TabWish toggle=True", list);
		Assert.Contains("g1\n      name label=\"Ball 5\"\n      icon sprite=Ball5\n      label label=\"Ali sent you this ball.\"", list);
		Assert.Contains("w2\n      name label=\"Ball 9\"\n      icon sprite=Ball9\n      label label=\"Filiz wants this ball from you.\"", list);
		Assert.Contains("[gift] accepted g1\n", o);
		Assert.Contains("Ball5 = 1", o);
		// Accepting a gift for a ball already owned is logged as a rejection and explained in a
		// message.
		Assert.Contains("[gift] rejected g2\n", o);
		Assert.Contains("You already have this ball.", HostRun.Shown(o, "MessageBox/Popup/Text"));
		Assert.Contains("[gift] rejected g3\n", o);
		Assert.Contains("[gift] accepted w1\n", o);
		Assert.Contains("You sent your friend the ball they wished for.", HostRun.Shown(o, "MessageBox/Popup/Text", 1));
		// A wish for a ball not owned is refused and stays in the request file, while an accepted
		// request is removed.
		Assert.Contains("You do not have this ball yet.", HostRun.Shown(o, "MessageBox/Popup/Text", 2));
		Assert.Contains("label=\"Ball 9\"", HostRun.Shown(o, "BallButtons/Name"));
		Assert.Contains("\"w2\"", File.ReadAllText(file));
		Assert.DoesNotContain("\"g1\"", File.ReadAllText(file));
	}

	[Fact]
	public void LaunchRequestsAreHandledASecondAfterStartThenAGiftIsSent()
	{
		HostRun h = Player();
		h.Run("wait 1", "call MenuManager BtnGoogleLogin");
		// The login happens in an earlier run, and the requests file is set only for the next run.
		Requests(h, "[{ID:'L1',PayLoad:'Ball3',SenderName:'Ali',Type:'GIFT',launch:true},{ID:'x',PayLoad:'Ball4',SenderName:'Can',Type:'GIFT'}]");
		string o = h.Run("wait 0.5", "pref Ball3", "wait 1", "pref Ball3", "pref Ball4", "call MenuManager GotoBall 3", "call GiftManager SendGift");
		// Ball3 is unset at 0.5 s and set by 1.5 s, so the launch request runs about a second
		// after start; the request without launch leaves Ball4 unset.
		Assert.Contains("Ball3 = \n", o);
		Assert.Contains("[gift] accepted L1\n", o);
		Assert.Contains("Ball3 = 1\n", o);
		Assert.Contains("Ball4 = \n", o);
		// After GotoBall 3, SendGift sends Ball4.
		Assert.Contains("[gift] gift sent: Ball4 (Ball 4)\n", o);
	}

	[Fact]
	public void PanelLeaderboardSignsInThenShowsTheGamesScoreAlsoAfterARestart()
	{
		HostRun h = Player();
		using (h.Server())
		{
			string o = h.Run("wait 2", "call MenuManager BtnPanel", "show PanelGui/Panel", "call MenuManager BtnLeaderBoard", "show PanelGui/Panel",
				"show Header/Profile", "call MenuManager BtnPlay", "wait 3", "collide BallController GoalRight", "wait 1",
				"trigger BallController Out", "wait 6", "call MenuManager BtnLeaderBoard");
			Assert.Contains("Panel alpha=1", HostRun.Shown(o, "PanelGui/Panel"));
			Assert.Contains("Panel alpha=0", HostRun.Shown(o, "PanelGui/Panel", 1));
			Assert.Contains("Label label=\"Ayse\"", HostRun.Shown(o, "Header/Profile"));
			// Splitting on the marker gives two parts, so exactly one leaderboard report is
			// logged, carrying the score 1 from the goal.
			Assert.Equal(2, o.Split("[pgs] leaderboard").Length);
			Assert.Contains("[pgs] leaderboard YOUR_LEADERBOARD_ID: 1\n", o);
			// An extra run gives the server time to store the profile name; a later run reports
			// the same score without playing.
			h.Run("wait 3");
			Assert.Contains("\"name\":\"Ayse\"", File.ReadAllText(Path.Combine(h.state, "state.json")));
			Assert.Contains("[pgs] leaderboard YOUR_LEADERBOARD_ID: 1\n", h.Run("wait 1", "call MenuManager BtnLeaderBoard"));
		}
	}
}
