/*
 * Starts the app from the splash and checks the home screen and header at zero balances, then
 * opens the exit box with escape and confirms that exiting quits.
 */
using Xunit;

public class Start
{
	[Fact]
	public void SplashLoadsTheHomeScreen()
	{
		var h = new HostRun();
		string o = h.Run("wait 1", "show HomeGui", "show Header", "key escape", "show ExitBox", "call ExitBox BtnExit", "show HomeGui");
		Assert.Contains("BestScore label=\"0\"\n  DailyScore label=\"0\"\n", HostRun.Shown(o, "HomeGui"));
		string header = HostRun.Shown(o, "Header");
		Assert.Contains("Coins label=\"0[FED518]©[-]\"", header);
		Assert.Contains("Tickets label=\"0[5bac2f]®[-]\"", header);
		Assert.Contains("Label label=\"Sign in\"", header);
		Assert.StartsWith("ExitBox alpha=1 anim=PopupOpen\n  Popup\n", HostRun.Shown(o, "ExitBox"));
		Assert.EndsWith("[quit]\n", o);
	}
}
