// The main scene (Menu, also loaded as Game), built in the order that the scripts' Awake and Start need.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	// StoreManager looks the coin and ticket packs up by this suffix (SetProductsAndPrices, CollectCoin, CollectTicket);
	// the room and ball packs, which only the scene and the server data name, carry a neutral one.
	const string Sku = ".bouncesoccer", PackSku = ".pack";

	/// <summary>
	/// Always creates a new object at path, even when one of that name already exists there, adds
	/// the single component T and returns it; Build.Obj makes any missing parents.
	/// </summary>
	static T A<T>(string path) where T : Component { return Obj(path, typeof(T)).GetComponent<T>(); }

	static UILabel L(string path) { return A<UILabel>(path); }
	static UISprite S(string path) { return A<UISprite>(path); }
	static UITexture Tex(string path) { return A<UITexture>(path); }
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }
	/// <summary>
	/// Makes one child per name under parent; the first call creates a missing parent and the later
	/// calls find it, so Objs("Ball", trails) puts every trail object under one Ball.
	/// </summary>
	static GameObject[] Objs(string parent, params string[] names) { return names.Select(n => Obj(parent + "/" + n)).ToArray(); }

	/// <summary>
	/// Builds a popup root with UIPanel, Animator and T, plus an empty Popup child; Build.Popup
	/// then reuses this Animator and adds the two states that show or hide that child and set the
	/// panel alpha.
	/// </summary>
	static T Popup<T>(string name, string open = "PopupOpen", string close = "PopupClose") where T : Component
	{
		GameObject go = Obj(name, typeof(UIPanel), typeof(Animator), typeof(T));
		Obj(name + "/Popup");
		Build.Popup(go, open, close);
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Assigns the handler directly, so it is called with the toggle's object and its new value;
	/// the settings toggles wrap their handlers in lambdas that drop the object.
	/// </summary>
	static UIToggle Toggle(string path, Action<GameObject, bool> onChange)
	{
		UIToggle t = A<UIToggle>(path);
		t.onChange = onChange;
		return t;
	}

	public static void Menu()
	{
		// Controllers looks up objects from World, Gui and Popups by path, such as
		// RoomsGui/RoomList, ContinuePopup and Fireworks, so it must follow them; run earlier, Get
		// would throw and Find would give null.
		Managers();
		World();
		Gui();
		Popups();
		Controllers();
		Gifts();
	}

	static void Managers()
	{
		OnlineSettings os = A<OnlineSettings>("OnlineSettings");
		os.settings = new SettingsData();
		// Each id is the pack name plus Sku, e.g. coin2.bouncesoccer for 5000 coins; Popups names
		// each store button with the same string.
		os.coinPacks = new List<CoinPackData>
		{
			new CoinPackData { id = "coin1" + Sku, coins = 1000 },
			new CoinPackData { id = "coin2" + Sku, coins = 5000 },
			new CoinPackData { id = "coin3" + Sku, coins = 20000 },
		};
		os.ticketPacks = new List<TicketPackData>
		{
			new TicketPackData { id = "ticket1" + Sku, tickets = 5 },
			new TicketPackData { id = "ticket2" + Sku, tickets = 20 },
			new TicketPackData { id = "ticket3" + Sku, tickets = 50 },
		};
		os.roomPacks = new List<RoomPackData> { new RoomPackData { id = "room1" + PackSku } };
		// Range(25, 5) yields i = 25 to 29, giving ids ball25.pack to ball29.pack and names Ball26
		// to Ball30, the same strings World gives as products to its last five balls.
		os.ballPacks = Enumerable.Range(25, 5).Select(i => new BallPackData { id = "ball" + i + PackSku, name = "Ball" + (i + 1) }).ToList();
		// Twelve ids in a fixed order: three coin packs, three ticket packs, the room pack, then
		// the five ball packs.
		os.skus = os.coinPacks.Select(p => p.id).Concat(os.ticketPacks.Select(p => p.id)).Concat(os.roomPacks.Select(p => p.id))
			.Concat(os.ballPacks.Select(p => p.id)).ToArray();

		SoundManager sm = A<SoundManager>("SoundManager");
		sm.audioAmbiance = A<AudioSource>("SoundManager/Ambiance");
		sm.audioMusic = A<AudioSource>("SoundManager/Music");
		sm.audioAmbiance.loop = sm.audioMusic.loop = true;
		// Every AudioType except these three gets a pool entry holding one clip named after the
		// type, e.g. UI_BACK gets a clip called UI_BACK.
		var unplayed = new[] { AudioType.UI_PURCHASE, AudioType.GAME_LOST, AudioType.FIREWORKS };
		sm.pool = Enum.GetValues(typeof(AudioType)).Cast<AudioType>().Except(unplayed)
			.Select(t => new AudioPool { name = t.ToString(), type = t, clips = new[] { new AudioClip(t.ToString()) } }).ToArray();

		Popup<MessageBox>("MessageBox");
		// The text, Waiting object and three buttons, each with its own Text label, sit under the
		// Popup child that the open and close states toggle.
		L("MessageBox/Popup/Text");
		Obj("MessageBox/Popup/Waiting");
		foreach (string b in new[] { "ButtonOk", "ButtonCancel", "ButtonFull" })
		{
			Obj("MessageBox/Popup/" + b, typeof(UIButton));
			L("MessageBox/Popup/" + b + "/Text");
		}
	}

	static void World()
	{
		Obj("Main Camera", typeof(Camera), typeof(CameraManager)).camera.fieldOfView = 15;
		// BallCam starts inactive; Popups later gives it to PrizePopup as ballCam, so World must
		// run before Popups.
		Off(Obj("BallCam", typeof(Camera)));
		Obj("BallPivot");

		// Names of every TrailTypes value after the first; each becomes an empty child of Ball and
		// likewise of Opponent.
		string[] trails = Enum.GetNames(typeof(TrailTypes)).Skip(1).ToArray();
		BallController bc = Obj("Ball", typeof(BallController), typeof(Rigidbody), typeof(Collider), typeof(MeshRenderer)).GetComponent<BallController>();
		bc.ballPivot = Find("BallPivot").transform;
		bc.trails = Objs("Ball", trails);
		// Thirty entries: only Ball1 starts unlocked and available, at price 0, and entry i costs
		// 500 * i, so Ball11 (i = 10) costs 5000. Trails use underlying values 0 to 11 in turn, so
		// Ball13 (i = 12) wraps back to 0, and only i = 25 to 29 get a product id.
		bc.balls = Enumerable.Range(0, 30).Select(i => new Ball
		{
			name = "Ball" + (i + 1),
			locked = i > 0,
			available = i == 0,
			material = new Material { name = "Ball" + (i + 1) },
			trail = (TrailTypes)(i % 12),
			price = 500 * i,
			product = i > 24 ? "ball" + i + PackSku : string.Empty,
		}).ToArray();
		A<BallShadow>("BallShadow").ball = bc.transform;

		OpponentController oc = Obj("Opponent", typeof(OpponentController), typeof(Rigidbody), typeof(Collider), typeof(MeshRenderer)).GetComponent<OpponentController>();
		oc.trails = Objs("Opponent", trails);
		// Opponent materials are named Ball1 to Ball30, like the ball list, so index i here names
		// the same ball as bc.balls[i].
		oc.balls = Enumerable.Range(1, 30).Select(i => new Material { name = "Ball" + i }).ToArray();

		// The goals sit at x = -6 and x = 6, the same x values as LeftPos and RightPos.
		Goal("GoalLeft", -6);
		Goal("GoalRight", 6);

		foreach (string side in new[] { "LeftPos", "RightPos" })
		{
			Obj(side).transform.localPosition = new Vector3(side == "LeftPos" ? -6 : 6, 0, 0);
			// Six pivots a side at y = -4 + 1.6i, that is -4, -2.4, -0.8, 0.8, 2.4 and 4, all at z
			// = 2.
			for (int i = 0; i < 6; i++)
				Obj(side + "/Pivot" + i).transform.localPosition = new Vector3(0, -4 + i * 1.6f, 2);
		}
		Obj("CenterPos");
		// Ten slots from x = -3.6 in steps of 0.8, ending at 3.6, so the row is centred on
		// CenterPos; each slot has one pivot 2 above and one 2 below.
		for (int i = 0; i < 10; i++)
		{
			Obj("CenterPos/Slot" + i).transform.localPosition = new Vector3(-3.6f + i * 0.8f, 0, 0);
			Obj("CenterPos/Slot" + i + "/Pivot0").transform.localPosition = new Vector3(0, 2, 0);
			Obj("CenterPos/Slot" + i + "/Pivot1").transform.localPosition = new Vector3(0, -2, 0);
		}
		Obj("Ground", typeof(MeshRenderer));

		// The inactive holder keeps the Stopper template out of play; Controllers hands it to
		// GameManager as stopper.
		Off(Obj("TemplateHolder"));
		Obj("TemplateHolder/Stopper", typeof(StopperScript), typeof(Collider), typeof(MeshRenderer));
		Obj("TemplateHolder/Stopper/shadow");

		Obj("Out", typeof(Collider)).tag = "Out";
		Obj("Limit", typeof(Collider)).tag = "Limit";
		// Both become triggers; the host's collide and trigger commands can pick them as the other
		// collider by these tags while they are active.
		Find("Out").collider.isTrigger = Find("Limit").collider.isTrigger = true;

		Obj("ScoreText", typeof(TextMesh));
		for (int p = 1; p <= 2; p++)
		{
			Obj("P" + p + "Stars");
			for (int i = 1; i <= 5; i++) Obj("P" + p + "Stars/p" + p + "_star" + i, typeof(MeshRenderer));
		}
		Obj("Billboard1", typeof(MeshRenderer));
		Obj("Billboard2", typeof(MeshRenderer));
		A<CrowdScript>("Crowd").crowdsMaterial = new Material { name = "Crowds" };
		Obj("Fireworks", typeof(ParticleSystem));
	}

	/// <summary>
	/// Builds a goal's posts, net and shadow as children named after the goal; both posts are
	/// tagged GoalPost and the net is tagged with the goal's own name, GoalLeft or GoalRight.
	/// </summary>
	static void Goal(string name, float x)
	{
		GoalScript g = A<GoalScript>(name);
		g.transform.localPosition = new Vector3(x, 0, 0);
		g.goalPostCenter = Obj(name + "/direk_orta").transform;
		Obj(name + "/direk_orta/file", typeof(MeshRenderer));
		g.goalPostLeft = Obj(name + "/PostLeft", typeof(Collider)).transform;
		g.goalPostRight = Obj(name + "/PostRight", typeof(Collider)).transform;
		g.goalPostLeft.tag = g.goalPostRight.tag = "GoalPost";
		Obj(name + "/Net", typeof(Collider)).tag = name;
		g.shadow = Obj(name + "/Shadow", typeof(MeshFilter), typeof(MeshRenderer), typeof(GoalShadow)).GetComponent<GoalShadow>();
		// The shadow mesh gets eight vertices, all at the origin.
		g.shadow.GetComponent<MeshFilter>().mesh.vertices = new Vector3[8];
	}

	static void Controllers()
	{
		MultiPlayer mp = A<MultiPlayer>("MultiPlayer");
		mp.currentGame = new MultiGame();
		mp.roomList = Find("RoomsGui/RoomList");
		mp.roomItem = Find("RoomsGui/RoomList/RoomItem");
		// Five room colours; the first four are the same as FindPopup's colours.
		mp.roomColors = new[] { Colors.gameYellow, Colors.gameOrange, Colors.purple, new Color(0.2f, 0.7f, 0.3f, 1), new Color(0.2f, 0.4f, 0.9f, 1) };

		// Every MenuManager reference is found by path, so each name here must match the one used
		// when Gui, World or Popups made it.
		MenuManager mm = A<MenuManager>("MenuManager");
		mm.headerGui = Find("Header");
		mm.footerGui = Find("Footer");
		mm.homeGui = Find("HomeGui");
		mm.gameGui = Find("GameGui");
		mm.multiGui = Find("MultiGui");
		mm.roomsGui = Find("RoomsGui");
		mm.pauseGui = Find("PauseGui");
		mm.cupManager = Get<CupManager>("CupManager");
		mm.cupsList = Get<CupsList>("CupsPopup");
		mm.panelGui = Find("PanelGui");
		mm.continueBox = Get<ContinueBox>("ContinuePopup");
		mm.scoreFireworks = Get<ParticleSystem>("Fireworks");
		mm.ballButtons = Find("BallButtons");
		mm.btnPlay = Find("BtnPlay");
		mm.btnHome = Find("BtnHome");
		mm.ballShow = Find("BallShow");
		mm.btnStats = Find("BtnStats");
		mm.btnCups = Find("BtnCups");
		mm.btnBalls = Find("BtnBalls");
		mm.scoreLabel = Get<TextMesh>("ScoreText");
		mm.p1stars = Find("P1Stars");
		mm.p2stars = Find("P2Stars");
		mm.p1MpStars = Get<StarsScript>("MultiGui/Player1/P1MpStars");
		mm.p2MpStars = Get<StarsScript>("MultiGui/Player2/P2MpStars");
		mm.coinLabel = Get<UILabel>("Header/Coins");
		mm.ticketLabel = Get<UILabel>("Header/Tickets");
		mm.countdown = Get<UILabel>("Countdown");
		mm.boxes = Find("Boxes");
		mm.boxGameId = Find("Boxes/BoxGame/Id");
		mm.footerFreeOffers = Find("Footer/FreeOffers");
		mm.gameOfferId = Find("Footer/FreeOffers/BtnGameOffer/GameOfferId");
		mm.tutorial = Find("Tutorial");
		mm.opponentPhoto = Get<PlayerPhoto>("MultiGui/Player2/OpponentPhoto");
		mm.googlePlusObj = Find("Header/Profile");
		mm.googlePlusTexture = Blank("avatar");

		GameManager gm = A<GameManager>("GameManager");
		// GameManager and MenuManager share the one ScoreText TextMesh.
		gm.score = mm.scoreLabel;
		gm.messageLabel = Get<UILabel>("GameGui/Message");
		gm.goalLeft = Get<GoalScript>("GoalLeft");
		gm.goalRight = Get<GoalScript>("GoalRight");
		gm.stopper = Find("TemplateHolder/Stopper");
		gm.leftPos = Find("LeftPos").transform;
		gm.rightPos = Find("RightPos").transform;
		gm.centerPos = Find("CenterPos").transform;
		gm.groundRenderer = Get<Renderer>("Ground");
		gm.stopperMat = new Material { name = "Stopper" };
		gm.stopper.renderer.material = gm.stopperMat;
		// Three blank 8x8 textures each, named stopper1 to stopper3 and ground1 to ground3.
		gm.stoppers = Enumerable.Range(1, 3).Select(i => Blank("stopper" + i)).ToArray();
		gm.grounds = Enumerable.Range(1, 3).Select(i => Blank("ground" + i)).ToArray();
		gm.goalLeftPosCurve = Curve(0, 0);
		gm.goalLeftSizeCurve = Curve(2, 2);
		gm.goalRightPosCurve = Curve(0, 0);
		gm.goalRightSizeCurve = Curve(2, 2);
		gm.stopperDatas = new StopperData[0];
	}

	/// <summary>
	/// A two-key curve from start at time 0 to end at time 1; Curve(0, 1), used for the wheel,
	/// rises from 0 to 1, while Curve(2, 2) stays at 2 throughout.
	/// </summary>
	static AnimationCurve Curve(float start, float end)
	{
		var c = new AnimationCurve();
		c.AddKey(0, start);
		c.AddKey(1, end);
		return c;
	}
}
