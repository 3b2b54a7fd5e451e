/*
 * Client side of the online mode: it posts commands to one server endpoint for the room list,
 * matchmaking, saving a played round and keep-alive pings. Matchmaking fills currentGame with an
 * opponent's per-round seeds and recorded events. GameManager reads those to build the round, and
 * GetNextData replays the events by time. During a round AddData records local events and uploads
 * them once, at the first Out or Stopper event. Update, maintenance and connection replies send
 * the player home, and each of these stops the ping loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;


/// <summary>
/// Opponent game as deserialized from the server's JSON; gameSeed and gameData are indexed by round
/// minus one, and DownloadProfilePicture fills photoTex later.
/// </summary>
[Serializable]
public class MultiGame
{
    public int roomId;
    public int userId;
    public int level;
    public string name;
    public string country;
    public string photoUrl;
    public Texture2D photoTex;
    public int ballId;
    public int[] gameSeed;
	public List<GameData>[] gameData;
}

public class MultiPlayer : MonoBehaviour
{
    public MultiGame currentGame;

    public GameObject roomList;
    public GameObject roomItem;

    public UILabel roomLabel;

    /// <summary>
    /// Last room list from the server; it is indexed by currentRoom and by the game's roomId.
    /// </summary>
    public RoomInfo[] Rooms;

    public int currentRoom;

    /// <summary>
    /// Negation of the seed passed to StartGame; SendGame uploads this value.
    /// </summary>
    public int currentSeed;

    public Color[] roomColors;

    [HideInInspector]
    public bool roomsListed;

    [HideInInspector]
    public bool isConnected;

    /// <summary>
    /// Events of the round in progress, reset by StartGame; currentData is the replay cursor into
    /// the opponent's events for the round.
    /// </summary>
    List<GameData> recordData;
    int currentData;
    float gameDuration;
    float gameDifficulty;
    /// <summary>
    /// Set by SendGame so a round is uploaded at most once.
    /// </summary>
    bool gameSended;

    private static MultiPlayer _ins;
    public static MultiPlayer ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<MultiPlayer>();
            }
            return _ins;
        }
    }

    void Start()
    {
        roomItem.SetActive(false);
    }

    /// <summary>
    /// Called at each round start. It clears the recording and the replay cursor and restarts the
    /// ping loop after stopping any earlier one. The string forms of StartCoroutine and
    /// StopCoroutine are needed for that stop to work.
    /// </summary>
    public void StartGame(int seed)
    {
        gameSended = false;
        currentData = 0;
        currentSeed = -seed;

		recordData = new List<GameData>();
        StopCoroutine("SendPing");
        StartCoroutine("SendPing");
    }

    /// <summary>
    /// Every event is recorded, but only the first Out or Stopper event sets the duration and
    /// triggers the upload; later events stay in the list unsent.
    /// </summary>
    public void AddData(float time, Vector3 pos, Vector3 vel, GameEvents evnt)
    {
        recordData.Add(new GameData(time, pos, vel, (int)evnt));

        if (!gameSended)
        {
            if (evnt == GameEvents.Out || evnt == GameEvents.Stopper)
            {
                gameDuration = time;
                SendGame();
            }
        }
    }

    /// <summary>
    /// Returns at most one recorded event per call: the next one whose time is at or before the
    /// seconds since startTime, advancing the cursor. Several due events come out on successive
    /// calls. Returns null when nothing is due or the round has no data.
    /// </summary>
    public GameData GetNextData(float startTime)
    {
        if (MenuManager.ins.currentRound - 1 < currentGame.gameData.Length)
        {
			if (currentData < currentGame.gameData[MenuManager.ins.currentRound - 1].Count)
			{
				if (currentGame.gameData[MenuManager.ins.currentRound - 1][currentData].time <= Time.time - startTime)
				{
					currentData++;
					return currentGame.gameData[MenuManager.ins.currentRound - 1][currentData - 1];
				}
			}
        }

        return null;
    }

    public void FindGame()
    {
        StartCoroutine(GetGame());
    }

    /// <summary>
    /// Sends the stored average round time for this room along with the player's level and the room
    /// difficulty.
    /// </summary>
    private IEnumerator GetGame()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", OnlineSettings.ins.settings.user_id.ToString());
        form.AddField("room_id", currentRoom.ToString());
        form.AddField("difficulty", Rooms[currentRoom].difficulty.ToString());
        form.AddField("user_level", MainManager.playerLevel.ToString());
        form.AddField("average_time", UserPrefs.GetFloat("Room" + currentRoom + "Time", 0f).ToString());
        form.AddField("version", 12.ToString());
        form.AddField("cmd", "find_game");

        WWW www = new WWW("http://api.example/bouncysoccer/multiplayer.php", form);
        yield return www;

        if (www.error == null)
        {
            // Three plain-text replies are checked before the body is treated as JSON.
            if (www.text == "game_not_found")
            {
                GameNotFound();
            }
            else if (www.text == "game_update")
            {
                MPUpdate();
            }
            else if (www.text == "game_closed")
            {
                MPClosed();
            }
            else
            {
                try
                {
                    currentGame = JsonConvert.DeserializeObject<MultiGame>(www.text);
                }
                catch (Exception e)
                {
                    currentGame = null;
                    Debug.Log(e.Message);
                    Debug.Log(e.StackTrace);
                    Debug.Log(www.text);
                    GameNotFound();
                }

                if (currentGame != null)
                {
                    // An empty photo URL skips the download and refreshes the photos at once;
                    // otherwise the refresh follows the download.
                    if (currentGame.photoUrl != string.Empty)
                    {
                        StartCoroutine(DownloadProfilePicture(currentGame.photoUrl));
                    }
                    else
                    {
                        MenuManager.ins.RefreshProfilePhotos();
                    }

                    MenuManager.ins.MultiGameFound();
                }
            }
        }
        else
        {
            Disconnect();
            Debug.Log("Server Error !");
        }
    }

    private void GameNotFound()
    {
        MenuManager.ins.ChangePage(Pages.Rooms);
        MessageBox.Show(Localization.Get("PlayerNotFound"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
    }

    /// <summary>
    /// The loading message shows only before the first successful listing; later calls refresh the
    /// existing items without it.
    /// </summary>
    public void RoomList()
    {
        if (!roomsListed)
        {
            GetChild.Label(MenuManager.ins.roomsGui, "Message").text = Localization.Get("LoadingRooms");
        }

        StartCoroutine(GetRoomList());
    }

    private IEnumerator GetRoomList()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", OnlineSettings.ins.settings.user_id.ToString());
        form.AddField("version", 12.ToString());
        form.AddField("cmd", "room_list");

        WWW www = new WWW("http://api.example/bouncysoccer/multiplayer.php", form);
        yield return www;

        if (www.error == null)
        {
            if (www.text == "game_update")
            {
                MPUpdate();
            }
            else if (www.text == "game_closed")
            {
                MPClosed();
            }
            else
            {
                try
                {
                    Rooms = JsonConvert.DeserializeObject<RoomInfo[]>(www.text);
                }
                catch (Exception e)
                {
                    Disconnect();
                    Debug.Log(e.Message);
                    Debug.Log(e.StackTrace);
                    Debug.Log(www.text);
                }

                if (Rooms != null)
                {
                    ListRooms();
                }
            }
        }
        else
        {
            Disconnect();
        }
    }

    /// <summary>
    /// Builds the room items once, then on later calls updates them in place by matching each
    /// child's name to a room id, creating any that are missing. Items are placed 500 units apart
    /// on x.
    /// </summary>
    public void ListRooms()
    {
        if (!roomsListed)
        {
            ClearRooms();
        }

        float x = 0;
        // The first room takes roomColors[0]; after that the index cycles through 1..Length-1, so
        // with three colors the rooms get 0, 1, 2, 1, 2.
        int cId = 0;

        for (int i = 0; i < Rooms.Length; i++)
        {
            Color c = roomColors[cId];
            cId++;
            if (cId >= roomColors.Length)
            {
                cId = 1;
            }

            GameObject newRoom = null;
            if (!roomsListed)
            {
                newRoom = Instantiate(roomItem) as GameObject;
                newRoom.SetActive(true);
                newRoom.name = Rooms[i].id.ToString();
            }
            else
            {
                for (int j = 0; j < roomList.transform.childCount; j++)
                {
                    if (roomList.transform.GetChild(j).name == Rooms[i].id.ToString())
                    {
                        newRoom = roomList.transform.GetChild(j).gameObject;
                        break;
                    }
                }

                if (newRoom == null)
                {
                    newRoom = Instantiate(roomItem) as GameObject;
                    newRoom.SetActive(true);
                    newRoom.name = Rooms[i].id.ToString();
                }
            }


            if (newRoom != null)
            {
                GetChild.Label(newRoom, "title").text = Localization.Get(Rooms[i].name);
                GetChild.Label(newRoom, "prize_coin").text = Rooms[i].prize + "[FED518]©[-]";
                GetChild.Label(newRoom, "prize_star").text = (Rooms[i].factor > 1 ? Rooms[i].factor + "x" : string.Empty) + Rooms[i].score + "[FFD500]∞[-]";
                GetChild.Label(newRoom, "online").text = Rooms[i].online.ToString();
                GetChild.Label(newRoom, "stars").text = Rooms[i].stars + "[FFD500]∞[-]";
                GetChild.Label(newRoom, "title").color = c;
                GetChild.Sprite(newRoom, "bg").color = c;

                GetChild.Object(newRoom, "message").SetActive(false);

                // Stars 1 to 5 are shown up to the room's score value.
                for (int j = 1; j < 6; j++)
                {
                    GetChild.Object(newRoom, "star" + j).SetActive(j <= Rooms[i].score);
                }

                // Picks the highest cup level from 10 down to 0 whose prize threshold the room
                // prize reaches; if none does, the cup sprite keeps its previous name.
                for (int j = 10; j >= 0; j--)
                {
                    if (Rooms[i].prize >= MenuManager.ins.GetCupPrize(j))
                    {
                        GetChild.Sprite(newRoom, "cup").spriteName = "cup_" + j;
                        GetChild.Sprite(newRoom, "cup").MakePixelPerfect();
                        break;
                    }
                }



                //kilit yapisi
                if (Rooms[i].product != string.Empty)
                {
                    GetChild.Sprite(newRoom, "frame").color = c;

                    // A room with a product stays locked until that product's flag is set in
                    // UserPrefs; the lock shows the pack price when OnlineSettings knows the pack,
                    // else a Buy label.
                    if (!UserPrefs.GetBool(Rooms[i].product, false))
                    {   
                        GetChild.Object(newRoom, "locked").SetActive(true);

                        RoomPackData rpd = OnlineSettings.GetRoomPackWithID(Rooms[i].product);
                        if (rpd != null)
                        {
                            GetChild.Label(newRoom, "locked", "price").text = rpd.price;
                        }
                        else
                        {
                            GetChild.Label(newRoom, "locked", "price").text = Localization.Get("Buy");
                        }

                        GetChild.Label(newRoom, "locked", "info").text =
                            string.Empty +
                            Localization.Get("FreeEnter") + "\n" +
                            Localization.Get("EarnStar").Replace("%1", Rooms[i].factor + "x") + "\n" +
                            Localization.Get("BallGift");
                        
                    }
                    else
                    {
                        GetChild.Object(newRoom, "locked").SetActive(false);
                    }
                }
                else
                {
                    GetChild.Sprite(newRoom, "frame").color = Colors.white;
                    GetChild.Object(newRoom, "locked").SetActive(false);
                }






                newRoom.transform.parent = roomList.transform;
                newRoom.transform.localPosition = new Vector3(x, 0, 0);
                newRoom.transform.localScale = new Vector3(1, 1, 1);

                x += 500;
            }
        }

        if (!roomsListed)
        {
            roomList.GetComponent<SpringPanel>().enabled = true;
        }

        // roomsListed turns true only once roomList has more than one child; until then each call
        // clears and rebuilds.
        if (roomList.transform.childCount > 1)
        {
            roomsListed = true;
        }

        GetChild.Label(MenuManager.ins.roomsGui, "Message").text = string.Empty;
    }

    /// <summary>
    /// Keeps children tagged RoomItem; Destroy is deferred to the end of the frame, so indexing
    /// children while destroying them still visits each one.
    /// </summary>
    private void ClearRooms()
    {
        for (int i = 0; i < roomList.transform.childCount; i++)
        {
            if (roomList.transform.GetChild(i).gameObject.tag != "RoomItem")
            {
                Destroy(roomList.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// True when the room has no product or its flag is set in UserPrefs, matching the lock that
    /// ListRooms shows.
    /// </summary>
    public bool CheckRoom(int roomId)
    {
        if (Rooms[roomId].product != string.Empty)
        {
            if (!UserPrefs.GetBool(Rooms[roomId].product, false))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only the first room with this product is checked; a ball value of zero gives no prize.
    /// </summary>
    public void GiveGiftBall(string roomProduct)
    {
        for (int i = 0; i < Rooms.Length; i++)
        {
            if (Rooms[i].product == roomProduct)
            {
                if (Rooms[i].ball > 0)
                {
                    WheelItem item = new WheelItem();
                    item.prizeType = PrizeTypes.FreeBall;
                    item.ball = Rooms[i].ball;

                    PrizeBox.ins.Show(item, true);
                }

                break;
            }
        }

    }

    /// <summary>
    /// Starts the request without waiting for a reply. It updates the local running average at
    /// once: new = (average*plays + duration)/(plays+1). An average of 20 over 3 plays and a 40 s
    /// round give (60+40)/4 = 25.
    /// </summary>
    public void SendGame()
    {
        // Set first so AddData cannot trigger a second upload.
        gameSended = true;
        
        WWWForm form = new WWWForm();
        form.AddField("user_id", OnlineSettings.ins.settings.user_id.ToString());
        form.AddField("room_id", currentGame.roomId.ToString());
        form.AddField("difficulty", Rooms[currentGame.roomId].difficulty.ToString());
        form.AddField("level", MainManager.playerLevel.ToString());
        form.AddField("ball", MenuManager.ins.currentBall.ToString());
        form.AddField("seed", currentSeed.ToString());
        form.AddField("duration", gameDuration.ToString());
        form.AddField("version", 12.ToString());
        form.AddField("game_data", JsonConvert.SerializeObject(recordData));
        form.AddField("cmd", "save_game");

        WWW www = new WWW("http://api.example/bouncysoccer/multiplayer.php", form);

        int times = UserPrefs.GetInt("Room" + currentGame.roomId + "Play", 0);
        float averageTime = UserPrefs.GetFloat("Room" + currentGame.roomId + "Time", 0f);
        float newTime = (averageTime * times + gameDuration) / (times + 1);
        UserPrefs.SetFloat("Room" + currentGame.roomId + "Time", newTime);
        UserPrefs.SetInt("Room" + currentGame.roomId + "Play", times + 1);
    }

    /// <summary>
    /// A failed download leaves photoTex unchanged and skips the refresh.
    /// </summary>
    private IEnumerator DownloadProfilePicture(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            currentGame.photoTex = www.texture;
            MenuManager.ins.RefreshProfilePhotos();
        }
    }

    public void MPUpdate()
    {
        isConnected = false;
        StopCoroutine("SendPing");
        MenuManager.ins.BtnHome();
        MessageBox.Show(Localization.Get("NewVersionTitle") + "\n" + Localization.Get("NewVersionDescription"), MessageBoxTypes.OkCancel, AlertTypes.Warning);
        MessageBox.messageOk += () => {
            Application.OpenURL("market://details?id=com.example.bouncesoccer");
        };
    }

    public void MPClosed()
    {
        isConnected = false;
        StopCoroutine("SendPing");
        MenuManager.ins.BtnHome();
        MessageBox.Show(Localization.Get("ServerMaintenance"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
    }

    /// <summary>
    /// Shared failure path: stops pinging, shows the connection message and returns to the home
    /// page.
    /// </summary>
    public void Disconnect()
    {
        isConnected = false;
        StopCoroutine("SendPing");
        MessageBox.Show(Localization.Get("ConnectionProblem") + "\n" + Localization.Get("CheckConnection"), MessageBoxTypes.OnlyOk, AlertTypes.Warning);
        MenuManager.ins.BtnHome();
    }

    /// <summary>
    /// Pings every 10 s while the server answers pong. The next ping is started by name so
    /// StartGame and the failure handlers can stop it, and the loop ends once gameEnded is set. Any
    /// other reply or a network error disconnects.
    /// </summary>
    private IEnumerator SendPing()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", OnlineSettings.ins.settings.user_id.ToString());
        form.AddField("cmd", "ping");

        WWW www = new WWW("http://api.example/bouncysoccer/multiplayer.php", form);
        yield return www;

        if (www.error == null)
        {
            if (www.text == "pong")
            {
                yield return new WaitForSeconds(10f);
                if (!MainManager.gameEnded)
                    StartCoroutine("SendPing");
            }
            else
            {
                Disconnect();
            }
        }
        else
        {
            Disconnect();
        }
    }
}
