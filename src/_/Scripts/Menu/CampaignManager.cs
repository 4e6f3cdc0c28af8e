using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Manages the campaign scene, where the player is in the offline room of the campaign and chooses a map,
/// and the campaign reset scene, which starts a fresh campaign room.
/// </summary>
public class CampaignManager : MonoBehaviourPunCallbacks
{
    private const string RESET_SCENE = "Campaign reset scene";

    [SerializeField] private MapData[] _maps;
    [SerializeField] private MapDisplay[] _mapDisplays;
    [SerializeField] private Button[] _mapButtons;

    public static CampaignManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        if (SceneManager.GetActiveScene().name == RESET_SCENE)
        {
            // The launcher leaves the old room in its Start; the new campaign starts after it.
            yield return null;
            Launcher.Instance.StartCampaign();
            yield break;
        }

        for (int i = 0; i < _maps.Length; i++)
        {
            MapData map = _maps[i];
            _mapDisplays[i].SelectMap(map);
            _mapButtons[i].interactable = SaveManager.Instance.IsMapUnlocked(map.UniqueName);
            _mapButtons[i].onClick.AddListener(() => ChooseMap(map));
        }
        LoadingScreen.Instance?.FadeOut();
    }

    private void ChooseMap(MapData map)
    {
        PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable
        {
            { RoomPropertiesUtility.COURSES_KEY, map.SceneNames },
            { RoomPropertiesUtility.MAP_KEY, new string[] { map.UniqueName } },
            { RoomPropertiesUtility.COURSE_NUMBER_KEY, 0 },
        });
        LoadingScreen.Instance.FadeInAndLoad("Building shop scene");
    }

    public override void OnLeftRoom()
    {
        if (SceneManager.GetActiveScene().name != RESET_SCENE)
        {
            SceneManager.LoadScene("Main Menu scene");
        }
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }
}
