/*
 * Drives the prize wheel, the find-and-win board and the word game, either in-process through the
 * Engine scene loop or in a child host process fed typed commands. Each test checks ticket
 * spending, prize payouts and stored preferences. WithTickets points PlayerPrefs at a fresh
 * preferences file and sets the ticket count. Menu also loads the menu scene so that each
 * manager's ins instance exists. After a host run, Prefs is called again so the in-process statics
 * are read back from what the child stored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusGames
{
	/// <summary>
	/// Prefs resets the engine before the ticket count is written, so the count lands on the fresh
	/// state rather than being wiped.
	/// </summary>
	static HostRun WithTickets(int n)
	{
		var h = new HostRun();
		h.Prefs();
		MainManager.playerTicket = n;
		return h;
	}

	/// <summary>
	/// In-process only: registers and loads the menu scene, then runs two seconds so its managers
	/// are ready before tests use them.
	/// </summary>
	static void Menu(int tickets)
	{
		WithTickets(tickets);
		Engine.RegisterScene("Menu", Scenes.Menu);
		Engine.LoadLevel("Menu");
		Engine.Run(2);
	}

	[Fact]
	public void WheelTakesATicketAndPaysThePrize()
	{
		HostRun h = WithTickets(1);
		// Close is called right after the spin, and the 10.5-second wait lets the spin end; the
		// wheel popup must still be open afterwards.
		string o = h.Run("wait 2", "call MenuManager BtnPrizeWheel", "wait 1", "call WheelManager BtnRotate",
			"call WheelManager Close", "wait 10.5", "show WheelPopup", "show PrizePopup/Popup/Msg");
		Assert.StartsWith("WheelPopup alpha=1 anim=PopupOpen", HostRun.Shown(o, "WheelPopup"));
		string msg = HostRun.Shown(o, "PrizePopup/Popup/Msg");
		h.Prefs();
		// The amount is the text between the first double quote and the first '['; e.g.
		// label="500[x]©[-]" splits to 500[x]©[-], then to 500. An [off] message counts as no win.
		int won = msg.Contains("[off]") ? 0 : int.Parse(msg.Split('"')[1].Split('[')[0]);
		// © marks a coin prize and ® a ticket prize; the one starting ticket went on the spin, so
		// tickets equal the win only for a ticket prize.
		Assert.Equal(msg.Contains("©") ? won : 0, MainManager.playerCoin);
		Assert.Equal(msg.Contains("®") ? won : 0, MainManager.playerTicket);
		// Ball6 is stored true exactly when nothing was won.
		Assert.Equal(won == 0, UserPrefs.GetBool("Ball6"));
	}

	[Fact]
	public void FindAndWinPaysThePrizeShownThreeTimesAndDealsANewBoard()
	{
		// One ticket: the first pick spends it, and the per-pick check of zero shows later picks
		// cost nothing more.
		Menu(1);
		FindManager f = FindManager.ins;
		f.Show();
		var seen = new Dictionary<string, int>();
		string last = null;
		// Cards are turned in order until the prize box opens; it must open exactly when some
		// shown value reaches its third appearance, never earlier.
		for (int i = 0; !PrizeBox.ins.popupState; i++)
		{
			f.BtnPrize(f.prizeObjs[i]);
			Assert.Equal(0, MainManager.playerTicket);
			// The first wait lets the card turn before its label is read; the second lets the
			// prize box react.
			Engine.Run(1.1f);
			last = GetChild.Label(f.prizeObjs[i], "Prize", "value").text;
			seen[last] = seen.GetValueOrDefault(last) + 1;
			Engine.Run(1);
			Assert.Equal(seen[last] == 3, PrizeBox.ins.popupState);
		}
		// A label without '[' carries no currency and pays nothing; e.g. "200[x]®[-]" pays 200
		// tickets.
		int won = last.Contains("[") ? int.Parse(last.Split('[')[0]) : 0;
		Assert.Equal(last.Contains("©") ? won : 0, MainManager.playerCoin);
		Assert.Equal(last.Contains("®") ? won : 0, MainManager.playerTicket);
		// After the payout every prize face is hidden, ready for a new deal.
		Assert.All(f.prizeObjs, p => Assert.False(GetChild.Object(p, "Prize").activeSelf));
		// Switching to the word game must open its popup and close this one.
		f.BtnBonusWord();
		Engine.Run(0.5f);
		Assert.True(WordManager.ins.popupState && !f.popupState);
	}

	[Fact]
	public void WordGameFindsLettersUntilTheWordPaysThenAsksForTickets()
	{
		HostRun h = WithTickets(20);
		// Two letters of the stored word are already marked found, so only the rest must be
		// turned.
		UserPrefs.SetString("TargetWord", "BALL");
		UserPrefs.SetBool("BALL_B", true);
		UserPrefs.SetBool("BALL_A", true);
		var cmds = new List<string> { "wait 2", "call BonusGamesManager Show", "wait 1", "call BonusGamesManager BtnBonusWord", "wait 1", "show WordPopup/Popup/PrizeLabel" };
		// Twenty presses cycle through six cards with five seconds each for the letter to land,
		// more than enough to finish the word and use up the tickets.
		for (int i = 0; i < 20; i++) cmds.AddRange(new[] { "call WordManager BtnCard WordPopup/Popup/card" + i % 6, "wait 5" });
		// Index 8 falls right after the first press and its wait, so this captures the count after
		// one ticket is spent, 19.
		cmds.Insert(8, "show WordPopup/Popup/Tickets");
		// One more press with no tickets left brings a message box; confirming it opens the store,
		// whose ticket list must be visible.
		cmds.AddRange(new[] { "call WordManager BtnCard WordPopup/Popup/card0", "wait 0.5", "show MessageBox/Popup/Text", "call MessageBox Ok", "wait 1", "show StorePopup/Popup/TicketList" });
		string o = h.Run(cmds.ToArray());
		Assert.Contains("\"20,000", HostRun.Shown(o, "WordPopup/Popup/PrizeLabel"));
		Assert.Contains("Tickets label=\"[5bac2f]®[-]19\"", HostRun.Shown(o, "WordPopup/Popup/Tickets"));
		Assert.Contains("[analytics] event Ödül Çarkı / Coin / 20000", o);
		Assert.Contains("no tickets left", HostRun.Shown(o, "MessageBox/Popup/Text"));
		Assert.DoesNotContain("[off]", HostRun.Shown(o, "StorePopup/Popup/TicketList").Split('\n')[0]);
		h.Prefs();
		Assert.Equal(0, MainManager.playerTicket);
		// Coins arrive only in multiples of 5000 and include at least the 20000 word prize.
		Assert.Equal(0, MainManager.playerCoin % 5000);
		Assert.True(MainManager.playerCoin >= 20000);
	}

	[Fact]
	public void WordGameClosedWhileALetterFliesDealsTheCardsAgain()
	{
		Menu(2);
		WordManager w = WordManager.ins;
		w.Show();
		w.BtnCard(w.cards[0]);
		Transform letter = GetChild.Object(w.cards[0], "letter").transform;
		for (int i = 0; i < 500 && letter.localScale == Vector3.one; i++)
			Engine.Frame();
		w.Close();
		Engine.Run(1);
		Assert.Equal(Vector3.one, letter.localScale);
		w.Show();
		w.BtnCard(w.cards[1]);
		Assert.Equal(0, MainManager.playerTicket);
	}

	[Fact]
	public void DrawsSkipWeightZeroAndOwnedFreeBalls()
	{
		Menu(0);
		// With balls 5 and 6 owned, 300 wheel draws must never give piece 3 or 6.
		BallController.ins.balls[5].available = BallController.ins.balls[6].available = true;
		for (int i = 0; i < 300; i++)
			Assert.DoesNotContain(WheelManager.ins.ChooseWinningPiece(), new[] { 3, 6 });
		for (int i = 0; i < 50; i++)
		{
			// The find-and-win weights must total 100 on every draw.
			Assert.Equal(100, FindManager.ins.prizeItems.Sum(p => p.percent));
			List<WheelItem> board = FindManager.ins.ChooseWinningPiece(4);
			// Among the drawn items there must be exactly four distinct ids other than 6.
			Assert.Equal(4, board.Select(p => p.id).Distinct().Count(p => p != 6));
		}
	}
}
