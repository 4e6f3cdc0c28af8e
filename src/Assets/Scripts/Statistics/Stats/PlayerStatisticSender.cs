using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerStatisticSender : MonoBehaviour
{
    [SerializeField]
    private string _statisticsUrl;

    string _platform;

    struct Statistics
    {
        public string platform;
        public bool isHost;
    }

    void Start()
    {
        Statistics stats;

#if UNITY_STANDALONE_WIN
        stats.platform = "windows";
#elif UNITY_STANDALONE_OSX
        stats.platform = "mac";
#else
        stats.platform = "other";
#endif

        stats.isHost = Photon.Pun.PhotonNetwork.IsMasterClient;

        StartCoroutine(GameServer.PostStatistics());
    }

    [System.Obsolete]
    IEnumerator SendStatistics(Statistics stats)
    {
        string data = JsonUtility.ToJson(stats);
        UnityWebRequest request = UnityWebRequest.Post(_statisticsUrl, data);

        request.SetRequestHeader("apiKey", "YOUR_API_KEY");
        request.SetRequestHeader("Accept", "application/json");
        request.SetRequestHeader("Content-Type", "application/json");
        request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data));

        yield return request.SendWebRequest();

        Debug.Log("Statistics sent with result: " + request.result.ToString() + ". Data: " + data);
    }
}
