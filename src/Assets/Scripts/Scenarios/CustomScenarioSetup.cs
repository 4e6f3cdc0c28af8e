/*
 * Starts a single-player offline test game on a chosen course from an inspector context menu. A
 * menu item disables the launcher, keeps this object across scenes, stores the course name and
 * turns on Photon offline mode. The master-connected callback then marks the local player as a
 * player and creates a hidden one-player room that carries the course and bot settings. Joining
 * that room fades into the building scene. On each scene load, the object can start the race after
 * one second, skipping the build phase, or it can deactivate the game manager.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

public class CustomScenarioSetup : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private Launcher _launcher;
    [SerializeField]
    private bool _skipBuild = true;
    [SerializeField]
    private bool _StopGameManager;
    [SerializeField, Range(0, 9)]
    private int _botCount = 9;
    string[] _courses;

    public override void OnEnable()
    {
        base.OnEnable();
        // Paired with the unsubscribe in OnDisable, so a disabled object gets no scene callbacks.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    public override void OnDisable()
    {
        base.OnDisable();
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Setup()
    {
        gameObject.SetActive(true);

        _launcher.gameObject.SetActive(false);

        // Keeps this object alive past the scene change so that OnSceneLoaded still runs in the
        // loaded scene.
        DontDestroyOnLoad(gameObject);
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Starting custom scenario");

        PlayerModeExtension.SetToPlayer(PhotonNetwork.LocalPlayer);
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "flag", 0 } });

        RoomOptions characterSelectRoomOptions = new RoomOptions
        {
            PlayerTtl = 0,
            EmptyRoomTtl = 0,
            PublishUserId = true
        };

        characterSelectRoomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
        {
            { "Courses", _courses },
            { "CourseNr", 0 },
            { "MaxPlayers", 1 },
            { "MaxSpectators", 0 },
            { "Pool", 0 },
            { "BotCount", _botCount },
            { "BuildTime", 300 }
        };

        characterSelectRoomOptions.MaxPlayers = System.Convert.ToByte(1);
        characterSelectRoomOptions.IsVisible = false;

        // A null name lets Photon generate the room name.
        PhotonNetwork.CreateRoom(null, characterSelectRoomOptions, null);
    }

    public override void OnJoinedRoom()
    {
        LoadingScreen.Instance.FadeInAndLoad("Building scene", "Get ready for custom scenario");
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only the building scene with skipping enabled starts the race early. Any other scene, or
        // the building scene with skipping off, falls through to the game-manager branch.
        if(scene.name == "Building scene" && _skipBuild)
        {
            // Properties are applied to the player before the race is started.
            LeanTween.delayedCall(1.0f, () => {
                BuildingManagerSO.Instance.ApplyPropertiesToPlayer();
                BuildingManagerSO.Instance.StartRace();
            });
        }
        else if(_StopGameManager)
        {
            // Nothing happens if no object with this name exists.
            GameObject.Find("Game manager")?.SetActive(false);
        }
    }

    [ContextMenu("Load Championship Course")]
    private void LoadChampionshipCourse()
    {
        Setup();

        // Must be set before offline mode is enabled, because the room properties built in
        // OnConnectedToMaster read this array.
        _courses = new string[] { "Championship setup scene" };

        PhotonNetwork.OfflineMode = true;
    }

    [ContextMenu("Load Slalom Course")]
    private void LoadSlalomCourse()
    {
        Setup();

        _courses = new string[] { "Slalom" };

        PhotonNetwork.OfflineMode = true;
    }
}
