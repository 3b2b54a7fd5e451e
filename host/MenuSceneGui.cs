// The main scene's NGUI pages and popups (root objects, as the Whole scene outline of scene.md names them).
using System.Linq;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void Gui()
	{
		// Controllers later reads Header/Coins, Header/Tickets and Header/Profile by these paths.
		L("Header/Coins");
		L("Header/Tickets");
		Obj("Header/Profile");
		Tex("Header/Profile/Photo");
		L("Header/Profile/Label");
		Obj("Header/Profile/Logout");
		L("Header/Profile/StarLabel");

		// The first of these calls also creates Footer and FreeOffers as missing parents.
		Objs("Footer/FreeOffers", "BtnRateUs", "BtnPlusOne", "BtnInvite", "BtnMoreGames", "BtnGameOffer", "Balloon");
		Tex("Footer/FreeOffers/BtnGameOffer/Icon");
		Obj("Footer/FreeOffers/BtnGameOffer/GameOfferId");
		L("Footer/FreeOffers/Balloon/Label");

		L("HomeGui/BestScore");
		L("HomeGui/DailyScore");
		L("HomeGui/Score");
		// These are roots rather than children of HomeGui, because MenuManager looks them up by
		// bare name.
		foreach (string b in new[] { "BtnPlay", "BtnHome", "BtnStats", "BtnCups", "BtnBalls", "BallShow" }) Obj(b);

		Obj("BallButtons");
		L("BallButtons/Name");
		Objs("BallButtons", "Premium", "BtnSelect", "BtnBuy", "BtnCoin", "LabelPlay");
		L("BallButtons/BtnBuy/Label");
		L("BallButtons/BtnCoin/Label");
		L("BallButtons/TotalPlay");
		Obj("BallButtons/LabelGoal");
		L("BallButtons/TotalGoal");

		Objs("Boxes", "Balloon", "BoxGift", "BoxVideo", "BoxRate", "BoxGame");
		L("Boxes/Balloon/Label");
		L("Boxes/BoxGame/Label");
		Tex("Boxes/BoxGame/Icon");
		Obj("Boxes/BoxGame/Id");

		// The clips' callbacks set the Panel's AnimatedAlpha: 1 when PanelOpen plays, 0 when
		// PanelClose plays.
		Animation panel = Obj("PanelGui", typeof(Animation)).animation;
		AnimatedAlpha alpha = A<AnimatedAlpha>("PanelGui/Panel");
		panel.AddClip(new AnimationClip("PanelOpen", () => alpha.alpha = 1));
		panel.AddClip(new AnimationClip("PanelClose", () => alpha.alpha = 0));
		S("PanelGui/Panel/BtnAchievements");
		S("PanelGui/Panel/BtnLeaderboards");
		Obj("PanelGui/BtnPanel");

		// Tutorial and Countdown get only named clips, with no callbacks.
		Clips(Obj("Tutorial"), "TutorialSingle", "TutorialDuello");
		Clips(L("Countdown").gameObject, "Countdown");

		CupManager cm = A<CupManager>("CupManager");
		cm.centerPos = Obj("CupManager/CupCenter").transform;
		cm.cupList = Obj("CupManager/CupList").transform;
		// Eleven cup sprites, Cup0 to Cup10, all under CupList.
		cm.cups = Enumerable.Range(0, 11).Select(i => S("CupManager/CupList/Cup" + i)).ToArray();

		L("GameGui/Message");
		Objs("GameGui", "CenterLine", "TouchArea", "TouchArea2");
		// The in-game home and restart buttons, distinct from the root BtnHome, start inactive.
		foreach (GameObject b in Objs("GameGui", "BtnHome", "BtnRestart")) Off(b);
		for (int p = 1; p <= 2; p++)
		{
			string pl = "GameGui/Player" + p;
			Obj(pl + "/Shines");
			S(pl + "/Frame");
			L(pl + "/Name");
			Tex(pl + "/Photo");
			L(pl + "/Info/LevelLabel");
			S(pl + "/Info/Flag");
			for (int i = 1; i <= 5; i++) S(pl + "/Star" + i);
			// Each in-game player panel is switched off only after all its children exist, so
			// every child is built under it first.
			Off(Find(pl));
		}

		Obj("PauseGui");

		L("RoomsGui/Message");
		Obj("RoomsGui/RoomList", typeof(SpringPanel));
		string room = "RoomsGui/RoomList/RoomItem";
		// The RoomItem template is tagged RoomItem and sits inside RoomList; MultiPlayer takes the
		// two as roomItem and roomList.
		Obj(room, typeof(UIButton)).tag = "RoomItem";
		foreach (string n in new[] { "title", "prize_coin", "prize_star", "online", "stars" }) L(room + "/" + n);
		foreach (string n in new[] { "bg", "frame", "cup" }) S(room + "/" + n);
		for (int i = 1; i <= 5; i++) Obj(room + "/star" + i);
		L(room + "/message/label");
		L(room + "/locked/price");
		L(room + "/locked/info");

		for (int p = 1; p <= 2; p++)
		{
			string pl = "MultiGui/Player" + p;
			L(pl + "/Name");
			L(pl + "/LevelLabel");
			S(pl + "/Flag");
			S(pl + "/Frame");
			// Only Player1 gets a plain Photo; Player2's photo sits under its OpponentPhoto
			// component, which also gets two blank fallback textures.
			if (p == 1) Tex(pl + "/Photo");
			Objs(pl, "Winner", "Shines", "CoinParticle");
			if (p == 2)
			{
				PlayerPhoto photo = A<PlayerPhoto>(pl + "/OpponentPhoto");
				photo.photo = Tex(pl + "/OpponentPhoto/Photo");
				photo.photoObj = photo.photo.transform;
				photo.defaultTex = Blank("searching");
				photo.defaultPhoto = Blank("opponent");
			}
			// This name, P1MpStars or P2MpStars, is what MenuManager looks up under
			// MultiGui/Player1 and MultiGui/Player2.
			string st = pl + "/P" + p + "MpStars";
			StarsScript stars = Obj(st, typeof(StarsScript), typeof(Animation)).GetComponent<StarsScript>();
			// The clips' events: one IncreaseStars or DecreaseStars call a star.
			Animation clips = stars.GetComponent<Animation>();
			// The lambda reads stars.stars when the clip plays, not now, so filling the array a
			// few lines below is enough; with five stars, StarsIn1 calls IncreaseStars five times.
			clips.AddClip(new AnimationClip("StarsIn" + p, () => { for (int i = 0; i < stars.stars.Length; i++) stars.IncreaseStars(); }));
			clips.AddClip(new AnimationClip("StarsOut" + p, () => { for (int i = 0; i < stars.stars.Length; i++) stars.DecreaseStars(); }));
			stars.playerNo = p;
			stars.starLabel = L(st + "/StarLabel");
			stars.stars = Enumerable.Range(0, 5).Select(i => S(st + "/Star" + i)).ToArray();
			stars.starExs = Enumerable.Range(0, 5).Select(i => S(st + "/StarEx" + i)).ToArray();
		}
		L("MultiGui/Versus/Prize");
		S("MultiGui/Versus/Cup");
	}

	static void Popups()
	{
		StoreManager store = Popup<StoreManager>("StorePopup");
		string sp = "StorePopup/Popup/";
		// Each tab calls store.ListTab on change; group 2 puts these three in a group of their
		// own, apart from the language items in group 1.
		store.tabToggles = new[] { "TabCoin", "TabFree", "TabTicket" }.Select(t => Toggle(sp + t, store.ListTab)).ToArray();
		foreach (UIToggle tab in store.tabToggles) tab.group = 2;
		store.emptyLabel = L(sp + "EmptyLabel");
		store.coinList = Obj(sp + "CoinList", typeof(UIGrid));
		store.ticketList = Obj(sp + "TicketList", typeof(UIGrid));
		foreach (string pack in new[] { "coin", "ticket" })
			for (int i = 1; i <= 3; i++)
			{
				// For coin and i = 2 this gives StorePopup/Popup/CoinList/coin2, whose button is
				// named coin2.bouncesoccer, the id of the second coin pack in Managers.
				string item = sp + (pack == "coin" ? "CoinList/" : "TicketList/") + pack + i;
				Obj(item);
				L(item + "/value");
				L(item + "/price");
				Obj(item + "/" + pack + i + Sku, typeof(UIButton));
			}
		store.freeList = Obj(sp + "FreeList");
		foreach (string f in new[] { "RateUs", "WatchVideo", "GoogleLogin", "InviteFriends", "GooglePlusOne" }) L(sp + "FreeList/" + f + "/coins");
		// The GameOffer entry starts inactive, while its name, url, coins and icon children are
		// still built.
		Off(Obj(sp + "FreeList/GameOffer"));
		foreach (string n in new[] { "name", "url", "coins" }) L(sp + "FreeList/GameOffer/" + n);
		Tex(sp + "FreeList/GameOffer/icon");

		WheelManager wheel = Popup<WheelManager>("WheelPopup");
		string wp = "WheelPopup/Popup/";
		wheel.listParent = Obj(wp + "List").transform;
		wheel.itemObj = Off(Obj(wp + "ItemTemplate"));
		S(wp + "ItemTemplate/background");
		S(wp + "ItemTemplate/icon");
		L(wp + "ItemTemplate/value");
		wheel.tickets = L(wp + "Tickets");
		wheel.btnRotate = A<UIButton>(wp + "BtnRotate");
		wheel.btnClose = Obj(wp + "BtnClose");
		wheel.curve = Curve(0, 1);
		// Eight wheel entries; the PrizeWheel one has percent 0 and no prize, and the FreeBall one
		// names ball 5 instead of an amount.
		wheel.prizeItems = new[]
		{
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 100, percent = 25 },
			new WheelItem { prizeType = PrizeTypes.Ticket, prize = 1, percent = 20 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 250, percent = 20 },
			new WheelItem { prizeType = PrizeTypes.PrizeWheel, percent = 0 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 500, percent = 10 },
			new WheelItem { prizeType = PrizeTypes.Ticket, prize = 3, percent = 8 },
			new WheelItem { prizeType = PrizeTypes.FreeBall, ball = 5, percent = 5 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 1000, percent = 2 },
		};

		// PrizePopup names its states PrizeBoxOpen and PrizeBoxClose instead of the defaults.
		PrizeBox prize = Popup<PrizeBox>("PrizePopup", "PrizeBoxOpen", "PrizeBoxClose");
		prize.msgLabel = L("PrizePopup/Popup/Msg");
		prize.ballCam = Find("BallCam");

		StatsManager stats = Popup<StatsManager>("StatsPopup");
		string tp = "StatsPopup/Popup/";
		// Eleven bars and eleven score labels, Bar0 to Bar10 and Score0 to Score10.
		stats.bars = Enumerable.Range(0, 11).Select(i => A<UISlider>(tp + "Bar" + i)).ToArray();
		stats.scores = Enumerable.Range(0, 11).Select(i => L(tp + "Score" + i)).ToArray();
		stats.bestScore = L(tp + "BestScore");
		stats.dailyScore = L(tp + "DailyScore");
		// The field avarageScore is bound to the object named AverageScore.
		stats.avarageScore = L(tp + "AverageScore");
		stats.totalPlay = L(tp + "TotalPlay");
		stats.lastDay = L(tp + "LastDay");

		SettingManager settings = Popup<SettingManager>("SettingsPopup");
		string gp = "SettingsPopup/Popup/";
		settings.langLabel = L(gp + "LangLabel");
		settings.sounds = Toggle(gp + "Sounds", (go, v) => settings.SoundsOnChange(v));
		settings.music = Toggle(gp + "Music", (go, v) => settings.MusiceOnChange(v));
		settings.notifications = Toggle(gp + "Notifications", (go, v) => settings.NotificationsOnChange(v));
		settings.langListBg = Obj(gp + "LangListBg");
		settings.langList = Obj(gp + "LangList");
		// The language item is a template: made inactive, it calls BtnLanguageItem on change and
		// is put in toggle group 1.
		settings.langItem = Off(Toggle(gp + "LangItem", settings.BtnLanguageItem).gameObject);
		settings.langItem.GetComponent<UIToggle>().group = 1;
		L(gp + "LangItem/Label");

		ContinueBox cont = Popup<ContinueBox>("ContinuePopup");
		cont.ticketLabel = L("ContinuePopup/Popup/Tickets");
		cont.timerSlider = S("ContinuePopup/Popup/Timer");

		CupsList cups = Popup<CupsList>("CupsPopup");
		cups.listObj = Obj("CupsPopup/Popup/List", typeof(SpringPanel));
		cups.listSpring = cups.listObj.GetComponent<SpringPanel>();
		// The cup row template starts inactive; its Cup sprite and three labels are made under it.
		cups.cupItem = Off(Obj("CupsPopup/Popup/CupItem"));
		S("CupsPopup/Popup/CupItem/Cup");
		foreach (string n in new[] { "Score", "Prize", "Count" }) L("CupsPopup/Popup/CupItem/" + n);

		NetworkManager net = Popup<NetworkManager>("NetworkPopup");
		net.banner = Tex("NetworkPopup/Popup/Banner");
		// The billboard renderers come from World.
		net.billboard1 = Get<Renderer>("Billboard1");
		net.billboard2 = Get<Renderer>("Billboard2");

		Popup<BonusGamesManager>("BonusPopup");

		FindManager find = Popup<FindManager>("FindPopup");
		string fp = "FindPopup/Popup/";
		find.tickets = L(fp + "Tickets");
		find.label = L(fp + "Label");
		find.colors = new[] { Colors.gameYellow, Colors.gameOrange, Colors.purple, new Color(0.2f, 0.7f, 0.3f, 1) };
		// Nine board pieces, Piece0 to Piece8, each a button with a prize sprite and value label,
		// a spin sprite carrying a Spin clip and an id label; the array holds the piece roots.
		find.prizeObjs = Enumerable.Range(0, 9).Select(i =>
		{
			string piece = fp + "Board/Piece" + i;
			Obj(piece, typeof(UIButton));
			S(piece + "/Prize");
			L(piece + "/Prize/value");
			Clips(S(piece + "/spin").gameObject, "Spin");
			L(piece + "/id");
			return Find(piece);
		}).ToArray();
		// Seven prize entries with ids 0 to 6, whose percents add up to 100: 30 + 20 + 20 + 10 +
		// 10 + 5 + 5.
		find.prizeItems = new[]
		{
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 100, percent = 30, id = 0 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 250, percent = 20, id = 1 },
			new WheelItem { prizeType = PrizeTypes.Ticket, prize = 1, percent = 20, id = 2 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 500, percent = 10, id = 3 },
			new WheelItem { prizeType = PrizeTypes.Ticket, prize = 3, percent = 10, id = 4 },
			new WheelItem { prizeType = PrizeTypes.Coin, prize = 1000, percent = 5, id = 5 },
			new WheelItem { prizeType = PrizeTypes.FreeBall, ball = 6, percent = 5, id = 6 },
		};

		WordManager word = Popup<WordManager>("WordPopup");
		// Scales the whole popup by 2/720, about 0.00278, on every axis.
		word.transform.localScale = Vector3.one * (2f / 720);
		string wd = "WordPopup/Popup/";
		word.tickets = L(wd + "Tickets");
		word.label = L(wd + "Label");
		word.prizeLabel = L(wd + "PrizeLabel");
		// Six letter labels and six cards, as many as the longest words, BOUNCE and PLAYER, have
		// letters.
		word.letters = Enumerable.Range(0, 6).Select(i => L(wd + "Letter" + i)).ToArray();
		word.cards = Enumerable.Range(0, 6).Select(i =>
		{
			GameObject card = Obj(wd + "card" + i, typeof(UIButton));
			Obj(wd + "card" + i + "/pattern");
			L(wd + "card" + i + "/letter");
			return card;
		}).ToArray();
		word.words = new[] { "GOAL", "BALL", "KICK", "SCORE", "BOUNCE", "PLAYER" };

		Popup<DailyBonus>("DailyBonus");
		Popup<ExitBox>("ExitBox");
		L("ExitBox/Popup/Text");
		Objs("ExitBox/Popup", "BtnExit", "BtnCancel");
	}

	/// <summary>After MenuManager, whose Start signs a returning player in silently: GiftManager.Start loads gifts only when signed in.</summary>
	static void Gifts()
	{
		GiftManager gift = Popup<GiftManager>("GiftPopup");
		// GiftPopup starts closed, with alpha 0 and its Popup child off, set directly rather than
		// by playing the close state.
		gift.GetComponent<UIPanel>().alpha = 0;
		Off(Find("GiftPopup/Popup"));
		string gf = "GiftPopup/Popup/";
		// The two tabs call gift.ListTab; unlike the store tabs, they are given no group.
		gift.tabToggles = new[] { "TabGift", "TabWish" }.Select(t => Toggle(gf + t, gift.ListTab)).ToArray();
		gift.emptyLabel = L(gf + "EmptyLabel");
		gift.giftList = Obj(gf + "GiftList");
		gift.wishList = Obj(gf + "WishList");
		// Each list gets an inactive template row built by GiftRow.
		gift.giftItem = GiftRow(gf + "GiftList/item");
		gift.wishItem = GiftRow(gf + "WishList/item");
		gift.defaultPhoto = Blank("photo");
		gift.defaultGift = Blank("gift");
		gift.giftBoxIcon = S("GiftPopup/GiftBoxIcon");

	}

	/// <summary>
	/// Makes an inactive row with name, icon, label and photo children and returns the row itself.
	/// </summary>
	static GameObject GiftRow(string path)
	{
		GameObject row = Off(Obj(path));
		L(path + "/name");
		S(path + "/icon");
		L(path + "/label");
		Tex(path + "/photo");
		return row;
	}
}
