/*
 * Runs the store through HostRun scripts and direct engine calls: coin packs and a refused
 * purchase, the rate-us reward, buying a ball with coins, and the order and emptying of the
 * free-offer list. Some tests run twice on one HostRun to check that prefs written in the first
 * run carry into the second.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class Store
{
	const string Start = "wait 2";

	[Fact]
	public void StoreShowsPacksAndRefusesUnpaidPurchase()
	{
		var h = new HostRun();
		string o = h.Run(Start, "call MenuManager BtnStore", "show StorePopup/Popup/CoinList",
			"call StoreManager BtnPurchase StorePopup/Popup/CoinList/coin2/coin2.bouncesoccer", "wait 1",
			"show MessageBox/Popup/Text", "show Header/Coins");
		string coins = HostRun.Shown(o, "StorePopup/Popup/CoinList");
		Assert.Contains("value label=\"1,000[FED518]©[-]\"", coins);
		Assert.Contains("value label=\"20,000[FED518]©[-]\"", coins);
		// Splitting on the label gives one part more than the matches, so 3 packs show Buy.
		Assert.Equal(3, coins.Split("price label=\"Buy\"").Length - 1);
		Assert.Contains("The process failed", HostRun.Shown(o, "MessageBox/Popup/Text"));
		Assert.Contains("Coins label=\"0[FED518]", HostRun.Shown(o, "Header/Coins"));
	}

	[Fact]
	public void RateUsPaysOnceOnReturnPastThreeSeconds()
	{
		var h = new HostRun();
		using (h.Server())
		{
			string rate = "call StoreManager BtnRate";
			// The first return after 1 second fails and the second after 4 seconds pays 250. A
			// third rate attempt after payment shows no message and pays nothing more.
			string o = h.Run(Start, "call MenuManager BtnStore", "call StoreManager ShowFreeOffers", "show StorePopup/Popup/FreeList/RateUs",
				rate, "wait 1", "pause", "resume", "show MessageBox/Popup/Text", "call MessageBox BtnOk",
				rate, "wait 4", "pause", "resume", "show MessageBox/Popup/Text", "call MessageBox BtnOk",
				rate, "wait 4", "pause", "resume", "show MessageBox", "show Header/Coins", "show StorePopup/Popup/FreeList/RateUs");
			Assert.StartsWith("RateUs\n  coins label=\"250", HostRun.Shown(o, "StorePopup/Popup/FreeList/RateUs"));
			Assert.Contains("[url] market://details?id=", o);
			Assert.Contains("The process failed", HostRun.Shown(o, "MessageBox/Popup/Text"));
			Assert.Contains("You earned 250", HostRun.Shown(o, "MessageBox/Popup/Text", 1));
			Assert.StartsWith("MessageBox alpha=0", HostRun.Shown(o, "MessageBox"));
			Assert.Contains("Coins label=\"250[FED518]", HostRun.Shown(o, "Header/Coins"));
			Assert.StartsWith("RateUs [off]", HostRun.Shown(o, "StorePopup/Popup/FreeList/RateUs", 1));
			// A second run on the same host still hides RateUs, so the collected reward persists.
			o = h.Run(Start, "call StoreManager ShowFreeOffers", "show StorePopup/Popup/FreeList/RateUs");
			Assert.StartsWith("RateUs [off]", HostRun.Shown(o, "StorePopup/Popup/FreeList/RateUs"));
		}
	}

	[Fact]
	public void BallBoughtWithCoinsOrRefusedWithTooFew()
	{
		var h = new HostRun();
		h.Prefs();
		// Starts with 600 coins and two balls unlocked. Buying the next ball leaves 100, so it
		// costs 500, and the following ball is refused with only 100.
		UserPrefs.SetInt("PlayerCoin", 600);
		UserPrefs.SetInt("UnlockedBall", 2);
		// BtnOk on the refusal opens the store at the coin list.
		string o = h.Run(Start, "call MenuManager BtnGoogleLogin", "call MenuManager BtnBalls", "call MenuManager BtnNext",
			"call MenuManager BtnBallCoin", "show Header/Coins", "show BallButtons/BtnSelect", "call MenuManager BtnAchievements",
			"call MenuManager BtnNext", "call MenuManager BtnBallCoin", "show MessageBox/Popup/Text", "call MessageBox BtnOk", "wait 1",
			"show StorePopup/Popup/CoinList", "show Header/Coins");
		Assert.Contains("Coins label=\"100[FED518]", HostRun.Shown(o, "Header/Coins"));
		Assert.Equal("BtnSelect\n", HostRun.Shown(o, "BallButtons/BtnSelect"));
		Assert.Contains("[pgs] achievements unlocked: " + Achievements.KOLLEKSIYONCU_BRONZ + ";", o);
		Assert.Contains("not have enough coins", HostRun.Shown(o, "MessageBox/Popup/Text"));
		Assert.Equal("CoinList\n", HostRun.Shown(o, "StorePopup/Popup/CoinList").Split("  ")[0]);
		Assert.Contains("Coins label=\"100[FED518]", HostRun.Shown(o, "Header/Coins", 1));
		// The second run reads back the bought Ball2 as 1, while the refused Ball3 was never
		// written.
		o = h.Run(Start, "pref Ball2", "pref Ball3");
		Assert.Contains("Ball2 = 1\n", o);
		Assert.Contains("Ball3 = \n", o);
	}

	[Fact]
	public void FreeListRunsInOrderAndEmptiesWhenAllCollected()
	{
		var h = new HostRun();
		using (h.Server())
		{
			h.Prefs();
			// This test boots the Menu scene by hand instead of through Run, so it copies the
			// server's hosts into the environment and clears installed apps itself.
			Environment.SetEnvironmentVariable("WWW_HOSTS", h.env["WWW_HOSTS"]);
			Environment.SetEnvironmentVariable("INSTALLED_APPS", null);
			MainManager.rateShow = 0;
			Engine.RegisterScene("Menu", Scenes.Menu);
			Engine.LoadLevel("Menu");
			Engine.Run(2);
			Transform list = StoreManager.ins.freeList.transform;
			Func<string, float> x = n => list.FindChild(n).localPosition.x;
			string[] order = { "RateUs", "offerPuzzle", "WatchVideo", "GoogleLogin", "InviteFriends", "GooglePlusOne" };
			// Offers are laid out left to right, 285 units apart, in this order.
			for (int i = 0; i < order.Length; i++) Assert.Equal(285f * i, x(order[i]));
			Assert.Equal("offerPuzzle", MenuManager.ins.boxGameId.name);

			// Every free pack and the first game offer are marked collected and a video is marked
			// as watched just now, so nothing is left to show.
			foreach (FreePackData p in OnlineSettings.ins.settings.freePacks) p.collected = true;
			OnlineSettings.ins.settings.gameOffers[0].collected = true;
			int now = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
			UserPrefs.SetInt("VideoWatchedTime", now);
			StoreManager.ins.SetFreeAndGameOffers();
			Assert.Equal("No free offers left for now.", StoreManager.ins.emptyLabel.text);
			// With no game offer left, boxGameId's name reads Id and More Games shows in the
			// footer.
			Assert.Equal("Id", MenuManager.ins.boxGameId.name);
			Assert.True(MenuManager.ins.footerFreeOffers.transform.FindChild("BtnMoreGames").gameObject.activeSelf);

			// A video watched 121 seconds earlier makes WatchVideo available again, first in the
			// list at x 0.
			UserPrefs.SetInt("VideoWatchedTime", now - 121);
			StoreManager.ins.SetFreeAndGameOffers();
			Assert.Equal("", StoreManager.ins.emptyLabel.text);
			Assert.True(list.FindChild("WatchVideo").gameObject.activeSelf);
			Assert.Equal(0f, x("WatchVideo"));
			// Resets the engine and the hosts variable so later tests do not inherit this scene or
			// its hosts.
			Engine.Reset();
			Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		}
	}
}
