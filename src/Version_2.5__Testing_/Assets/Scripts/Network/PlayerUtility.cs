/*
 * Keeps a persistent singleton roster of the room's players and bots as IPlayer wrappers, built
 * from PhotonNetwork.PlayerList plus bots from an IBotManager on the same object. Property changes
 * reach the roster in two ways: locally through PlayerWrapper.SetCustomProperties, and from other
 * clients through a custom Photon event handled in OnEvent. Both paths end in
 * CustomPropertiesChangedEvent. On each scene load the race-progress properties of every roster
 * entry are reset locally. Static helpers finish the remaining bots at race end, either with timed
 * penalties or from recorded championship results. All static accessors dereference Instance, so
 * they need a live instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[RequireComponent(typeof(DestroyAfterGameOver))]
public class PlayerUtility : MonoBehaviourPunCallbacks, IOnEventCallback
{
    /// <summary>
    /// Holds humans and bots together. Bots are appended by SetBots, so lookups by UserID find
    /// both.
    /// </summary>
    private List<IPlayer> _players = new List<IPlayer>();
    private List<Bot> _bots = new List<Bot>();
    private IPlayer _localPlayer;
    private IBotManager _botManager;
    public static IBotManager BotManager
    {
        get { return Instance._botManager; }
    }

    public static PlayerUtility Instance { get; private set; }

    public event System.Action<string, Hashtable> CustomPropertiesChangedEvent;

    private void Awake()
    {
        // A second copy, for example one in a newly loaded scene, destroys itself so the
        // persistent first instance stays authoritative.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        _botManager = GetComponent<IBotManager>();

        InitPlayers();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        Debug.Log("Master client disconnected.");

        if (newMasterClient == PhotonNetwork.LocalPlayer)
        {
            Debug.Log("Taking the role of Master client");
            // The bot manager is asked to reinitialize bots only on the client that has become
            // master.
            _botManager.InitializeBotsAfterMasterClientChanged();
        }
    }

    public static IPlayer GetLocalPlayer()
    {
        return Instance._localPlayer;
    }

    public static List<IPlayer> GetPlayers()
    {
        return Instance._players;
    }

    public static List<Bot> GetBots()
    {
        return Instance._bots;
    }

    public static IPlayer GetPlayer(string userID)
    {
        // Returns null when no roster entry has that UserID.
        return Instance._players.Find(p => p.UserID == userID);
    }

    public static void RemovePlayer(string userID)
    {

        IPlayer removedPlayer = Instance._players.Find(p => p.UserID == userID);

        // If nothing matched, removedPlayer is null and List.Remove finds no null entry, so the
        // list stays unchanged.
        Instance._players.Remove(removedPlayer);

    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The "Reload scene" is skipped, so progress survives the transit scene between races.
        if (scene.name == "Reload scene")
        {
            return;
        }

        foreach (IPlayer player in _players)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("disqualified", false);
            hashtable.Add("cp_i", -1);
            hashtable.Add("cp_d", "-1");
            hashtable.Add("round", 0);
            hashtable.Add("finished", false);
            // The reset is local only and is not broadcast. These values match the wrapper's
            // defaults, for example checkpoint -1 and "-1", and round 0.
            player.SetCustomPropertiesLocal(hashtable);
        }
    }

    private void InitPlayers()
    {
        Player[] photonPlayers = PhotonNetwork.PlayerList;

        Debug.Log("PlayerUtility/InitPlayers: PhotonNetwork.PlayerList.Length = " + photonPlayers.Length);

        var players = new List<IPlayer>();

        foreach (Player photonPlayer in photonPlayers)
        {
            IPlayer newPlayer = PlayerWrapper.Wrap(photonPlayer);
            players.Add(newPlayer);

            Debug.Log("PlayerUtility/InitPlayers: Wrapping player " + newPlayer.UserID);

            if (PhotonNetwork.LocalPlayer == photonPlayer)
            {
                _localPlayer = newPlayer;
            }

            // This re-applies the Photon properties that PlayerWrapper's constructor already
            // copied.
            newPlayer.SetCustomPropertiesLocal(photonPlayer.CustomProperties);
        }

        _players = players;

        if (PhotonNetwork.InRoom && _botManager != null)
        {
            // Only the first GetBotCount() wrapped bots are used. If the room has no BotCount
            // property, that is 0, so the roster gets no bots.
            SetBots(_botManager.WrapBots().Take(RoomPropertiesUtility.GetBotCount()).ToList());
        }
    }

    public void ForceInitPlayers()
    {
        InitPlayers();
    }

    public void OnCustomPropertiesChanged(string UserID, Hashtable updatedProperties)
    {
        CustomPropertiesChangedEvent?.Invoke(UserID, updatedProperties);
    }

    public static bool AreAllPlayersFinished(string courseName)
    {
        Player[] photonPlayers = PhotonNetwork.PlayerList;
        bool allPlayersFinished = true;

        foreach (Player photonPlayer in photonPlayers)
        {
            // The UserId-or-NickName fallback keys results the same way PlayerWrapper.Wrap derives
            // UserID. An empty player list returns true.
            if (!ResultTracker.Instance.HasFinished(courseName,
                string.IsNullOrEmpty(photonPlayer.UserId) ? photonPlayer.NickName : photonPlayer.UserId))
            {
                allPlayersFinished = false;
                break;
            }
        }

        return allPlayersFinished;
    }

    public static void DisqualifyRemainingBots()
    {
        int multiplier = 0;
        List<Bot> bots = Instance._bots;

        // Sorts ascending by the checkpoint string using string.CompareTo. Each later bot in this
        // order then gets a larger cumulative penalty.
        bots.Sort(delegate (Bot emp1,Bot emp2) {
            return emp1.GetCheckpointString().CompareTo(emp2.GetCheckpointString());
        });

        foreach (Bot bot in bots.ToArray())
        {
            if (bot.IsPlayer())
            {
                int prePenalty = bot.GetPenalty();
                // Random.Range with ints excludes its maximum, so each bot adds 10 to 19 seconds.
                // For example, rolls of 12 then 15 give the first unfinished bot +12 and the
                // second +27.
                multiplier += UnityEngine.Random.Range(10, 20);
                bool disqualified = false;

                if (!bot.GetFinished())
                {
                    float timeLimit = Course.Instance.GetTimeLimit();

                    // A time limit of -1 means none. Otherwise the bot is disqualified when its
                    // elapsed time plus its penalty share exceeds the limit.
                    if (timeLimit > -1 && PhotonNetwork.Time - bot.GetStartTime() + multiplier > timeLimit)
                        disqualified = true;

                    bot.SetPenalty(prePenalty + multiplier);
                }

                BoatOwnerProperties bop = Instance._botManager.GetController(bot).GetComponent<BoatOwnerProperties>();
                // Every bot in player mode is passed to Finish, including ones that had already
                // finished; only unfinished bots are penalized.
                Course.Instance.Finish(bop, disqualified);
            }
        }
    }

    public static void DisqualifyRemainingChampionshipBots()
    {
        if (GameManager.DesiredPlayerCount <= 1)
        {
            return;
        }

        // Maps a place to a result index in reverse. With 4 players, place 0 becomes index 3 and
        // place 3 becomes index 0, that is count - 1 - place. Only counts 2, 4 and 8 have an
        // entry.
        Dictionary<int, List<int>> cycleIndices = new Dictionary<int, List<int>>{
            { 2, new List<int>{1, 0}},
            { 4, new List<int>{3, 2, 1, 0} },
            { 8, new List<int>{7, 6, 5, 4, 3, 2, 1, 0} }
        };

        List<Bot> bots = Instance._bots;

        bots.Sort(delegate (Bot emp1, Bot emp2) {
            return emp1.GetPlace().CompareTo(emp2.GetPlace());
        });

        foreach (Bot bot in bots.ToArray())
        {
            if (bot.IsPlayer() && !bot.GetFinished())
            {
                var disqualified = false;
                int place = bot.GetPlace();

                int index = cycleIndices[GameManager.DesiredPlayerCount][place];

                PlayerResult pr = ResultTracker.Instance.GetChampionshipResult(GameManager.CourseName + GameManager.DesiredPlayerCount, index);
                // A bot is disqualified only when a recorded, non-disqualified result already
                // exists at its mapped index for this course and player count.
                if (pr != null && !pr.Disqualified)
                {
                    disqualified = true;
                }

                BoatOwnerProperties bop = Instance._botManager.GetController(bot).GetComponent<BoatOwnerProperties>();
                Course.Instance.Finish(bop, disqualified);
            }

        }
    }

    /// <summary>
    /// Set new bots.
    /// </summary>
    public void SetBots(List<Bot> newBots)
    {
        // Removes the previous bots from the combined roster by UserID before the new list
        // replaces them, so bots aren't listed twice.
        foreach (var bot in _bots)
        {
            IPlayer p = _players.Find(b => b.UserID == bot.UserID);
            if(p != null)
            {
                _players.Remove(p);
            }
        }

        _bots = newBots;

        _players.AddRange(newBots);

        Debug.Log("Bots updated. Bot count: " + _bots.Count);
    }

    public void OnEvent(EventData photonEvent)
    {

        if (photonEvent.Code == EventHelper.CUSTOM_PROPERTIES_CHANGED_CODE)
        {
            (string userID, Hashtable updatedProperties) = EventHelper.GetParamsForCustomPropertiesChanged((object[])photonEvent.CustomData);
            IPlayer player = GetPlayer(userID);

            // Updates for unknown UserIDs are not stored locally, but listeners are still
            // notified.
            if (player != null)
            {
                player.SetCustomPropertiesLocal(updatedProperties);
            }

            OnCustomPropertiesChanged(userID, updatedProperties);
        }

    }
}
