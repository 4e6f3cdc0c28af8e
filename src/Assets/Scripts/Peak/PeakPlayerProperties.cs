/*
 * Keeps a text listing of one custom property for each player, and the object survives scene
 * loads. When a custom-properties-changed event arrives, the text is rebuilt as one "name: value"
 * line per player and stored in a serialized text area for inspection.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Text;
using UnityEngine;

public class PeakPlayerProperties : MonoBehaviourPunCallbacks, IOnEventCallback
{
    [SerializeField]
    private string _propertyKey = "place";
    [SerializeField, TextArea(20,30)]
    private string _data = "";

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnEvent(EventData photonEvent)
    {
        if(photonEvent.Code == EventHelper.CUSTOM_PROPERTIES_CHANGED_CODE)
        {
            RefreshData();
        }
    }

    private void RefreshData()
    {
        var players = PlayerUtility.GetPlayers();

        StringBuilder stringBuilder = new StringBuilder();

        for (int i = 0; i < players.Count; ++i)
        {
            // Players without the key are left out, and values are shown through ToString.
            if(players[i].CustomProperties.TryGetValue(_propertyKey, out object property))
            {
                stringBuilder.Append(players[i].NickName).Append(": ").Append(property.ToString()).Append("\n");
            }
        }

        _data = stringBuilder.ToString();
    }


}
