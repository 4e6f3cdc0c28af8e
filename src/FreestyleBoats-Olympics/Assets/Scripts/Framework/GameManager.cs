/*
 * Runs a networked race session over Photon. Awake caches the course's result type, the scene
 * name, the starting player count and the campaign flag in static properties. The room's "Courses"
 * and "CourseNr" custom properties drive the sequence of scenes: the master client advances
 * CourseNr, loads the next course or the podium, and raises a SHOW_LOADING_SCREEN event. Other
 * clients handle that event in OnEvent and show the same loading message. Places, player numbers
 * and the desired player count are kept on the players through PlayerUtility, and players are
 * always numbered ahead of spectators.
 */
using Photon.Pun;
using System;
using Photon.Realtime;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviourPunCallbacks, IOnEventCallback
{
    public static event Action SettingsChangedEvent;

    [SerializeField]
    private CourseOptions _courses;

    public MapData CurrentMapData { get; private set; }

    public static GameManager Instance { get; private set; }

    /// <summary>
    /// Set in Awake only while in a room, so outside a room it keeps the value from the previous
    /// scene. OnPlayerLeftRoom uses it as a ResultTracker key.
    /// </summary>
    public static string CourseName { get; private set; }

    /// <summary>
    /// The desired number of players that will be in the race.
    /// </summary>
    public static int DesiredPlayerCount { get; set; }

    /// <summary>
    /// Gets how many players where actualy playing when the race was started. In championship races the player counter changes as there are less and less players in the game.
    /// </summary>
    public static int StartingPlayerCount { get; private set; }

    /// <summary>
    /// Only updated when the scene contains a Course, so otherwise the static keeps the previous
    /// scene's value.
    /// </summary>
    public static Course.ResultType ResultType { get; private set; }
    public static bool IsCampaignMode { get; private set; }

    private RaceStarter _raceStarter;

    private void Awake()
    {
        // Static and reassigned on every Awake, so the most recently awakened GameManager is the
        // one other code reaches.
        Instance = this;
        _raceStarter = GetComponent<RaceStarter>();

        Course course = FindObjectOfType<Course>();
        if (course != null)
        {
            ResultType = course.GetResultType();
        }


        if (PhotonNetwork.InRoom)
        {
            CourseName = SceneManagerHelper.ActiveSceneName;
        }

        // Taken once at scene load, before anyone leaves during the race.
        // OverrideStartingPlayerCount can replace it later.
        StartingPlayerCount = GetPlayerCount();
        IsCampaignMode = RoomPropertiesUtility.IsCampaignMode();
    }

    private void OnDestroy()
    {
        // Drops every handler added while this instance lived, so handlers do not carry into the
        // next scene's GameManager.
        SettingsChangedEvent = null;
    }

    public override void OnLeftRoom()
    {
        HUD.Instance.gameObject.SetActive(false);

        // Uses the campaign flag cached in Awake, because the room and its properties have already
        // been left at this point.
        if (IsCampaignMode)
        {
            LoadingScreen.Instance.FadeIn("Leaving game").setOnComplete(() =>
            {
                SceneManager.LoadScene("Campaign reset scene");
            });
        }
        else
        {
           LoadingScreen.Instance.FadeIn("Leaving game").setOnComplete(() =>
           {
               SceneManager.LoadScene("Main Menu scene");
           });
        }
    }

    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.LogFormat("GameManager: OnPlayerEnteredRoom() {0}", other.NickName);

        if (PhotonNetwork.IsMasterClient)
        {
            Debug.LogFormat("GameManager: OnPlayerEnteredRoom IsMasterClient {0}", PhotonNetwork.IsMasterClient);
        }
    }


    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // The lookup must run before RemovePlayer at the end of this method, while the player is
        // still registered.
        IPlayer player = PlayerUtility.GetPlayer(otherPlayer.UserId);

        Debug.LogFormat("GameManager: OnPlayerLeftRoom() {0}", player.NickName);

        RecalculatePlayerNumbers();

        // Checks both result keys, the plain course name and the name with DesiredPlayerCount
        // appended (e.g. "Championship" and 4 give "Championship4"). Only an active player with no
        // finish under either key gets a zeroed result registered.
        if (player.IsPlayer() && !ResultTracker.Instance.HasFinished(CourseName, player.UserID) && !ResultTracker.Instance.HasFinished(CourseName + DesiredPlayerCount, player.UserID))
        {
            HUD.Instance.RegisterResult(player, new PlayerResult(player, 0, 0, 0, true, ResultType));
        }

        PlayerUtility.RemovePlayer(otherPlayer.UserId);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.LogWarningFormat("GameManager: OnDisconnected() was called by PUN with reason {0}", cause);
    }

    public void LeaveRoom()
    {
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.LeaveRoom();
        }
    }


    /// <summary>
    /// Every client reads the room properties, but only the master reloads and broadcasts the
    /// current course's loading message to the others.
    /// </summary>
    public void ReloadLevel()
    {
        string[] courses = PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];
        int courseNr = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"];

        if (PhotonNetwork.IsMasterClient)
        {
            string sceneName = courses[courseNr];

            RecalculatePlayerNumbers();

            LoadingScreen.Instance.FadeInAndLoadWithSceneMessage("Reload scene");

            object[] loadingData = new object[] 
            {
                LoadingScreen.Instance.SceneHelper.GetLoadingMessage(sceneName),
            };

            // send the loading data to all but master client
            PhotonNetwork.RaiseEvent(EventHelper.SHOW_LOADING_SCREEN_CODE, loadingData, new RaiseEventOptions() { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);
        }
    }

    public void OnAllPlayersFinished()
    {
        LoadNextRace();
    }

    public void LoadNextRace()
    {
        string[] courses = PhotonNetwork.CurrentRoom.CustomProperties["Courses"] as string[];
        // Index of the next course. For example, with three courses and CourseNr 2 this gives 3,
        // and 3 <= 3 marks the game as finished.
        int courseNr = (int)PhotonNetwork.CurrentRoom.CustomProperties["CourseNr"] + 1;

        // Check if this is the last race
        bool gameFinished = courses.Length <= courseNr;

        if (!gameFinished)
        {
            string nextSceneName = courses[courseNr];
            MapData mapData = _courses.GetMapDataBySceneName(nextSceneName);
            Debug.Log("Going to load next map: " + mapData.UniqueName);

            Debug.Log("Desired player count is " + DesiredPlayerCount);

            // Runs on every client before the master check. For example, desired 8 with a next map
            // allowing 4 lowers the count to 4, and the master then turns players at place 4 or
            // above into spectators.
            if (DesiredPlayerCount > mapData.MaxPlayerCount)
            {
                DesiredPlayerCount = mapData.MaxPlayerCount;
                Debug.Log("Desired player count asjusted to " + DesiredPlayerCount);
                SetRemainingPlayersToSpectator();
            }
        }

        // Only the master writes room properties and starts scene loads. The other clients follow
        // through the event and synced scene loading.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        RecalculatePlayerNumbers();

        if (gameFinished)
        {
            EndGame();
        }
        else
        {
            string sceneName = courses[courseNr];
            Debug.Log("GameManager: Loading next race");

            // set the course number custom property
            Room room = PhotonNetwork.CurrentRoom;
            ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable();
            roomProp.Add("CourseNr", courseNr);
            // Storing the new index in the room lets every client's later LoadNextRace or
            // ReloadLevel read the same course.
            room.SetCustomProperties(roomProp);

            LoadingScreen.Instance.FadeInAndLoadWithSceneMessage(sceneName);

            object[] loadingData = new object[] 
            {
                LoadingScreen.Instance.SceneHelper.GetLoadingMessage(sceneName),
            };

            // send the loading data to all but master client
            PhotonNetwork.RaiseEvent(EventHelper.SHOW_LOADING_SCREEN_CODE, loadingData, new RaiseEventOptions() { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);
        }
    }

    public void EndGame()
    {
        Debug.Log("GameManager: Finishing race");

        // The master loads "Podium" itself, and the event below makes the others show the same
        // text.
        LoadingScreen.Instance.FadeInAndLoad("Podium", "Finishing race");

        object[] loadingData = new object[] { "Finishing race" };

        // send the loading data to all but master client
        PhotonNetwork.RaiseEvent(EventHelper.SHOW_LOADING_SCREEN_CODE, loadingData, new RaiseEventOptions() { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);
    }

    /// <summary>
    /// Counts only entries whose IsPlayer is true, so spectators are excluded. An empty list gives
    /// 0.
    /// </summary>
    public static int GetPlayerCount()
    {
        int playerCount = 0;

        foreach (IPlayer player in PlayerUtility.GetPlayers())
        {
            if (player.IsPlayer())
            {
                playerCount++;
            }
        }
        return playerCount;
    }

    public float GetTimeOffset(int place)
    {
        // Staggers starts by place. Place 0 gets no offset, and place 2 waits two
        // TimeBetweenPlayerStarts intervals.
        return _raceStarter.TimeBetweenPlayerStarts * place;
    }

    public void StartRace(double startTime)
    {
        Debug.Log("GameManager/StartRace: [" + SceneManagerHelper.ActiveSceneName + "] Starting race...");

        float stopWatchDelay = 2.0f;
        // Bots and the local stopwatch wait for the 2 s delay plus the fade time. With a 1 s fade,
        // botInputDelay is 3 s.
        float botInputDelay = stopWatchDelay + LoadingScreen.Instance.FadeTime;

        if (HUD.Instance.StopWatch.gameObject.activeInHierarchy)
        {
            double timeOffset = 0;
            IPlayer player = PlayerUtility.GetLocalPlayer();
            {
                if (player.IsPlayer())
                {
                    int place = player.GetPlace();
                    // For example, place 2 with a 0.5 s interval and 3 s botInputDelay gives an
                    // offset of 4 s.
                    timeOffset = GetTimeOffset(place) + botInputDelay;
                }
            }

            HUD.Instance.StopWatch.StartCounting(startTime, timeOffset);

            // Only the master drives bots, adding a further 5 s. In the example above, the bot at
            // place 2 gets input after 1 + 3 + 5 = 9 s.
            if (PhotonNetwork.IsMasterClient)
            {
                foreach (Bot bot in PlayerUtility.GetBots())
                {
                    if (bot.IsSpectator())
                    {
                        continue;
                    }

                    float stopwatchOffset = 5.0f;
                    LeanTween.delayedCall(GetTimeOffset(bot.GetPlace()) + botInputDelay + stopwatchOffset, delegate ()
                    {
                        BotController controller = PlayerUtility.BotManager.GetController(bot);
                        controller.GetComponent<BoatInputHandler>().IsInputEnabled = true;
                        // The start time is taken when the delayed call fires, not when StartRace
                        // ran.
                        controller.GetComponent<BoatOwnerProperties>().Owner.SetStartTime(PhotonNetwork.Time);
                        controller.Initialize(bot);
                    });
                }
            }
        }

        // Runs whether or not the stopwatch is active, so the fade-out and music always follow 2 s
        // after the start.
        LeanTween.delayedCall(stopWatchDelay, delegate ()
        {
            LoadingScreen.Instance.FadeOut();

            _raceStarter.StartMusic();
        });
    }

    public void OnSettingsChanged()
    {
        SettingsChangedEvent?.Invoke();
    }

    /// <summary>
    /// Set the start places based on the player list order
    /// </summary>
    public static void SetInitialPlaces()
    {
        // Assigns places 0, 1, 2, … in list order, skipping spectators, so places stay contiguous
        // among active players.
        List<IPlayer> players = PlayerUtility.GetPlayers();

        int place = 0;

        foreach (IPlayer player in players)
        {
            if (player.IsPlayer())
            {
                player.SetPlace(place);
                place++;
            }
        }
    }

    /// <summary>
    /// For example, three players and two spectators get numbers 0–2 and 3–4, in that order.
    /// </summary>
    public static void RecalculatePlayerNumbers()
    {
        List<IPlayer> players = PlayerUtility.GetPlayers();

        int count = 0;

        foreach (IPlayer player in players)
        {
            if (player.IsPlayer())
            {
                player.SetPlayerNumber(count);
                count++;
            }
        }

        foreach (IPlayer player in players)
        {
            if (player.IsSpectator())
            {
                player.SetPlayerNumber(count);
                count++;
            }
        }
    }

    /// <summary>
    /// Produces the largest power of two not above the player count: 6 players step through 1, 2, 4
    /// and stop before 8. With zero players the result stays 1.
    /// </summary>
    public static void SetDesiredPlayerCountToSmallestPo2()
    {
        int numberOfPlayers = GetPlayerCount();
        DesiredPlayerCount = 1;

        while (DesiredPlayerCount * 2 <= numberOfPlayers)
        {
            DesiredPlayerCount *= 2;
        }
    }

    public static void SetRemainingPlayersToSpectator()
    {
        Debug.Log("GameManager/SetRemainingPlayersToSpectator: Player count: " + GetPlayerCount() + " Desired player count: " + DesiredPlayerCount);

        // Master client sets the number of players that will finish the next race
        if (PhotonNetwork.IsMasterClient)
        {
            foreach (IPlayer player in PlayerUtility.GetPlayers())
            {
                // Places are zero-based, so this keeps exactly the first DesiredPlayerCount places
                // as players.
                if (player.IsPlayer() && player.GetPlace() >= DesiredPlayerCount)
                {
                    player.SetToSpectator();
                    Debug.Log("GameManager/SetRemainingPlayersToSpectator: Setting player to spectator: " + player.NickName + " (" + player.UserID + "), place: " + player.GetPlace());
                }
            }
        }
    }

    public static void OverrideStartingPlayerCount(int playerCount)
    {
        StartingPlayerCount = playerCount;
    }

    public void OnEvent(EventData photonEvent)
    {
        if (photonEvent.Code == EventHelper.SHOW_LOADING_SCREEN_CODE)
        {
            Debug.Log("GameManager/OnEvent: Event received (Show loading screen)");
            // Reads the first element as the message, matching the one-element arrays sent by
            // ReloadLevel, LoadNextRace and EndGame.
            LoadingScreen.Instance.FadeIn(((object[])photonEvent.CustomData)[0].ToString());
        }
    }


    public void OnGainFocus()
    {
        Debug.Log("^^^^^ Game tab is in focus. ^^^^^");
    }
    public void OnLostFocus()
    {
        Debug.Log("VVVVV Game tab lost focus. VVVVV");
    }
    public void OnBackgroundSync()
    {
        // Sends only acknowledgements to the server, without dispatching other queued operations.
        PhotonNetwork.NetworkingClient.LoadBalancingPeer.SendAcksOnly();
    }
}
