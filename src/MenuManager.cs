/*
 * Runs the game's menus and match flow from one scene component. ChangePage hides every panel
 * through HideAllGui, then turns on the set that one Pages value needs, and the on-screen buttons,
 * the Escape key and the Play Games sign-in events all lead into it. A single-player run goes from
 * PlayGame to GameEnd to the GameOver coroutine, which counts the score up, awards cup coins and
 * may show an offer box. Duel and online matches repeat RoundEnd, ResetRound and ShowRound until
 * one side reaches the star target, and online matches finish in MultiGameOver. The static flags
 * on MainManager (gameEnded, roundEnded, gamePaused) and the per-match score fields here decide
 * which steps may run, and most transitions first stop this component's coroutines and invokes so
 * that an old animation cannot write into the next page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {
	public GameObject headerGui;
	public GameObject footerGui;
	public GameObject homeGui;
	public GameObject gameGui;
	public GameObject multiGui;
	public GameObject roomsGui;
	public GameObject pauseGui;
	public CupManager cupManager;
	public CupsList cupsList;
	public GameObject panelGui;
	/// <summary>
	/// Offered in single mode when a run ends with a score of 10 or more; see GameContinue.
	/// </summary>
	public ContinueBox continueBox;
	public ParticleSystem scoreFireworks;
	public GameObject ballButtons;
	public GameObject btnPlay;
	public GameObject btnHome;
	public GameObject ballShow;
	public GameObject btnStats;
	public GameObject btnCups;
	public GameObject btnBalls;
	/// <summary>
	/// In-game score text, cleared on every page change by HideAllGui and on every ResetGame.
	/// </summary>
	public TextMesh scoreLabel;
	public GameObject p1stars;
	public GameObject p2stars;
	public StarsScript p1MpStars;
	public StarsScript p2MpStars;
	public UILabel coinLabel;
	public UILabel ticketLabel;
	/// <summary>
	/// Shows the 3-2-1 countdown before each online round; cleared on every page change.
	/// </summary>
	public UILabel countdown;
	public GameObject boxes;
	/// <summary>
	/// ShowBox compares this object's name with "Id" and offers the game box only when the name
	/// differs.
	/// </summary>
	public GameObject boxGameId;
	public GameObject footerFreeOffers;
	public GameObject gameOfferId;
	public GameObject tutorial;
	public PlayerPhoto opponentPhoto;
	public GameObject googlePlusObj;
	public Texture2D googlePlusTexture;
	[HideInInspector]
	public int currentBall = 0;
	[HideInInspector]
	public Pages currentPage = Pages.Home;
	[HideInInspector]
	public int boxGamePrize;
	
	[HideInInspector]
	public int selectedBall = 0;
	private UILabel bestScoreLabel;
	private UILabel dailyScoreLabel;
	private UILabel endScoreLabel;
	/// <summary>
	/// Time.time when an offer box was last shown. Start sets it too, so no box can appear in the
	/// first 40 seconds.
	/// </summary>
	private float lastBoxTime = 0;
	[HideInInspector]
	public int currentRound = 0;
	/// <summary>
	/// Stars each side has won in the current match. The match starts reset them, and RoundEnd adds
	/// one to the winner.
	/// </summary>
	private int player1Score = 0;
	private int player2Score = 0;
	/// <summary>
	/// Matches won per side, shown as a tally when a duel ends. Only BtnPlayDuello resets these, so
	/// replays keep adding to them.
	/// </summary>
	private int player1Win = 0;
	private int player2Win = 0;
	/// <summary>
	/// Tracks whether the side panel is open. HideAllGui resets it to closed together with the
	/// panel's alpha and rotation.
	/// </summary>
	private bool panelState = false;
	
	//Singleton
	private static MenuManager _ins;
	/// <summary>
	/// Lazily finds the scene instance on first use. Unity's bool test on the field also treats a
	/// destroyed instance as missing and looks it up again.
	/// </summary>
	public static MenuManager ins {
		get {
			if(!_ins) {
				_ins = GameObject.FindObjectOfType( typeof(MenuManager) ) as MenuManager;
			}	
			return _ins;
		}
	}
	
	void Start() {
		// Silent sign-in is skipped once the player has turned it down; the authentication
		// handlers below set this flag.
		if(!MainManager.rejectedSignIn) {
			PlayCenter.AttemptSilentAuthentication();
		}
		currentBall = UserPrefs.GetInt("CurrentBall",0);
		selectedBall = currentBall;
		bestScoreLabel = GetChild.Label(homeGui,"BestScore");
		dailyScoreLabel = GetChild.Label(homeGui,"DailyScore");
		endScoreLabel = GetChild.Label(homeGui,"Score");
		// Swaps the panel icons and then resizes each sprite to its new image with
		// MakePixelPerfect.
		GetChild.Sprite(panelGui,"Panel","BtnAchievements").spriteName = "icon_gachievements";
		GetChild.Sprite(panelGui,"Panel","BtnLeaderboards").spriteName = "icon_gleaderboard";
		GetChild.Sprite(panelGui,"Panel","BtnAchievements").MakePixelPerfect();
		GetChild.Sprite(panelGui,"Panel","BtnLeaderboards").MakePixelPerfect();
		// Must come after the labels are fetched above, because the Home page writes the best and
		// daily scores into them.
		ChangePage(Pages.Home);
		lastBoxTime = Time.time;
		RefreshCoin();
		RefreshProfile();
		SoundManager.ins.FadeInMusic();
	}
	
	void Update() {
		// Escape is the Android back key, so hardware back follows the same path as the on-screen
		// back button.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			BtnBack();
		}
	}
	
	/// <summary>
	/// Every page starts from a blank screen: all panels, offer boxes and the banner ad are hidden
	/// and the coin labels refreshed, and then only the listed objects are turned back on.
	/// </summary>
	public void ChangePage(Pages page) {
		HideAllGui();
		HideBoxes();
		currentPage = page;
		RefreshCoin();
		if(page == Pages.Home) {
			// Stops any GameOver or MultiGameOver animation still running, so it cannot keep
			// writing into the home labels.
			StopAllCoroutines();
			headerGui.SetActive(true);
			footerGui.SetActive(true);
			homeGui.SetActive(true);
			btnPlay.SetActive(true);
			bestScoreLabel.gameObject.SetActive(true);
			dailyScoreLabel.gameObject.SetActive(true);
			bestScoreLabel.text = StatsManager.ins.GetHighScore().ToString();
			dailyScoreLabel.text = StatsManager.ins.GetDailyScore().ToString();
			btnStats.SetActive(true);
			endScoreLabel.text = string.Empty;
			// ShowCurrentCup reports whether a cup is on display. If one is, the cups button
			// replaces the ball preview.
			if(cupManager.ShowCurrentCup()) {
				btnCups.SetActive(true);
			} else {
				btnBalls.SetActive(true);
				selectedBall = currentBall;
				ShowBall(selectedBall);
				ballShow.SetActive(true);
			}
			BallController.ins.ShowBall(selectedBall);
			OpponentController.ins.HideBall();
			CameraManager.ins.ChangeView(false);
			SoundManager.ins.FadeInMusic();
			GarnodorTools.Analytics.LogScreen("Ana Sayfa");
		} else if(page == Pages.Rooms) {
			StopAllCoroutines();
			// Cancels a match start that MultiGameFound scheduled two seconds ahead and stops the
			// matchmaking coroutines, so leaving the lobby cannot pull the player into a game.
			CancelInvoke("StartMultiPlay");
			MultiPlayer.ins.StopAllCoroutines();
			headerGui.SetActive(true);
			roomsGui.SetActive(true);
			footerGui.SetActive(true);
			btnHome.SetActive(true);
			BallController.ins.ShowBall(selectedBall);
			OpponentController.ins.HideBall();
			CameraManager.ins.ChangeView(false);
			GarnodorTools.Analytics.LogScreen("Odalar");
		} else if(page == Pages.MultiPlayer) {
			// This branch stops no coroutines, which lets MultiGameOver switch to this page and
			// keep running its result animation.
			multiGui.SetActive(true);
			BallController.ins.ShowBall(selectedBall);
			OpponentController.ins.HideBall();
			CameraManager.ins.ChangeView(false);
			if(!UserPrefs.GetBool("AdsHide",false)) {
				HZBannerAd.show(HZBannerAd.POSITION_BOTTOM);
			}
		} else if(page == Pages.Balls) {
			StopAllCoroutines();
			headerGui.SetActive(true);
			homeGui.SetActive(true);
			footerGui.SetActive(true);
			ballButtons.SetActive(true);
			ballShow.SetActive(true);
			selectedBall = currentBall;
			ShowBall(selectedBall);
			SoundManager.ins.FadeInMusic();
			GarnodorTools.Analytics.LogScreen("Top Seç");
		} else if(page == Pages.Game) {
			// Each mode's tutorial plays once, and the seen-flag is saved before it plays. While
			// it is visible, duel and online matches hold their first round until HideTutorial.
			if(MainManager.gameMode == GameModes.Single) {
				if(!UserPrefs.GetBool("TutorialSingle",false)) {
					UserPrefs.SetBool("TutorialSingle",true);
					tutorial.SetActive(true);
					tutorial.animation.Play("TutorialSingle");
				}
			} else if(MainManager.gameMode == GameModes.Duello) {
				if(!UserPrefs.GetBool("TutorialDuello",false)) {
					UserPrefs.SetBool("TutorialDuello",true);
					tutorial.SetActive(true);
					tutorial.animation.Play("TutorialDuello");
				}
			} else if(MainManager.gameMode == GameModes.Multi) {
				if(!UserPrefs.GetBool("TutorialMulti",false)) {
					UserPrefs.SetBool("TutorialMulti",true);
					tutorial.SetActive(true);
					tutorial.animation.Play("TutorialSingle");
				}
			}
			gameGui.SetActive(true);
			CameraManager.ins.ChangeView(true);
		} else if(page == Pages.GameOver) {
			headerGui.SetActive(true);
			footerGui.SetActive(true);
			homeGui.SetActive(true);
			btnPlay.SetActive(true);
			bestScoreLabel.gameObject.SetActive(true);
			dailyScoreLabel.gameObject.SetActive(true);
			bestScoreLabel.text = StatsManager.ins.GetHighScore().ToString();
			dailyScoreLabel.text = StatsManager.ins.GetDailyScore().ToString();
			btnStats.SetActive(true);
			cupManager.Reset();
			BallController.ins.ShowBall(selectedBall);
			OpponentController.ins.HideBall();
			CameraManager.ins.ChangeView(false);
		} else if(page == Pages.Pause) {
			// Only the pause panel is shown. BtnPause has already set the time scale to zero.
			pauseGui.SetActive(true);
			if(!UserPrefs.GetBool("AdsHide",false)) {
				HZBannerAd.show(HZBannerAd.POSITION_TOP);
			}
		}
	}
	
	/// <summary>
	/// Resets the whole interface to an all-hidden state. ChangePage calls it first on every page
	/// switch.
	/// </summary>
	void HideAllGui() {
		HZBannerAd.hide();
		headerGui.SetActive(false);
		footerGui.SetActive(false);
		homeGui.SetActive(false);
		multiGui.SetActive(false);
		roomsGui.SetActive(false);
		gameGui.SetActive(false);
		pauseGui.SetActive(false);
		btnPlay.SetActive(false);
		btnHome.SetActive(false);
		ballButtons.SetActive(false);
		ballShow.SetActive(false);
		btnCups.SetActive(false);
		btnBalls.SetActive(false);
		btnStats.SetActive(false);
		bestScoreLabel.gameObject.SetActive(false);
		dailyScoreLabel.gameObject.SetActive(false);
		cupManager.Hide();
		scoreLabel.text = string.Empty;
		countdown.text = string.Empty;
		p1stars.SetActive(false);
		p2stars.SetActive(false);
		panelState = false;
		tutorial.SetActive(false);
		// Snaps the side panel to its closed look without playing the close animation, which
		// matches panelState being set to false above.
		GetChild.Object(panelGui,"Panel").transform.GetComponent<AnimatedAlpha>().alpha = 0;
		GetChild.Object(panelGui,"BtnPanel").transform.localEulerAngles = Vector3.zero;
	}
	
	public void HideTutorial() {
		tutorial.SetActive(false);
		// In duel and online modes the first round was held back while the tutorial showed;
		// dismissing it starts that round with no winner.
		if(MainManager.gameMode != GameModes.Single) {
			RoundEnd();
		}
	}
	
	void ShowBox() {
		HideBoxes();
		bool boxShowed = false;
		// One roll of 0-99 picks the box: below 20 gift, 20-39 rate, 40-79 game offer, otherwise
		// video. When a tier's conditions fail, the lower tiers are tried in turn. For example, a
		// roll of 30 with the rate pack already collected moves on to the game offer, and then to
		// the video box if the offer object is still named "Id".
		if(Time.time - lastBoxTime > 40) {
			int rnd = Random.Range(0,100);
			if(!boxShowed) {
				if(rnd < 20) {
					GetChild.Object(boxes,"BoxGift").SetActive(true);
					lastBoxTime = Time.time;
					boxShowed = true;
				}
			}
			if(!boxShowed) {
				// MainManager.rateShow caps the rate prompt at five showings.
				if(rnd < 40 && MainManager.rateShow < 5) {
					FreePackData rateData = OnlineSettings.GetFreePackWithID("rateUs");
					if(rateData != null && !rateData.collected && rateData.show) {
						// The n0 format adds thousands separators, so 1500 coins prints as "1,500"
						// in an English culture, followed by NGUI colour markup.
						GetChild.Label(boxes,"Balloon","Label").text = string.Format("{0:n0}[FED518]©[-]",rateData.coins);
						GetChild.Object(boxes,"Balloon").SetActive(true);
						GetChild.Object(boxes,"BoxRate").SetActive(true);
						lastBoxTime = Time.time;
						MainManager.rateShow++;
						boxShowed = true;
					}
				}
			}
			if(!boxShowed) {
				if(rnd < 80 && boxGameId.name != "Id") {
					GetChild.Label(boxes,"Balloon","Label").text = string.Format("{0:n0}[FED518]©[-]", boxGamePrize);
					GetChild.Object(boxes,"Balloon").SetActive(true);
					GetChild.Object(boxes,"BoxGame").SetActive(true);
					lastBoxTime = Time.time;
					boxShowed = true;
				}
			}
			if(!boxShowed) {
				// Last fallback. Unlike the rate box, it checks only the show flag and not whether
				// the pack was collected.
				FreePackData videoData = OnlineSettings.GetFreePackWithID("watchVideo");
				if(videoData != null && videoData.show) {
					GetChild.Label(boxes,"Balloon","Label").text = string.Format("{0:n0}[FED518]©[-]",videoData.coins);
					GetChild.Object(boxes,"Balloon").SetActive(true);
					GetChild.Object(boxes,"BoxVideo").SetActive(true);
					lastBoxTime = Time.time;
					boxShowed = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Turns off the balloon and all four boxes, so at most one box is ever visible after ShowBox.
	/// </summary>
	void HideBoxes() {
		GetChild.Object(boxes,"Balloon").SetActive(false);
		GetChild.Object(boxes,"BoxGift").SetActive(false);
		GetChild.Object(boxes,"BoxVideo").SetActive(false);
		GetChild.Object(boxes,"BoxRate").SetActive(false);
		GetChild.Object(boxes,"BoxGame").SetActive(false);
	}
	
	/// <summary>
	/// An interstitial shows only when every gate passes: at least 4 games started, the game has
	/// ended, ads are not removed, the minimum interval since the last ad has passed, and today's
	/// count is under the daily limit.
	/// </summary>
	void ShowAds() {
		if(MainManager.launchCount < 4) {
			return;
		}
		if(!MainManager.gameEnded) {
			return;
		}
		if(UserPrefs.GetBool("AdsHide",false)) {
			return;
		}
		int LastAdShowedTime = UserPrefs.GetInt("LastAdShowedTime",0);
		// Whole seconds since 1970, counted from local time rather than UTC. For example, with the
		// last ad at 1000, an interval of 300 and now at 1200, no ad is shown.
		int NowSec = (int)(System.DateTime.Now - new System.DateTime(1970,1,1)).TotalSeconds;
		// The key includes the short date string, so each calendar day starts a fresh count at
		// zero.
		int DailyAdShow = UserPrefs.GetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString(),0);
		if(LastAdShowedTime + OnlineSettings.ins.settings.interstitialsMinInterval < NowSec && DailyAdShow < OnlineSettings.ins.settings.interstitialsDailyLimit) {
			HZInterstitialAd.show("default");
			UserPrefs.SetInt("DailyAdShow_" + System.DateTime.Now.ToShortDateString(),DailyAdShow+1);
			UserPrefs.SetInt("LastAdShowedTime",NowSec);
		}
	}
	
	/// <summary>
	/// Rewrites the coin and ticket labels from MainManager and syncs the tmp copies to the same
	/// values.
	/// </summary>
	public void RefreshCoin() {
		coinLabel.text = MainManager.playerCoin + "[FED518]©[-]";
		MainManager.tmpCoin = MainManager.playerCoin;
		ticketLabel.text = MainManager.playerTicket + "[5bac2f]®[-]";
		MainManager.tmpTicket = MainManager.playerTicket;
		// Popups that show the ticket count are refreshed only while they are open.
		if(WheelManager.ins.popupState) {
			WheelManager.ins.RefreshTickets();
		}
		if(FindManager.ins.popupState) {
			FindManager.ins.RefreshTickets();
		}
		if(WordManager.ins.popupState) {
			WordManager.ins.RefreshTickets();
		}
	}
	
	public void GotoBall(int id) {
		// ChangePage(Balls) resets selectedBall to currentBall, so the requested id is set and
		// shown again after it.
		ChangePage(Pages.Balls);
		selectedBall = id;
		ShowBall(id);
	}
	
	public void BtnHome() {
		// Restores the time scale, since pausing sets it to zero. The game is marked ended and
		// every coroutine and invoke here and in GameManager is stopped before going Home.
		Time.timeScale = 1f;
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		SoundManager.ins.FadeOutAmbiance();
		SoundManager.ins.FadeInMusic();
		MainManager.gameEnded = true;
		GameManager.ins.StopAllCoroutines();
		GameManager.ins.CancelInvoke();
		StopAllCoroutines();
		CancelInvoke();
		ChangePage(Pages.Home);
	}
	
	/// <summary>
	/// Closes the first open popup in a fixed order and returns. A Wait-type message box takes the
	/// back press without closing. Only when no popup is open does the current page react.
	/// </summary>
	public void BtnBack() {
		//Networking
		if(NetworkManager.ins.popupState) {
			NetworkManager.ins.Close();
			return;
		}
		//Message Box
		if(MessageBox.popupState) {
			if(MessageBox.messageType != MessageBoxTypes.Wait) {
				MessageBox.Close();
			}
			return;
		}
		//Daily Bonus
		if(DailyBonus.ins.popupState) {
			DailyBonus.ins.Close();
			return;
		}
		//Balloon Box
		if(PrizeBox.ins.popupState) {
			PrizeBox.ins.Close();
			return;
		}
		//Store
		if(StoreManager.ins.popupState) {
			StoreManager.ins.Close();
			return;
		}
		//Setting
		if(SettingManager.ins.popupState) {
			SettingManager.ins.Close();
			return;
		}
		//Prize Wheel
		if(WheelManager.ins.popupState) {
			WheelManager.ins.Close();
			return;
		}
		//Stats
		if(StatsManager.ins.popupState) {
			StatsManager.ins.Close();
			return;
		}
		//CupList
		if(cupsList.popupState) {
			cupsList.Close();
			return;
		}
		//Continue
		if(continueBox.popupState) {
			// Back on the continue offer counts as declining it.
			continueBox.BtnNo();
			return;
		}
		//Exit Box
		if(ExitBox.ins.popupState) {
			ExitBox.ins.Close();
			return;
		}
		//Pages
		if(currentPage == Pages.Home) {
			ExitBox.ins.Show();
		} else if(currentPage == Pages.Game) {
			BtnPause();
		} else if(currentPage == Pages.Pause) {
			BtnResume();
		} else if(currentPage == Pages.MultiPlayer) {
			ChangePage(Pages.Rooms);
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		} else {
			ChangePage(Pages.Home);
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
		}
	}
	
	/// <summary>
	/// Works only on the Game page. Online games cannot pause; confirming the warning forfeits the
	/// match.
	/// </summary>
	public void BtnPause() {
		if(currentPage == Pages.Game) {
			if(MainManager.gameMode == GameModes.Multi) {
				MessageBox.Show(Localization.Get("Warning") + "\n" + Localization.Get("EscapeConfirm"),MessageBoxTypes.OkCancel,AlertTypes.Warning);
				MessageBox.messageOk += () => {
					// Puts player 2 one star short of the room target, then reports a miss by
					// player 1. For example, with a target of 3, player2Score becomes 2,
					// GameContinue(1) calls RoundEnd(2), and the increment there reaches 3, so
					// player 2 wins the match.
					player2Score = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score - 1;
					GameContinue(1);
				};
			} else {
				// Single and duel pause by freezing time; BtnResume and ResetGame set it back to
				// 1.
				MainManager.gamePaused = true;
				Time.timeScale = 0f;
				SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
				ChangePage(Pages.Pause);
			}
		}
	}
	
	public void BtnResume() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gamePaused = false;
		Time.timeScale = 1f;
		ChangePage(Pages.Game);
	}
	
	public void BtnBalls() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		ChangePage(Pages.Balls);
	}
	
	public void BtnPlay() {
		GarnodorTools.Analytics.LogScreen("Oyun (Tek)");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gameMode = GameModes.Single;
		PlayGame();
		// Clears the round overlay objects inside gameGui that a previous duel or online match may
		// have left on. Single mode does not turn the 3D stars back on.
		HideRound();
	}
	
	public void BtnPlayDuello() {
		GarnodorTools.Analytics.LogScreen("Oyun (Duello)");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gameMode = GameModes.Duello;
		// A fresh duel resets the round, the scores and the win tallies.
		currentRound = 0;
		player1Score = 0;
		player2Score = 0;
		player1Win = 0;
		player2Win = 0;
		PlayGame();
		// PlayGame may have just started the duel tutorial; in that case HideTutorial starts the
		// first round instead.
		if(!tutorial.activeSelf) {
			RoundEnd(0);
		}
	}	
	
	/// <summary>
	/// Keeps player1Win and player2Win, so the tally shown when the match ends adds up across
	/// replays. There is no tutorial check: the first duel already saved the tutorial as seen.
	/// </summary>
	public void BtnReplayDuello() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gameMode = GameModes.Duello;
		currentRound = 0;
		player1Score = 0;
		player2Score = 0;
		PlayGame();
		RoundEnd(0);
	}
	
	public void BtnPlayMulti() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		MainManager.gameMode = GameModes.Multi;
		Login();
	}
	
	/// <summary>
	/// Single restarts directly and duel goes through BtnReplayDuello; other modes do nothing here.
	/// </summary>
	public void BtnReplay() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		if(MainManager.gameMode == GameModes.Single) {
			PlayGame();
		} else if(MainManager.gameMode == GameModes.Duello) {
			BtnReplayDuello();
		}
	}
	
	public void BtnStore() {
		StoreManager.ins.Show(ListTypes.Coin);
	}
	
	/// <summary>
	/// Toggles the side panel with the sound that matches the direction.
	/// </summary>
	public void BtnPanel() {
		if(panelState) {
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			PanelClose();
		} else {
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			PanelOpen();
		}
	}
	
	/// <summary>
	/// The state guards make PanelOpen and PanelClose safe to call repeatedly without replaying the
	/// animation.
	/// </summary>
	void PanelOpen() {
		if(!panelState) {
			panelGui.animation.Play("PanelOpen");
			panelState = true;
		}
	}
	
	void PanelClose() {
		if(panelState) {
			panelGui.animation.Play("PanelClose");
			panelState = false;
		}
	}
	
	public void BtnSettings() {
		PanelClose();
		SettingManager.ins.Show();
	}

	public void BtnPrizeWheel() {
		WheelManager.ins.Show();
	}
	
	public void BtnStats() {
		StatsManager.ins.Show();
	}
	
	/// <summary>
	/// A winnerId of 0 means no winner and is used to start a match; 1 or 2 gives that side a star
	/// and stops its ball. The roundEnded flag turns repeat calls into no-ops until ResetGame
	/// clears it.
	/// </summary>
	public void RoundEnd(int winnerId = 0) {
		if(!MainManager.roundEnded) {
			MainManager.roundEnded = true;
			GameManager.ins.StopAllCoroutines();
			GameManager.ins.CancelInvoke();
			StopAllCoroutines();
			CancelInvoke();
			p1stars.SetActive(false);
			p2stars.SetActive(false);
			if(winnerId > 0) {
				if(MainManager.gameMode == GameModes.Multi) {
					// Online, the winner is shown by the name already written on that player's
					// label.
					GetChild.Label(gameGui,"Message").text = Localization.Get("Winner") + "\n" + GetChild.Label(gameGui,"Player" + winnerId,"Name").text;
				} else {
					GetChild.Label(gameGui,"Message").text = Localization.Get("Winner") + "\n" + Localization.Get("Player") + " " + winnerId;
				}
				if(winnerId == 1) {
					player1Score++;
					BallController.ins.Stop();
				} else if(winnerId == 2) {
					player2Score++;
					OpponentController.ins.Stop();
				}
			} else {
				GetChild.Label(gameGui,"Message").text = string.Empty;
			}
			StartCoroutine(ResetRound(winnerId));
		}
	}
	
	/// <summary>
	/// Pauses one second after a won round so the winner message can be read; the match-start call
	/// (winnerId 0) runs at once. Ball stats are recorded with the score reached in each round.
	/// </summary>
	IEnumerator ResetRound(int winnerId = 0) {
		if(winnerId > 0) {
			yield return new WaitForSeconds(1f);
		}
		MainManager.AddBallStats(currentBall,Security.score);
		// ShowRound has to be started after ResetGame, because ResetGame stops every coroutine on
		// this component.
		ResetGame();
		StartCoroutine(ShowRound(winnerId));
	}
	
	IEnumerator ShowRound(int winnerId = 0) {
		// The star target is 3 in a duel, or the room's score online.
		int maxScore = 3;
		if(MainManager.gameMode == GameModes.Multi) {
			maxScore = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score;
		}
		GetChild.Label(gameGui,"Message").text = string.Empty;
			
		GetChild.Object(gameGui,"Player1").SetActive(true);
		GetChild.Object(gameGui,"Player1","Shines").SetActive(winnerId == 1);
		GetChild.Sprite(gameGui,"Player1","Frame").color = winnerId == 1 ? Colors.gameYellow : Colors.white;
		GetChild.Object(gameGui,"Player2").SetActive(true);
		GetChild.Object(gameGui,"Player2","Shines").SetActive(winnerId == 2);
		GetChild.Sprite(gameGui,"Player2","Frame").color = winnerId == 2 ? Colors.gameYellow : Colors.white;
		if(MainManager.gameMode == GameModes.Multi) {
			GetChild.Object(gameGui,"Player2","Name").transform.localEulerAngles = Vector3.zero;
			GetChild.Object(gameGui,"Player2","Photo").transform.localEulerAngles = Vector3.zero;
			GetChild.Object(gameGui,"Player1","Info").SetActive(true);
			GetChild.Object(gameGui,"Player2","Info").SetActive(true);
		} else {
			GetChild.Label(gameGui,"Player1","Name").text = Localization.Get("Player") + " 1";
			GetChild.Label(gameGui,"Player2","Name").text = Localization.Get("Player") + " 2";
			// In the local duel, player 2's name and photo are turned upside down; online they
			// stay upright.
			GetChild.Object(gameGui,"Player2","Name").transform.localEulerAngles = new Vector3(0,0,180);
			GetChild.Object(gameGui,"Player2","Photo").transform.localEulerAngles = new Vector3(0,0,180);
			GetChild.Object(gameGui,"Player1","Info").SetActive(false);
			GetChild.Object(gameGui,"Player2","Info").SetActive(false);
		}
		// All five star slots are cleared first, then the first maxScore are turned on and
		// coloured by score. For example, with a target of 3 and player1Score 2, stars 1-2 are
		// full, star 3 is grey, and stars 4-5 stay hidden.
		for(int i = 1; i <= 5; i++) {
			GetChild.Object(gameGui,"Player1","Star" + i).SetActive(false);
			GetChild.Object(gameGui,"Player2","Star" + i).SetActive(false);
			GetChild.Object(p1stars,"p1_star" + i).SetActive(false);
			GetChild.Object(p2stars,"p2_star" + i).SetActive(false);
		}
		for(int i = 1; i <= maxScore; i++) {
			GetChild.Object(gameGui,"Player1","Star" + i).SetActive(true);
			GetChild.Object(gameGui,"Player2","Star" + i).SetActive(true);
			GetChild.Object(p1stars,"p1_star" + i).SetActive(true);
			GetChild.Object(p2stars,"p2_star" + i).SetActive(true);
			if(player1Score >= i) {
				GetChild.Sprite(gameGui,"Player1","Star" + i).spriteName = "star";
				GetChild.Object(p1stars,"p1_star" + i).renderer.material.SetColor("_Color",Colors.white);
			} else {
				GetChild.Sprite(gameGui,"Player1","Star" + i).spriteName = "star_gray";
				GetChild.Object(p1stars,"p1_star" + i).renderer.material.SetColor("_Color",Colors.transparentWhite);
			}
			if(player2Score >= i) {
				GetChild.Sprite(gameGui,"Player2","Star" + i).spriteName = "star";
				GetChild.Object(p2stars,"p2_star" + i).renderer.material.SetColor("_Color",Colors.white);
			} else {
				GetChild.Sprite(gameGui,"Player2","Star" + i).spriteName = "star_gray";
				GetChild.Object(p2stars,"p2_star" + i).renderer.material.SetColor("_Color",Colors.transparentWhite);
			}
		}
		// The match ends when either side reaches the target exactly. Player 1 is checked first.
		if(player1Score == maxScore) {
			player1Win++;
			MainManager.gameEnded = true;
		} else if(player2Score == maxScore) {
			player2Win++;
			MainManager.gameEnded = true;
		}
		
		// The Home and Restart buttons appear only once the match is over.
		GetChild.Object(gameGui,"BtnHome").SetActive(MainManager.gameEnded);
		GetChild.Object(gameGui,"BtnRestart").SetActive(MainManager.gameEnded);

		GetChild.Object(gameGui,"CenterLine").SetActive(true);
		if(MainManager.gameEnded) {
			if(MainManager.gameMode == GameModes.Multi) {
				StartCoroutine(MultiGameOver(winnerId));
				GetChild.Label(gameGui,"Message").text = string.Empty;
			} else {
				BallController.ins.ShowBall(selectedBall);
				OpponentController.ins.HideBall();
				// Shows the running match tally, player 2's wins above player 1's.
				GetChild.Label(gameGui,"Message").text = player2Win + "\n" + player1Win;
				SoundManager.ins.PlayFromPool(AudioType.DAILY_SCORE);
			}
		} else {
			currentRound++;
			if(currentRound > 1) {
				SoundManager.ins.PlayFromPool(AudioType.GAME_OVER);
			}
			if(MainManager.gameMode == GameModes.Multi) {
				// Online rounds start after a 3-2-1 countdown, 0.7 seconds per step and about 2.8
				// seconds in all, and then call GameManager.GameStart.
				yield return new WaitForSeconds(0.7f);
				
				SoundManager.ins.PlayFromPool(AudioType.DUDUKSHORT);
				countdown.text = "3";
				countdown.gameObject.animation.Play();
				yield return new WaitForSeconds(0.7f);
				SoundManager.ins.PlayFromPool(AudioType.DUDUKSHORT);
				countdown.text = "2";
				countdown.gameObject.animation.Play();
				yield return new WaitForSeconds(0.7f);
				SoundManager.ins.PlayFromPool(AudioType.DUDUKSHORT);
				countdown.text = "1";
				countdown.gameObject.animation.Play();
				yield return new WaitForSeconds(0.7f);
				
				GameManager.ins.GameStart();
			}
		}
	}
	
	/// <summary>
	/// Hides the between-rounds overlay. The 3D star rows come back only for two-player modes.
	/// </summary>
	public void HideRound() {
		GetChild.Object(gameGui,"CenterLine").SetActive(false);
		GetChild.Object(gameGui,"BtnHome").SetActive(false);
		GetChild.Object(gameGui,"BtnRestart").SetActive(false);
		GetChild.Object(gameGui,"Player1").SetActive(false);
		GetChild.Object(gameGui,"Player2").SetActive(false);
		GetChild.Label(gameGui,"Message").text = string.Empty;
		if(MainManager.gameMode != GameModes.Single) {
			p1stars.SetActive(true);
			p2stars.SetActive(true);
		}
	}
	
	/// <summary>
	/// launchCount counts games started and is checked by ShowAds, so the first three games get no
	/// interstitial. The continue count is reset for each new run.
	/// </summary>
	public void PlayGame() {
		MainManager.launchCount++;
		continueBox.continueCount = 0;
		ResetGame();
		ChangePage(Pages.Game);
		GameManager.ins.Cheer();
		SoundManager.ins.FadeOutMusic();
		SoundManager.ins.FadeInAmbiance();
	}
	
	/// <summary>
	/// Clears the end, pause and round flags and rearms the player's ball; the opponent's ball is
	/// rearmed only in two-player modes. It also stops this component's coroutines and invokes.
	/// </summary>
	public void ResetGame() {
		Time.timeScale = 1f;
		Security.score = 0;
		Security.coin = 0;
		scoreLabel.text = string.Empty;
		MainManager.gameEnded = false;
		MainManager.gamePaused = false;
		MainManager.roundEnded = false;
		GameManager.ins.ResetGame();
		BallController.ins.ReadyToGame();
		CancelInvoke();
		StopAllCoroutines();
		if(MainManager.gameMode == GameModes.Multi || MainManager.gameMode == GameModes.Duello) {
			OpponentController.ins.ReadyToGame();
		}
	}
	
	/// <summary>
	/// playerId is the side that missed. In two-player modes the other side wins the round, so
	/// GameContinue(1) gives the round to player 2. In single mode, a score below 10 ends the run
	/// and 10 or more offers a continue.
	/// </summary>
	public void GameContinue(int playerId) {
		SoundManager.ins.PlayFromPool(AudioType.DUDUKEND);
		if(MainManager.gameMode == GameModes.Single) {
			if(Security.score < 10) {
				GameEnd();
			} else {
				continueBox.Show();
			}
		} else if(MainManager.gameMode == GameModes.Duello) {
			RoundEnd(playerId == 1 ? 2 : 1);
		} else if(MainManager.gameMode == GameModes.Multi) {
			RoundEnd(playerId == 1 ? 2 : 1);
		}
	}
	
	public void GameEnd() {
		// Repeat calls are ignored once the game is marked ended.
		if(MainManager.gameEnded) {
			return;
		}
		SoundManager.ins.PlayFromPool(AudioType.MISS);
		SoundManager.ins.FadeOutAmbiance();
		MainManager.gameEnded = true;
		GameManager.ins.StopAllCoroutines();
		GameManager.ins.CancelInvoke();
		StopAllCoroutines();
		CancelInvoke();
		// Runs after gameEnded is set to true, which ShowAds requires.
		ShowAds();
		StartCoroutine(GameOver(true));
	}
	
	/// <summary>
	/// Counts the final score up on the home layout, shows cups every fifth point, flies a record
	/// score into the best or daily label, and then shows the cup prize. Each wait first checks
	/// that the page is still GameOver and ends the coroutine otherwise.
	/// </summary>
	public IEnumerator GameOver(bool delay = false) {
		if(delay) {
			yield return new WaitForSeconds(1f);
		}
		GameManager.ins.ResetGame();
		ChangePage(Pages.GameOver);
		int newScore = Security.score;
		int bestScore = StatsManager.ins.GetHighScore();
		int dailyScore = StatsManager.ins.GetDailyScore();
		int tmpScore = 0;
		int cupNo = -1;
		// The count-up speed scales with the score and is clamped. For example, a score of 20
		// gives 0.15 seconds per cup step and 0.045 seconds per other step; a score of 0 gives
		// float infinity, which clamps to 0.8.
		float animSpeed = 3f / newScore;
		animSpeed = Mathf.Clamp(animSpeed,0.1f,0.8f);
		// Counts the cups earned: one for each multiple of 5 above 5. For example, a score of 23
		// passes 10, 15 and 20, so cupNo ends at 2; any score below 10 leaves it at -1.
		while(tmpScore <= newScore) {
			if(tmpScore > 5 && (tmpScore % 5) == 0) {
				cupNo++;
			}
			tmpScore++;
		}
		// The cup coins are credited at once, before the animation; the prize popup at the end
		// uses the same GetCupPrize amount.
		MainManager.playerCoin += GetCupPrize(cupNo);
		tmpScore = 0;
		cupNo = -1;
		// These labels still show the stored records, because SetScore runs only afterward.
		bestScoreLabel.text = StatsManager.ins.GetHighScore().ToString();
		dailyScoreLabel.text = StatsManager.ins.GetDailyScore().ToString();
		// Moves the end-score label back to its origin, since a previous record animation moved
		// it.
		endScoreLabel.transform.localPosition = Vector3.zero;
		
		StatsManager.ins.SetScore(newScore);
		MainManager.AddBallStats(currentBall,newScore);
		ShowBox();
		GarnodorTools.Analytics.LogEvent("Oyun","Bitti",newScore.ToString());
		while(tmpScore <= newScore) {
			endScoreLabel.text = tmpScore.ToString();
			if(tmpScore > 5 && (tmpScore % 5) == 0) {
				SoundManager.ins.PlayFromPool(AudioType.BONUS);
				cupNo++;
				// cupNo rises again step by step, so the cup shown matches the score reached so
				// far.
				cupManager.GoCup(cupNo);
				if(currentPage == Pages.GameOver) {
					yield return new WaitForSeconds(animSpeed);
				} else {
					yield break;
				}
			} else {
				if(currentPage == Pages.GameOver) {
					yield return new WaitForSeconds(animSpeed * 0.3f);
				} else {
					yield break;
				}
			}
			tmpScore++;
		}
		bool cupShowed = false;
		if(newScore > bestScore) {
			if(currentPage == Pages.GameOver) {
				yield return new WaitForSeconds(1f);
			} else {
				yield break;
			}
			// An earned cup counts as shown; otherwise the result is whatever ShowCurrentCup
			// reports.
			cupShowed = cupNo == -1 ? cupManager.ShowCurrentCup() : true;
			cupManager.GoCenter();
			while(Vector3.Distance(bestScoreLabel.transform.position,endScoreLabel.transform.position) > 0.01f) {
				// Moves the label at 3 world units per second until it is within 0.01 of the
				// target label.
				endScoreLabel.transform.position = Vector3.MoveTowards(endScoreLabel.transform.position,bestScoreLabel.transform.position,Time.deltaTime * 3);
				if(currentPage == Pages.GameOver) {
					yield return new WaitForEndOfFrame();
				} else {
					yield break;
				}
			}
			scoreFireworks.Play();
			bestScoreLabel.text = endScoreLabel.text;
			// A new best also counts as a new daily score.
			if(newScore > dailyScore) {
				dailyScoreLabel.text = endScoreLabel.text;
			}
			endScoreLabel.text = string.Empty;
			SoundManager.ins.PlayFromPool(AudioType.BEST_SCORE);
			SoundManager.ins.PlayFromPool(AudioType.WOWCHEERS);
			// Music returns after a delay, and StartMusic only fades it in if the game is still
			// over, so a quick replay keeps the ambiance.
			if(currentPage != Pages.Game) {
				Invoke("StartMusic",3f);
			}
		} else if(newScore > dailyScore) {
			if(currentPage == Pages.GameOver) {
				yield return new WaitForSeconds(1f);
			} else {
				yield break;
			}
			cupShowed = cupNo == -1 ? cupManager.ShowCurrentCup() : true;
			cupManager.GoCenter();
			while(Vector3.Distance(dailyScoreLabel.transform.position,endScoreLabel.transform.position) > 0.01f) {
				endScoreLabel.transform.position = Vector3.MoveTowards(endScoreLabel.transform.position,dailyScoreLabel.transform.position,Time.deltaTime * 3);
				if(currentPage == Pages.GameOver) {
					yield return new WaitForEndOfFrame();
				} else {
					yield break;
				}
			}
			scoreFireworks.Play();
			dailyScoreLabel.text = endScoreLabel.text;
			endScoreLabel.text = string.Empty;
			SoundManager.ins.PlayFromPool(AudioType.DAILY_SCORE);
			SoundManager.ins.PlayFromPool(AudioType.WOWCHEERS);
			if(currentPage != Pages.Game) {
				Invoke("StartMusic",2f);
			}
		} else {
			scoreFireworks.Play();
			SoundManager.ins.PlayFromPool(AudioType.GAME_OVER);
			// With no new record and no cup earned, the cup display is hidden and recentred.
			if(cupNo == -1) {
				cupManager.Hide();
				cupManager.GoCenter();
			}
			if(currentPage == Pages.GameOver) {
				yield return new WaitForSeconds(1f);
			} else {
				yield break;
			}
			if(cupNo >= 0) {
				endScoreLabel.text = string.Empty;
				cupShowed = true;
				cupManager.GoCenter();
			}
			if(currentPage != Pages.Game) {
				Invoke("StartMusic",1f);
			}
		}
		
		// Either the cups button or the current ball preview ends up visible.
		if(cupShowed) {
			btnCups.SetActive(true);
		} else {
			btnBalls.SetActive(true);
			selectedBall = currentBall;
			ShowBall(selectedBall);
			ballShow.SetActive(true);
		}
		
		// The prize popup appears only when a cup was earned, and the UserPrefs key Cup<n> counts
		// how many times that cup was won.
		if(cupNo >= 0) {
			if(currentPage == Pages.GameOver) {
				yield return new WaitForSeconds(0.5f);
			} else {
				yield break;
			}
			WheelItem prize = new WheelItem();
			prize.prizeType = PrizeTypes.Coin;
			prize.prize = GetCupPrize(cupNo);
			UserPrefs.SetInt("Cup" + cupNo,UserPrefs.GetInt("Cup" + cupNo,0) + 1);
			PrizeBox.ins.Show(prize,false);
		}
	}
	
	/// <summary>
	/// Cups 0-10 come from the table; each cup past the last adds 250 to the top prize. For
	/// example, GetCupPrize(13) is 5000 + 3 × 250 = 5750, and a negative cup gives 0.
	/// </summary>
	public int GetCupPrize(int cupNo) {
		if(cupNo < 0) {
			return 0;
		}
		int[] cupPrizes = {100,400,700,1000,1400,1800,2300,2800,3500,4300,5000};
		int aboveId = cupNo > cupPrizes.Length - 1 ? cupPrizes.Length - 1 : cupNo;
		int prize = cupPrizes[aboveId];
		if(cupNo > aboveId) {
			prize += ((cupNo - aboveId) * 250);
		}
		return prize;
	}
	
	void StartMusic() {
		// Skipped if a new game started during the delay.
		if(MainManager.gameEnded) {
			SoundManager.ins.FadeInMusic();
		}
	}
	
	/// <summary>
	/// Re-applies the localized profile texts, and rebuilds the notifications only if they are
	/// enabled (the default is on).
	/// </summary>
	public void LanguageChanged() {
		RefreshProfile();
		if(UserPrefs.GetBool("Notifications",true)) {
			MainManager.SetupAllNotifications();
		}
	}
	
	/// <summary>
	/// Shows ball id in the 3D view and sets the ball page controls. Owned balls show their play
	/// and goal stats and the select button; locked balls show the coin price and, when they have a
	/// store product, the buy button.
	/// </summary>
	public void ShowBall(int id) {
		BallController.ins.ShowBall(id);
		GetChild.Label(ballButtons,"Name").text = Localization.Get("Ball") + " " + (id + 1);
		// Balls with an index above 24 carry the premium badge.
		GetChild.Object(ballButtons,"Premium").SetActive(id > 24);
		if(BallController.ins.balls[id].available) {
			GetChild.Object(ballButtons,"BtnSelect").SetActive(true);
			GetChild.Object(ballButtons,"BtnBuy").SetActive(false);
			GetChild.Object(ballButtons,"BtnCoin").SetActive(false);
			GetChild.Object(ballButtons,"LabelPlay").SetActive(true);
			GetChild.Object(ballButtons,"TotalPlay").SetActive(true);
			GetChild.Object(ballButtons,"LabelGoal").SetActive(true);
			GetChild.Object(ballButtons,"TotalGoal").SetActive(true);
			GetChild.Label(ballButtons,"TotalPlay").text = MainManager.GetBallTotalPlay(id).ToString();
			GetChild.Label(ballButtons,"TotalGoal").text = MainManager.GetBallTotalGoal(id).ToString();
		} else {
			GetChild.Object(ballButtons,"LabelPlay").SetActive(false);
			GetChild.Object(ballButtons,"TotalPlay").SetActive(false);
			GetChild.Object(ballButtons,"LabelGoal").SetActive(false);
			GetChild.Object(ballButtons,"TotalGoal").SetActive(false);
			GetChild.Object(ballButtons,"BtnSelect").SetActive(false);
			GetChild.Object(ballButtons,"BtnCoin").SetActive(true);
			GetChild.Label(ballButtons,"BtnCoin","Label").text = string.Format("{0:n0}©",BallController.ins.balls[id].price) ;
			if(BallController.ins.balls[id].product != string.Empty) {
				GetChild.Object(ballButtons,"BtnBuy").SetActive(true);
				// Uses the store's price text once its product info is loaded; until then the
				// button shows the localized "Buy".
				if(StoreManager.ins.productInfos != null && StoreManager.ins.productInfos[BallController.ins.balls[id].product] != null) {
					GetChild.Label(ballButtons,"BtnBuy","Label").text = StoreManager.ins.productInfos[BallController.ins.balls[id].product].price;
				} else {
					GetChild.Label(ballButtons,"BtnBuy","Label").text = Localization.Get("Buy");
				}
			} else {
				GetChild.Object(ballButtons,"BtnBuy").SetActive(false);
			}
		}
	}
	
	public void BtnNext() {
		// Wraps from the last ball back to the first.
		selectedBall++;
		if(selectedBall > (BallController.ins.balls.Length - 1)) {
			selectedBall = 0;
		}
		ShowBall(selectedBall);
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
	}
	
	public void BtnPrev() {
		// Wraps from the first ball to the last.
		selectedBall--;
		if(selectedBall < 0) {
			selectedBall = BallController.ins.balls.Length - 1;
		}
		ShowBall(selectedBall);
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
	}
	
	public void BtnBallSelect() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		// Only here is the browsed ball made current and saved to UserPrefs.
		currentBall = selectedBall;
		UserPrefs.SetInt("CurrentBall",currentBall);
		GarnodorTools.Analytics.LogEvent("Toplar","Seçildi",currentBall.ToString());
		ChangePage(Pages.Home);
	}
	
	/// <summary>
	/// Spends coins to unlock the browsed ball and makes it the current ball in memory. If the
	/// player has too few coins, confirming the message box opens the coin store.
	/// </summary>
	public void BtnBallCoin() {
		if(MainManager.playerCoin >= BallController.ins.balls[selectedBall].price) {
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.playerCoin -= BallController.ins.balls[selectedBall].price;
			currentBall = selectedBall;
			RefreshCoin();
			UnlockCurrentBall();
			GarnodorTools.Analytics.LogEvent("Toplar","Satın Alındı (Coin)",BallController.ins.balls[selectedBall].name);
		} else {
			MessageBox.Show("NotEnoughCoins",MessageBoxTypes.YesNo,AlertTypes.Warning);
			MessageBox.messageOk += () => {
				StoreManager.ins.Show(ListTypes.Coin);
			};
		}
	}
	
	/// <summary>
	/// Starts an in-app purchase for the browsed ball's product; nothing is unlocked here.
	/// </summary>
	public void BtnBallBuy() {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		StoreManager.ins.ProductPurchase(BallController.ins.balls[selectedBall].product);
	}
	
	/// <summary>
	/// Unlocks the browsed ball, switches the buttons to select, and counts the unlock.
	/// Achievements unlock at 3, 5 and 10 unlocked balls; each later unlock asks for them again.
	/// </summary>
	public void UnlockCurrentBall() {
		BallController.ins.balls[selectedBall].Unlock();
		GetChild.Object(ballButtons,"BtnSelect").SetActive(true);
		GetChild.Object(ballButtons,"BtnBuy").SetActive(false);
		GetChild.Object(ballButtons,"BtnCoin").SetActive(false);
		int unlockedBall = UserPrefs.GetInt("UnlockedBall",0) + 1;
		UserPrefs.SetInt("UnlockedBall",unlockedBall);
		if(unlockedBall >= 3) {
			PlayCenter.unlockAchievement(Achievements.KOLLEKSIYONCU_BRONZ);
		}
		if(unlockedBall >= 5) {
			PlayCenter.unlockAchievement(Achievements.KOLLEKSIYONCU_GUMUS);
		}
		if(unlockedBall >= 10) {
			PlayCenter.unlockAchievement(Achievements.KOLLEKSIYONCU_ALTIN);
		}
	}
	
	/// <summary>
	/// Ignores the product argument and unlocks whichever ball is currently browsed.
	/// </summary>
	public void UnlockBall(string product) {
		UnlockCurrentBall();
	}
	
	/// <summary>
	/// Signs out and restores the default photo and sign-in text when signed in; otherwise clears
	/// the refusal flag and starts interactive sign-in.
	/// </summary>
	public void BtnGoogleLogin() {
		if(PlayCenter.IsSignedIn()) {
			SoundManager.ins.PlayFromPool(AudioType.UI_BACK);
			PlayCenter.SignOut();
			GetChild.Texture(googlePlusObj,"Photo").mainTexture = googlePlusTexture;
			GetChild.Label(googlePlusObj,"Label").text = Localization.Get("Signin");
		} else {
			SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
			MainManager.rejectedSignIn = false;
			PlayCenter.Authenticate();
		}
	}
	
	public void BtnGift() {
		HideBoxes();
		WheelManager.ins.Show();
		// The gift box opens the wheel and spins it at once.
		WheelManager.ins.Spin();
	}
	
	public void BtnVideo() {
		HideBoxes();
		StoreManager.ins.BtnVideo();
	}
	
	public void BtnRate() {
		HideBoxes();
		StoreManager.ins.BtnRate();
	}
	
	/// <summary>
	/// Passes the clicked offer object to the store, then rebuilds the store's free and game
	/// offers.
	/// </summary>
	public void BtnGame(GameObject id) {
		HideBoxes();
		StoreManager.ins.BtnGameOffers(id);
		StoreManager.ins.SetFreeAndGameOffers();
	}
	
	/// <summary>
	/// Opens the app market's search for the publisher's other games.
	/// </summary>
	public void BtnMoreGames() {
		Application.OpenURL("market://search?q=pub:Garnodor");
		GarnodorTools.Analytics.LogEvent("Menu Butonları","Diğer Oyunlar");
	}
	
	public void BtnAchievements() {
		GarnodorTools.Analytics.LogEvent("Menu Butonları","Başarılar");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PanelClose();
		PlayCenter.ShowAchievements();
	}

	public void BtnLeaderBoard() {
		GarnodorTools.Analytics.LogEvent("Menu Butonları","Skor Tablosu");
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		PanelClose();
		PlayCenter.ShowLeaderboard(Leaderboards.Goals);
	}
	
	/// <summary>
	/// Each handler is added here and removed in OnDisable, so re-enabling the component never
	/// doubles the subscriptions.
	/// </summary>
	void OnEnable() {
		Prime31.GPGManager.authenticationSucceededEvent += AuthenticationSucceeded;
		Prime31.GPGManager.authenticationFailedEvent += AuthenticationFailed;
		Prime31.GPGManager.userSignedOutEvent += SignOutSucceeded;
	}
	
	void OnDisable() {
		Prime31.GPGManager.authenticationSucceededEvent -= AuthenticationSucceeded;
		Prime31.GPGManager.authenticationFailedEvent -= AuthenticationFailed;
		Prime31.GPGManager.userSignedOutEvent -= SignOutSucceeded;
	}
	
	/// <summary>
	/// Fetches the settings again after a successful sign-in.
	/// </summary>
	void AuthenticationSucceeded(string param) {
		MainManager.rejectedSignIn = false;
		RefreshProfile();
		OnlineSettings.ins.UpdateSettings();
	}
	
	void AuthenticationFailed(string param) {
		// Start checks this flag and skips silent sign-in while it is set.
		MainManager.rejectedSignIn = true;
		RefreshProfile();
	}
	
	void SignOutSucceeded() {
		MainManager.rejectedSignIn = true;
		RefreshProfile();
	}
	
	/// <summary>
	/// Puts the player's name, level, flag and photos into the sign-in button, the in-game player 1
	/// slot and the lobby player 1 slot. When signed in, the name comes from the Play Games player
	/// info and the avatar downloads in the background.
	/// </summary>
	public void RefreshProfile() {
		if(PlayCenter.IsSignedIn()) {
			MainManager.playerName = Prime31.PlayGameServices.getLocalPlayerInfo().name;
			GetChild.Label(googlePlusObj,"Label").text = MainManager.playerName;
			GetChild.Object(googlePlusObj,"Logout").SetActive(true);
			StartCoroutine(DownloadGooglePlusPhoto());
		} else {
			if(googlePlusTexture != null) {
				GetChild.Texture(googlePlusObj,"Photo").mainTexture = googlePlusTexture;
				GetChild.Texture(gameGui,"Player1","Photo").mainTexture = googlePlusTexture;
			}
			GetChild.Label(googlePlusObj,"Label").text = Localization.Get("Signin");
			GetChild.Object(googlePlusObj,"Logout").SetActive(false);
		}
		GetChild.Label(googlePlusObj,"StarLabel").text = MainManager.playerLevel.ToString();
		GameObject player1 = GetChild.Object(gameGui,"Player1");
		GetChild.Label(player1,"Name").text = MainManager.playerName;
		GetChild.Label(player1,"Info","LevelLabel").text = MainManager.playerLevel.ToString();
		// The country code, lowercased, is used as the flag sprite name; an empty code falls back
		// to "a1".
		GetChild.Sprite(player1,"Info","Flag").spriteName = OnlineSettings.ins.settings.countryCode != string.Empty ? OnlineSettings.ins.settings.countryCode.ToLower() : "a1";
		GetChild.Label(multiGui,"Player1","Name").text = MainManager.playerName;
		GetChild.Label(multiGui,"Player1","LevelLabel").text = MainManager.playerLevel.ToString();
		GetChild.Sprite(multiGui,"Player1","Flag").spriteName = OnlineSettings.ins.settings.countryCode != string.Empty ? OnlineSettings.ins.settings.countryCode.ToLower() : "a1";
		RefreshProfilePhotos();
	}
	
	IEnumerator DownloadGooglePlusPhoto() {
		if(PlayCenter.IsSignedIn()) {
			// Downloads the avatar from the player's URL; on error the old texture stays.
			WWW photo = new WWW(Prime31.PlayGameServices.getLocalPlayerInfo().avatarUrl);
			yield return photo;
			if(photo.error == null) {
				UITexture photoObj = GetChild.Texture(googlePlusObj,"Photo");
				photoObj.mainTexture = photo.texture;
				// Forces the photo to 50 × 50 whatever the downloaded size.
				photoObj.width = 50;
				photoObj.height = 50;
			}
			// Runs whether or not the download worked, copying the sign-in photo into the game and
			// lobby slots.
			RefreshProfilePhotos();
		}
	}
	
	public void BtnRoom(GameObject button) {
		SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);
		// The button's object name is the room index; int.Parse throws if the name is not a
		// number.
		int roomIndex = int.Parse(button.name);
		if(MultiPlayer.ins.CheckRoom(roomIndex)) {
			// A room the player can enter still needs enough level; otherwise the button shows the
			// required star count in place of %1. A room that fails CheckRoom starts a purchase of
			// its product.
			if(MainManager.playerLevel < MultiPlayer.ins.Rooms[roomIndex].stars) {
				GetChild.Object(button,"message").SetActive(true);
				GetChild.Label(button,"message","label").text = Localization.Get("NotEnoughStar").Replace("%1","[FFD500]" + MultiPlayer.ins.Rooms[roomIndex].stars.ToString() + "[-]");
			} else {
				MultiPlayer.ins.currentRoom = roomIndex;
				Lobby();
			}
		} else {
			StoreManager.ins.ProductPurchase(MultiPlayer.ins.Rooms[roomIndex].product);
		}
	}
	
	public void Login() {
		ChangePage(Pages.Rooms);
		MultiPlayer.ins.RoomList();
	}
	
	/// <summary>
	/// Resets the lobby to the waiting state for the chosen room and starts matchmaking.
	/// </summary>
	public void Lobby() {
		opponentPhoto.Reset();
		ChangePage(Pages.MultiPlayer);
		GetChild.Object(multiGui,"Player1","Winner").SetActive(false);
		GetChild.Object(multiGui,"Player2","Winner").SetActive(false);
		GetChild.Object(multiGui,"Player1","Shines").SetActive(false);
		GetChild.Object(multiGui,"Player2","Shines").SetActive(false);
		GetChild.Object(multiGui,"Player1","CoinParticle").SetActive(false);
		GetChild.Object(multiGui,"Player2","CoinParticle").SetActive(false);
		GetChild.Sprite(multiGui,"Player1","Frame").color = Colors.white;
		GetChild.Sprite(multiGui,"Player2","Frame").color = Colors.white;
		GetChild.Label(multiGui,"Versus","Prize").text = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].prize + "©";
		// Picks the highest cup whose prize does not exceed the room prize. For example, a room
		// prize of 1500 stops at i = 4 (1400), giving cup_4; a prize under 100 leaves the sprite
		// unchanged.
		for(int i = 10; i >= 0; i--) {
			if(MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].prize >= GetCupPrize(i)) {
				GetChild.Sprite(multiGui,"Versus","Cup").spriteName = "cup_" + i;
				GetChild.Sprite(multiGui,"Versus","Cup").MakePixelPerfect();
				break;
			}
		}
		GetChild.Label(multiGui,"Player2","Name").text = Localization.Get("WaitingPlayer");
		GetChild.Label(multiGui,"Player2","LevelLabel").text = "0";
		GetChild.Sprite(multiGui,"Player2","Flag").spriteName = "a1";
		int maxScore = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score;
		// Both star rows start empty against the room's target.
		p1MpStars.SetStars(0,maxScore);
		p2MpStars.SetStars(0,maxScore);
		MultiPlayer.ins.FindGame();
	}
	
	/// <summary>
	/// Fills the opponent's name, level and flag into both the in-game and lobby slots.
	/// </summary>
	public void MultiGameFound() {
		SoundManager.ins.PlayFromPool(AudioType.UI_POPUP);
		GameObject player2 = GetChild.Object(gameGui,"Player2");
		GetChild.Label(player2,"Name").text = MultiPlayer.ins.currentGame.name;
		GetChild.Label(player2,"Info","LevelLabel").text = MultiPlayer.ins.currentGame.level.ToString();
		GetChild.Sprite(player2,"Info","Flag").spriteName = MultiPlayer.ins.currentGame.country != string.Empty ? MultiPlayer.ins.currentGame.country.ToLower() : "a1";
		GetChild.Label(multiGui,"Player2","Name").text = MultiPlayer.ins.currentGame.name;
		GetChild.Label(multiGui,"Player2","LevelLabel").text = MultiPlayer.ins.currentGame.level.ToString();
		GetChild.Sprite(multiGui,"Player2","Flag").spriteName = MultiPlayer.ins.currentGame.country != string.Empty ? MultiPlayer.ins.currentGame.country.ToLower() : "a1";
		// Shows the default photo until RefreshProfilePhotos finds the opponent's texture.
		opponentPhoto.SetPhoto(opponentPhoto.defaultPhoto);
		GarnodorTools.Analytics.LogEvent("Çoklu Oyun",MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].name,"Oda " + MultiPlayer.ins.currentRoom);
		// The match starts two seconds later unless the Rooms page cancels it.
		Invoke("StartMultiPlay",2f);
	}
	
	void StartMultiPlay() {
		GarnodorTools.Analytics.LogScreen("Oyun (Multi)");
		// Resets the round and scores but not the win tallies.
		currentRound = 0;
		player1Score = 0;
		player2Score = 0;
		PlayGame();
		if(!tutorial.activeSelf) {
			// While the tutorial is showing, HideTutorial starts the first round instead.
			RoundEnd(0);
		}
	}
	
	/// <summary>
	/// Shows the online result on the lobby page, adjusts level and coins, then animates the stars
	/// and prize before returning to the room list.
	/// </summary>
	IEnumerator MultiGameOver(int winnerId) {
		SoundManager.ins.FadeOutAmbiance();
		ChangePage(Pages.MultiPlayer); //Odadan çıkılmadan kapanmasın diye
		GetChild.Object(multiGui,"Player1","Winner").SetActive(winnerId == 1);
		GetChild.Object(multiGui,"Player2","Winner").SetActive(winnerId == 2);
		GetChild.Object(multiGui,"Player1","Shines").SetActive(winnerId == 1);
		GetChild.Object(multiGui,"Player2","Shines").SetActive(winnerId == 2);
		GetChild.Sprite(multiGui,"Player1","Frame").color = winnerId == 1 ? Colors.gameYellow : Colors.white;
		GetChild.Sprite(multiGui,"Player2","Frame").color = winnerId == 2 ? Colors.gameYellow : Colors.white;
		
		int maxScore = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score;
		p1MpStars.SetStars(player1Score,maxScore);
		p2MpStars.SetStars(player2Score,maxScore);
		
		if(winnerId == 1) {
			// A win adds the room score times its factor to the level and pays the prize; a loss
			// subtracts the room score. For example, with a score of 3 and a factor of 2, a win
			// gives +6 and a loss gives -3.
			MainManager.playerLevel += MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score * MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].factor;
			MainManager.playerCoin += MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].prize;
		} else {
			MainManager.playerLevel -= MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].score;
		}
		// The new coin and level values are shown right away, before the animation.
		RefreshCoin();
		RefreshProfile();
		ShowAds();
		yield return new WaitForSeconds(0.5f);
		
		if(winnerId == 1) {
			p1MpStars.WinStars();
			SoundManager.ins.PlayFromPool(AudioType.BEST_SCORE);
			yield return new WaitForSeconds(1f);
			GetChild.Object(multiGui,"Player1","CoinParticle").SetActive(true);
			SoundManager.ins.PlayFromPool(AudioType.UI_COIN_CHARGING);
			UILabel prizeLabel = GetChild.Label(multiGui,"Versus","Prize");
			int prize = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].prize;
			// Counts the prize label down from the full amount to 0 over 100 frames.
			for(float i = 1; i <= 100; i += 1) {
				prizeLabel.text = (int)Mathf.Lerp(prize,0,i / 100f) + "©";
				yield return new WaitForEndOfFrame();
			}
		} else {
			p1MpStars.LoseStars();
			SoundManager.ins.PlayFromPool(AudioType.MISS);
		}
		
		yield return new WaitForSeconds(1f);
		
		if(winnerId == 1) {
			p2MpStars.LoseStars();
		} else {
			p2MpStars.WinStars();
			yield return new WaitForSeconds(1f);
			GetChild.Object(multiGui,"Player2","CoinParticle").SetActive(true);
			SoundManager.ins.PlayFromPool(AudioType.UI_COIN_CHARGING);
			UILabel prizeLabel = GetChild.Label(multiGui,"Versus","Prize");
			int prize = MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].prize;
			for(float i = 1; i <= 100; i += 1) {
				prizeLabel.text = (int)Mathf.Lerp(prize,0,i / 100f) + "©";
				yield return new WaitForEndOfFrame();
			}
		}
		// Returning to Rooms stops this component's coroutines, so this is the coroutine's last
		// step.
		yield return new WaitForSeconds(3f);
		ChangePage(Pages.Rooms);
	}
	
	/// <summary>
	/// Uses the opponent's downloaded texture online when it exists, otherwise the default photo,
	/// with the sign-in placeholder in the game slot. Player 1's slots always copy the current
	/// sign-in photo.
	/// </summary>
	public void RefreshProfilePhotos() {
		if(MainManager.gameMode == GameModes.Multi && MultiPlayer.ins.currentGame != null && MultiPlayer.ins.currentGame.photoTex != null) {
			opponentPhoto.SetPhoto(MultiPlayer.ins.currentGame.photoTex);
			GetChild.Texture(gameGui,"Player2","Photo").mainTexture = MultiPlayer.ins.currentGame.photoTex;
		} else {
			opponentPhoto.SetPhoto(opponentPhoto.defaultPhoto);
			GetChild.Texture(gameGui,"Player2","Photo").mainTexture = googlePlusTexture;
		}
		GetChild.Texture(multiGui,"Player1","Photo").mainTexture = GetChild.Texture(googlePlusObj,"Photo").mainTexture;
		GetChild.Texture(gameGui,"Player1","Photo").mainTexture = GetChild.Texture(googlePlusObj,"Photo").mainTexture;
	}
}
